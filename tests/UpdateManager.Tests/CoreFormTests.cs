/*
 * Drives the program's main form inside this process through its windows and its arguments. The
 * first test's constructor starts a dedicated STA thread that writes a Manual-mode config, opens
 * it, creates the web access, builds the form and runs its message loop; later test instances
 * reuse that static form. Every touch of a form or control goes through Ui, which runs a delegate
 * on that thread and hands back its result. Tests pass arguments to ParseArgs and then check the
 * open windows, their controls, the feed manager and the saved config file. Dispose closes every
 * window except the main form, so one test's windows are not found by the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AxSHDocVw;
using Tallatix.InternetUpdate;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.Marketing;
using Tallatix.InternetUpdate.UI;
using Tallatix.Lisa.Interfaces;
using Xunit;

namespace UpdateManager.Tests
{
    /// <summary>
    /// The program's main form as Main creates and runs it, on a window thread of its own in this
    /// process, driven as its user drives the windows.
    /// </summary>
    [Collection("Sample")]
    public class CoreFormTests : IDisposable
    {
        /// <summary>
        /// The constructor writes this file, and tests read it back after a change to see what the
        /// form saved.
        /// </summary>
        private const string Config = "/tmp/UpdateManager.Tests/updatemanager-config.xml";
        /// <summary>
        /// Static because xUnit creates a new class instance for each test, while the form and its
        /// thread must outlive them all.
        /// </summary>
        private static CoreForm _core;

        /// <summary>
        /// Taking the Sample fixture means xUnit builds it first, so its environment variables,
        /// seed and server are ready before the form thread starts.
        /// </summary>
        public CoreFormTests(Sample sample)
        {
            // Only the first instance starts the form; every later test works on the same running
            // form.
            if (_core != null)
                return;
            // Set from HandleCreated, because Invoke on a control whose handle does not exist yet
            // throws, and every test relies on Ui.
            var ready = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                // The config is written before it is opened, on the window thread, with a first
                // check delay of 3600000 ms (one hour).
                Sample.WriteConfig(Config, "Manual", 3600000);
                ConfigManager.Instance.OpenConfigFile();
                ConfigManager.Instance.CreateWebAccess();
                _core = new CoreForm(false);
                _core.HandleCreated += (s, e) => ready.Set();
                Application.Run(_core);
            });
            // A background thread does not keep the test process alive when the loop is still
            // running. STA is required by Windows Forms and by the ActiveX browser in the news
            // window.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Waits up to 60 s; a false result fails the constructor, and with it the test.
            Assert.True(ready.WaitOne(60000), "CoreForm runs");
        }

        /// <summary>
        /// Invoke blocks until the delegate has run on the window thread and rethrows its
        /// exceptions here. Calls with nothing to return use the dummy result 0 so they fit
        /// Func&lt;T&gt;.
        /// </summary>
        private static T Ui<T>(Func<T> action)
        {
            return (T)_core.Invoke(action);
        }

        /// <summary>
        /// Null when no form of type T is open. SingleOrDefault throws if two such forms are open.
        /// </summary>
        private static T Open<T>() where T : Form
        {
            return Ui(() => Application.OpenForms.OfType<T>().SingleOrDefault());
        }

        /// <summary>
        /// Pre-order depth-first search that returns the first control of type T whose name
        /// matches, or any T when name is null; null if there is none. It reads Controls, so
        /// callers run it inside Ui.
        /// </summary>
        private static T Find<T>(Control parent, string name = null) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                var found = child as T;
                if (found != null && (name == null || child.Name == name))
                    return found;
                found = Find<T>(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        public void Dispose()
        {
            Ui(() =>
            {
                // ToList copies the list first, because closing a form removes it from OpenForms
                // during the loop.
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != _core).ToList())
                    form.Close();
                return 0;
            });
        }

        [Fact]
        public void ArgumentsOpenTheirPages()
        {
            // An unknown switch must leave the form not activated.
            Ui(() => { _core.ParseArgs(new[] { "/unknown" }); return 0; });
            Assert.False(Ui(() => _core.IsActivated));
            // /page:Update opens the start center, not the update form.
            Ui(() => { _core.ParseArgs(new[] { "/page:Update" }); return 0; });
            Assert.NotNull(Open<StartCenterForm>());
            Assert.Null(Open<Tallatix.InternetUpdate.BL.UpdateForm>());
            // Both pages named in one call open.
            Ui(() => { _core.ParseArgs(new[] { "/page:News", "/page:Config" }); return 0; });
            Assert.NotNull(Open<FeedForm>());
            Assert.NotNull(Open<OptionsForm>());

            // The mode is first set to Manual so the saved AutomaticInstall can only come from
            // /autoinstall.
            Ui(() => { ConfigManager.Instance.UpdateMode = UpdateMode.Manual; _core.ParseArgs(new[] { "/autoinstall" }); return 0; });
            Assert.Contains("<UpdateMode>AutomaticInstall</UpdateMode>", File.ReadAllText(Config));
        }

        [Fact]
        public void NewsWindowListsTheFeedShowsAnItemsPageAndMarksItRead()
        {
            Ui(() => { ConfigManager.Instance.UpdateMode = UpdateMode.Manual; _core.ParseArgs(new[] { "/search", "/page:News" }); return 0; });
            var form = Open<FeedForm>();
            var list = Ui(() => Find<ListView>(form));
            // The feed loads in the background, so the row count is polled, with each read on the
            // window thread, for up to 60 s.
            Assert.True(Sample.WaitFor(() => Ui(() => list.Items.Count) == 2, 60), "news of the feed listed");

            // The row is found by its title and selected on the window thread; its Tag holds the
            // news item.
            var news = Ui(() =>
            {
                var item = list.Items.Cast<ListViewItem>().First(i => i.Text == "Jahresabschluss 2026: Was ist neu?");
                item.Selected = true;
                return (INewsItem)item.Tag;
            });

            var browser = Ui(() => Find<AxWebBrowser>(form));
            Assert.EndsWith("jahresabschluss.html", Ui(() => browser.LocationURL));
            Assert.Contains("Die Neuerungen auf einen Blick.", Ui(() => Find<TextBox>(browser).Text));
            // With one of the two items now read, the unread count is 1.
            Assert.True(FeedManager.Instance.GetNewsList().Single(n => n.Guid == news.Guid).IsRead);
            Assert.Equal(1, FeedManager.Instance.UnreadMessagesCount);
        }

        [Fact]
        public void NewsWindowKeepsAnItemMarkedUnread_AndShowsAPageThatFailsAsText()
        {
            Ui(() => { ConfigManager.Instance.UpdateMode = UpdateMode.Manual; _core.ParseArgs(new[] { "/search", "/page:News" }); return 0; });
            var form = Open<FeedForm>();
            var list = Ui(() => Find<ListView>(form));
            Assert.True(Sample.WaitFor(() => Ui(() => list.Items.Count) == 2, 60), "news of the feed listed");
            // A Func rather than a stored row, so each Ui call finds the row anew on the window
            // thread.
            Func<ListViewItem> row = () => list.Items.Cast<ListViewItem>().Single(i => i.Text == "Update 27.2 steht bereit");
            Ui(() => row().Selected = true);
            Ui(() => { Find<Button>(form, "_buttonUnread").PerformClick(); return 0; });

            // After the unread button the row is bold again and the item is not read.
            Assert.True(Ui(() => row().Font.Bold));
            Assert.False(Ui(() => ((INewsItem)row().Tag).IsRead));
            // A page expected to answer 404 is shown in the browser as text containing the status.
            Ui(() => Find<MessageControl>(form).HtmlFile = "http://127.0.0.1:8765/feeds/html/fehlt.html");
            Assert.Contains("(404)", Ui(() => Find<TextBox>(Find<AxWebBrowser>(form)).Text));
        }

        [Fact]
        public void OptionsWindowKeepsTheUpdateModeAndTheProxySettings()
        {
            // Starts in AutomaticInstall so the checked radio button shows the loaded mode.
            Ui(() => { ConfigManager.Instance.UpdateMode = UpdateMode.AutomaticInstall; _core.ParseArgs(new[] { "/page:Config" }); return 0; });
            var form = Open<OptionsForm>();
            Assert.True(Ui(() => Find<RadioButton>(form, "_radioAutomaticInstall").Checked));

            // the web access's connection settings dialog is modal
            _core.BeginInvoke(new Action(() => Find<Button>(form, "_buttonConnection").PerformClick()));
            // dialog is set inside the polling lambda. The click above was posted with BeginInvoke
            // because PerformClick stays inside the modal dialog's loop, and Invoke would not
            // return until the dialog closed.
            Form dialog = null;
            Assert.True(Sample.WaitFor(() => (dialog = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Verbindungseinstellungen"))) != null, 10));
            Ui(() =>
            {
                Find<CheckBox>(dialog, "_systemProxy").Checked = false;
                Find<RadioButton>(dialog, "_mode0").Checked = true;
                Find<Button>(dialog, "_ok").PerformClick();
                return 0;
            });
            // The options label updates after OK, so it is polled for up to 10 s.
            Assert.True(Sample.WaitFor(() => Ui(() => Find<Label>(form, "_labelConnection").Text) == "Verbindung: Kein Proxy", 10));
            // The web access stores its settings under the XDG config folder that Sample points
            // into Dir.
            string webAccessConfig = File.ReadAllText(Path.Combine(Sample.Dir, "config/Tallatix/LxWebAccess/LxWebAccess.config"));
            Assert.Contains("proxy/useSystemProxy=false", webAccessConfig);
            Assert.Contains("proxy/mode=0", webAccessConfig);

            // OK writes DownloadOnly to Config and closes the options window.
            Ui(() =>
            {
                Find<RadioButton>(form, "_radioDownloadOnly").Checked = true;
                Find<Button>(form, "_buttonOk").PerformClick();
                return 0;
            });
            Assert.Contains("<UpdateMode>DownloadOnly</UpdateMode>", File.ReadAllText(Config));
            Assert.Null(Open<OptionsForm>());
        }

        [Fact]
        public void FoundUpdatesPopUpOnceADayAndOnlyWhenTheUserMustAct()
        {
            // Created on the window thread, around the running form.
            var events = Ui(() => new EventManager(_core));
            // DownloadOnly needs no user action, so two found updates show no popup.
            Ui(() => { ConfigManager.Instance.UpdateMode = UpdateMode.DownloadOnly; events.UpdatesAvailableEvent(2); return 0; });
            Assert.Null(Open<TaskbarNotifierForm>());

            // In Manual mode, with the last popup two days back, the popup shows and LastPopupDate
            // becomes now.
            Ui(() =>
            {
                ConfigManager.Instance.UpdateMode = UpdateMode.Manual;
                ConfigManager.Instance.LastPopupDate = DateTime.Now.AddDays(-2);
                events.UpdatesAvailableEvent(2);
                return 0;
            });
            var popup = Open<TaskbarNotifierForm>();
            Assert.NotNull(popup);
            Assert.True(DateTime.Now - ConfigManager.Instance.LastPopupDate < TimeSpan.FromMinutes(1));

            // A second report on the same day shows nothing, even with a different count.
            Ui(() => { popup.Close(); events.UpdatesAvailableEvent(3); return 0; });
            Assert.Null(Open<TaskbarNotifierForm>());
        }
    }
}
