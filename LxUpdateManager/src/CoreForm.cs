/*
 * Runs the application's hidden main window, which lives in the system tray and ties the tray icon
 * and menu to a shared download manager, a feed manager, a connection checker and a set of child
 * windows. The constructor builds the tray icon, subscribes to download and installation events,
 * loads the update list under a mutex and starts connection checking; the ServerStatusOK state
 * then starts automatic update handling. Events raised on worker threads are marshalled onto the
 * UI thread with BeginInvoke, or with Invoke for SetBusy, before they touch the icon or open
 * popups. Child forms are created on demand and their fields are set back to null when they close.
 * ExitApplication is the single shutdown path, reached from the tray menu, the /exit argument and
 * a Windows end-session query.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Hmg.Core.Diagnostics.Logging;
using Hmg.InstallationService.Client;
using Tallatix.InternetUpdate.BL;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.INet;
using Tallatix.InternetUpdate.BL.Marketing;
using Tallatix.InternetUpdate.BL.NativeMethods;
using Tallatix.InternetUpdate.Communication;
using Tallatix.InternetUpdate.BL.Properties;
using Tallatix.InternetUpdate.UI;
using Tallatix.Lisa.Interfaces;

namespace Tallatix.InternetUpdate
{
    /// <summary>
    /// Form that stays minimized and invisible; its window serves as the marshalling target for
    /// Invoke/BeginInvoke and as the owner of popups, while the tray icon is the visible surface.
    /// </summary>
    public class CoreForm : Form, IMainFormManager, IExclamationMode
    {
        /// <summary>
        /// One static logger shared by all instances; every handler below writes its failures here
        /// instead of letting them escape.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("CoreForm");

        /// <summary>
        /// Tray icon, created only by the bool constructor; most methods check it for null so they
        /// also work on an instance built by the parameterless constructor.
        /// </summary>
        private TrayBarIcon _myTrayBarIcon;
        /// <summary>
        /// True while a download or installation is running; read only on the UI thread by
        /// UpdateExclamationMode and changed only through _SetBusy.
        /// </summary>
        private bool _Busy;
        System.ComponentModel.Container components;
        /// <summary>
        /// Shared download manager from ConfigManager.Instance; it outlives this form, so Dispose
        /// removes every handler added to it.
        /// </summary>
        private IDownloadManager                    _downloadManager;
        private UpdateModeHandler                   _updateModeHandler;
        /// <summary>
        /// Kept in a field so the communication form stays reachable for the form's whole lifetime.
        /// </summary>
        private CommunicationForm					_comForm;
        private INetStateChecker					_inetStateChecker;
        private IFeedManager						_feedManager;
        private StartCenterForm						_startCenterForm;
        private About								_aboutForm;
        private EventManager						_eventManager;
        private UpdateForm							_updateForm;
        private FeedForm _newsForm;
        private ContextMenu traybarContextMenu;
        private MenuItem menuItemAbout;
        private MenuItem menuItemSep1;
        private MenuItem menuItemOpen;
        private MenuItem menuItemCheckForUpdates;
        private MenuItem menuItemUpdates;
        private MenuItem menuItemNews;
        private MenuItem menuItemOptions;
        private MenuItem menuItemSep2;
        private MenuItem menuItemExitApp;
        private	OptionsForm _optionsForm;

        /// <summary>
        /// Order matters: the tray icon and managers must exist before handlers are attached,
        /// EventManager and UpdateModeHandler need this form and the download manager, and the
        /// connection checker is started only after everything it can trigger is in place.
        /// </summary>
        public CoreForm(bool bAutoStart) : this()
        {
            try
            {
                _myTrayBarIcon = new TrayBarIcon();
                _myTrayBarIcon.SetDefaultIcon();
                _feedManager = FeedManager.Instance;
                // The feed list is loaded before the news list is updated.
                _feedManager.LoadFeedList(null);
                _feedManager.UpdateNewsList();
                _downloadManager = ConfigManager.Instance.DownloadManager;
                _inetStateChecker = new INetStateChecker(_feedManager, _downloadManager);
                // Each handler attached here is detached again in Dispose; adding a subscription
                // here without removing it there keeps this form reachable from the shared
                // download manager.
                _downloadManager.ISCConnectionNotification += ISC_ConnectionEvent_Notified;

                _downloadManager.LastDownloadComplete += _downloadManager_LastDownloadComplete;
                _downloadManager.BeforeDownloadsStarted += _downloadManager_BeforeDownloadsStarted;

                _downloadManager.InstallationManager.InstallationFinished += InstallationFinished;
                _downloadManager.InstallationManager.InstallationConfirmation += InstallationConfirmation;
                _downloadManager.InstallationManager.InstallationRestartPossible += RebootWaitsConfirmation;
                _downloadManager.InstallationManager.InstallationStarted += InstallationStarted;

                _downloadManager.UpdatesAvailable += OnUpdatesAvailable;
                _downloadManager.NoTallatixCustomerServerConnection += NoTallatixCustomerServerConnection;
                _eventManager = new EventManager(this);

                _updateModeHandler = new UpdateModeHandler(this, _eventManager, _downloadManager);

                _comForm = new CommunicationForm(this);
                // GC.KeepAlive only guarantees reachability up to this call; the _comForm field is
                // what keeps the form alive afterwards.
                GC.KeepAlive(_comForm);

                IContextMode contextMode = new ContextMode(null);

                // ManualOrAutomatic is a mutex shared with the update code; if it is not acquired
                // within MutexTimeout the initial update list is simply not loaded, and the icon
                // starts from whatever state the download manager already holds.
                if (_downloadManager.ManualOrAutomatic.WaitOne(ConfigManager.Instance.MutexTimeout))
                {
                    try
                    {
                        _downloadManager.LoadUpdateListLisaFirst(String.Empty, contextMode);
                    }
                    finally
                    {
                        // Releasing in finally keeps the mutex from staying owned when loading
                        // throws; otherwise later waits would time out.
                        _downloadManager.ManualOrAutomatic.ReleaseMutex();
                    }
                }

                // Set only after the update list is loaded, so the icon does not call back into
                // this form before its managers exist.
                _myTrayBarIcon.MainFormManager = this;

                // Picks the first icon from the items loaded above: exclamation when something is
                // pending or a restart is required, default otherwise.
                UpdateExclamationMode();

                _inetStateChecker.ConnectionStateChanged += _inetStateChecker_ConnectionStateChanged;
                // Checking starts last, because a ServerStatusOK notification immediately calls
                // into _updateModeHandler.
                _inetStateChecker.StartChecking();

                _myTrayBarIcon.DoubleClick += notifyIcon1_DoubleClick;
            }
            finally
            {
                // Runs even when construction throws part way, so the tray icon still gets the
                // context menu and a cleared tooltip.
                if (_myTrayBarIcon != null)
                {
                    _myTrayBarIcon.ContextMenu = traybarContextMenu;
                    _myTrayBarIcon.SetToolTip(null);
                }
            }
        }

        /// <summary>
        /// Shows the message from the download manager in a balloon; once the form is disposed the
        /// notification is dropped.
        /// </summary>
        private void NoTallatixCustomerServerConnection(object sender, NoTallatixCustomerServerConnectionArgs e)
        {
            if (!this.IsDisposed)
            {
                ShowBalloonText(e.Message);
            }
        }

        /// <summary>
        /// Marks the application busy while an installation runs; exceptions are logged because
        /// this handler is raised from the installation manager.
        /// </summary>
        private void InstallationStarted(object sender, InstallationStartedEventArgs e)
        {
            try
            {
                InstallingStateChanged(true);
            }
            catch (Exception ex)
            {
                logger.Error(
                    System.Globalization.CultureInfo.InvariantCulture,
                    "InstallationStarted",
                    ex.Message
                    );
            }
        }

        /// <summary>
        /// Shared by the start and finish handlers: true shows the installing tooltip and busy
        /// icon, false clears the tooltip and busy mode. Returns at once after disposal.
        /// </summary>
        private void InstallingStateChanged(bool installing)
        {
            if (this.IsDisposed)
            {
                return;
            }

            try
            {
                string sToolTipText = installing?
                        "installiert"
                        : null;
                _myTrayBarIcon.SetToolTip(sToolTipText);

                SetBusy(installing);
            }
            catch (Exception e)
            {
                logger.Error(
                    System.Globalization.CultureInfo.InvariantCulture,
                    "BusyChanged: " + e.Message);
            }
        }

        /// <summary>
        /// Only ServerStatusOK matters here; every other connection state is ignored.
        /// StartAutohandling may run again each time the state returns to OK.
        /// </summary>
        private void _inetStateChecker_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            if (e.ConnectionState == eConnectionState.ServerStatusOK)
            {
                if (_updateModeHandler != null)
                {
                    _updateModeHandler.StartAutohandling();
                }
            }
        }

        /// <summary>
        /// Creates the tray menu only; the services and event subscriptions are set up by the bool
        /// constructor, which chains to this one.
        /// </summary>
        public CoreForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Title used for every popup and message box this form shows.
        /// </summary>
        public string PopupTitle
        {
            get
            {
                return AppConfigValues.InfoServiceName;
            }
        }

        /// <summary>
        /// Intercepts the session-end query from Windows so that downloads are cancelled and
        /// settings are written before the process goes away.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_QUERYENDSESSION = 0x11;

            switch (m.Msg)
            {
                case WM_QUERYENDSESSION:
                    //notify the application, that windows is going to end
                    logger.Info("query endsession received");
                    // Shutdown runs synchronously inside the message handler, so everything is
                    // saved before the reply is returned.
                    ExitApplication();
                    //On return of this function, the application can be shutdown
                    m.Result = new IntPtr(1);
                    return;
                default:
                    break;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Opens or brings forward the window for a page; unknown pages do nothing. Update, news
        /// and options forms are created once and reused until they close, when their Closed
        /// handlers null the field.
        /// </summary>
        public void ShowPage(MainForm.Page page)
        {
            switch (page)
            {
                default:
                    {
                        return;
                    }
                case MainForm.Page.PageUpdate:
                    {
                        if (_updateForm == null)
                        {
                            _updateForm = new UpdateForm();
                            // Init is called only for a newly created update form, not each time
                            // an existing one is shown again.
                            _updateForm.Init();
                            _updateForm.Closed += _updateForm_Closed;
                        }
                        ShowForm(_updateForm);
                        break;
                    }

                case MainForm.Page.PageNews:
                    {
                        if (_newsForm == null)
                        {
                            _newsForm = new FeedForm();
                            _newsForm.Closed += _newsForm_Closed;
                        }
                        ShowForm(_newsForm);
                        break;
                    }

                case MainForm.Page.PageOptions:
                    {
                        if (_optionsForm == null)
                        {
                            _optionsForm = new OptionsForm();
                            _optionsForm.Closed += _optionsForm_Closed;
                        }
                        ShowForm(_optionsForm);
                        break;
                    }
                case MainForm.Page.StartCenter:
                    {
                        ShowStartCenter();
                        break;
                    }
                // Opens the start center first so the form exists before SearchNow is called; the
                // null check covers the case where ShowStartCenter returned without creating it.
                case MainForm.Page.StartCenterSearchNow:
                    {
                        ShowStartCenter();
                        if (_startCenterForm != null)
                        {
                            _startCenterForm.SearchNow();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Brings a form to the front in three steps: show it if hidden, restore it if minimized,
        /// then activate it.
        /// </summary>
        private void ShowForm(Form form)
        {
            if (!form.Visible)
            {
                form.Show();
            }

            if (form.WindowState == FormWindowState.Minimized)
            {
                form.WindowState = FormWindowState.Normal;
            }

            form.Activate();
        }

        /// <summary>
        /// Returns true whenever an update form instance exists, whether shown or not; the field
        /// becomes null only in _updateForm_Closed.
        /// </summary>
        public bool IsUpdateFormVisible()
        {
            return !(_updateForm == null);
        }

        /// <summary>
        /// Handles command-line arguments one by one in the given order; unknown arguments are
        /// ignored and no arguments opens the start center. For example "/page:News /exit /search"
        /// opens the news form, schedules shutdown and never reaches "/search".
        /// </summary>
        public void ParseArgs(string[] args)
        {
            string message;
            try
            {
                if (args.Length == 0)
                {
                    ShowStartCenter();
                }
                else
                {
                    foreach (string arg in args)
                    {
                        switch (arg)
                        {
                            // This argument opens the start center, not the update form.
                            case "/page:Update":
                                ShowPage(MainForm.Page.StartCenter);
                                break;
                            case "/page:News":
                                ShowPage(MainForm.Page.PageNews);
                                break;
                            case "/page:Config":
                                ShowPage(MainForm.Page.PageOptions);
                                break;
                            case "/exit":
                                {
                                    try
                                    {
                                        // ForceRelease is set before shutdown is scheduled; any
                                        // failure while setting it is ignored so that shutdown
                                        // still goes ahead.
                                        ConfigManager.Instance.ForceRelease = true;
                                    }
                                    catch (Exception)
                                    {
                                        // tue nichts
                                    }
                                }
                                if (!this.IsDisposed)
                                {
                                    try
                                    {
                                        // ExitApplication is queued instead of called directly, so
                                        // it runs after the current handler returns, on the UI
                                        // thread.
                                        BeginInvoke(new Action(ExitApplication));
                                    }
                                    catch (Exception e)
                                    {
                                        logger.Error("BeginInvoke(ExitApplication) failed in ParseArgs" + e.Message);
                                    }
                                }
                                // return, not break: every argument after /exit is skipped.
                                return;
                            case "/search":
                                ShowPage(MainForm.Page.StartCenterSearchNow);
                                break;
                            case "/autoinstall":
                                // Changes the update mode globally through ConfigManager; later
                                // arguments in the same call still run.
                                ConfigManager.Instance.UpdateMode = UpdateMode.AutomaticInstall;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The log entry contains the whole argument line joined with spaces together with
                // the exception message.
                message = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                    "Es ist ein Fehler beim Bearbeiten der Kommandozeilenparameter '{0}' aufgetreten: {1}",
                    string.Join(" ", args), e.Message);
                logger.Error(message);
            }
        }

        /// <summary>
        /// Maps the window handle of each open installation-confirmation popup to its download
        /// item; entries are added when a popup is shown and removed when it closes, so an entry
        /// exists only while its popup is open.
        /// </summary>
        private readonly ConcurrentDictionary<IntPtr, IDownloadItem> _longInstallationItemsMap = new ConcurrentDictionary<IntPtr, IDownloadItem>();

        /// <summary>
        /// Raised by the download manager, possibly on a worker thread; marshals to the UI thread
        /// before the event manager is told the update count.
        /// </summary>
        private void OnUpdatesAvailable(object sender, UpdatesAvailableEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                try
                {
                    BeginInvoke(new Action(() => _OnUpdatesAvailable(sender, e)));
                }
                catch (Exception ex)
                {
                    logger.Error("BeginInvoke call failed in OnUpdatesAvailable: " + ex.Message);
                }
            }
            else
            {
                _OnUpdatesAvailable(sender, e);
            }
        }

        private void _OnUpdatesAvailable(object sender, UpdatesAvailableEventArgs e)
        {
            if (_eventManager != null)
            {
                _eventManager.UpdatesAvailableEvent(e.UpdateCount);
            }
        }

        /// <summary>
        /// Shows a balloon at the tray icon; does nothing when the icon does not exist.
        /// </summary>
        public void ShowBalloonText(string text)
        {
            if (_myTrayBarIcon != null)
            {
                _myTrayBarIcon.DisplayBalloonTipText(text, 60);
            }
        }

        /// <summary>
        /// Chooses the tray icon from the current state. Busy wins and shows the action icon;
        /// otherwise the icon shows an exclamation when at least one item is available,
        /// downloading, downloaded or failed to download or install, or when a restart is required.
        /// Called from a non-UI thread it returns without changing anything.
        /// </summary>
        public void UpdateExclamationMode()
        {
            if (_myTrayBarIcon == null
                || _downloadManager == null)
            {
                return;
            }

            if (!InvokeRequired)
            {
                if (_Busy)
                {
                    _myTrayBarIcon.SetActionMode();
                }
                else
                {
                    // The flags are ORed so items in any of these states are counted; e.g. two
                    // downloaded items and nothing else gives count 2 and the exclamation icon.
                    int count = _downloadManager.GetDownloadItemCount(DOWNLOAD_ITEM_STATE.STATE_AVAILABLE | DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING | DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR | DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR | DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED);
                    logger.Info("UpdateExclamationMode: GetDownloadItemCount returns: " + count);
                    try
                    {
                        bool restartRequired = _downloadManager.InstallationManager.RestartRequired;
                        if (count > 0 || restartRequired)
                        {
                            // A restart alone, with count 0, is enough for the exclamation icon;
                            // the restart tooltip is set only in that branch.
                            if (restartRequired)
                            {
                                _myTrayBarIcon.SetToolTip("Neustart erforderlich");
                            }

                            _myTrayBarIcon.SetExclamationMode();
                        }
                        else
                        {
                            _myTrayBarIcon.SetDefaultIcon();
                        }
                    }
                    catch (Exception e)
                    {
                        // Non-critical failures while reading the installation state are swallowed
                        // and leave the icon as it was; critical ones are rethrown.
                        if (Error.IsCriticalException(e))
                        {
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the start center is activated or when any update, news or options form
        /// instance exists, whether visible or not.
        /// </summary>
        public bool IsActivated
        {
            get
            {
                if ((_startCenterForm == null || !_startCenterForm.IsActivated) && (_updateForm == null) && (_newsForm == null) && (_optionsForm == null))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 0 or 1; ShowStartCenter sets it atomically to 1 while it runs.
        /// </summary>
        private	int	_isInShowMain = 0;

        /// <summary>
        /// Creates, restores or activates the start center. A nested call made while an earlier
        /// call is still running returns without doing anything, instead of creating a second form.
        /// </summary>
        private void ShowStartCenter()
        {
            if (Interlocked.Exchange(ref _isInShowMain, 1) == 0)
            {
                try
                {
                    if (_startCenterForm == null)
                    {
                        // Shows a wait cursor while the start center is built; the cursor is not
                        // reset if construction throws.
                        Cursor = Cursors.WaitCursor;
                        _startCenterForm = new StartCenterForm(this, _inetStateChecker);
                        _startCenterForm.Show();
                        Cursor = Cursors.Default;
                        // The icon is recalculated after the start center is shown; the Closed
                        // handler is attached after that.
                        UpdateExclamationMode();
                        _startCenterForm.Closed += _startCenterForm_Closed;
                    }
                    else if ((_startCenterForm.WindowState == FormWindowState.Normal))
                    {
                        _startCenterForm.Activate();
                    }
                    else
                    {
                        _startCenterForm.Show();
                    }
                }
                finally
                {
                    // Reset in finally so that an exception during creation does not block every
                    // later call.
                    Interlocked.Exchange(ref _isInShowMain, 0);
                }
            }
        }

        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            ShowStartCenter();
        }

        /// <summary>
        /// Detaches from the download manager and the installation manager before disposing, so
        /// events raised later no longer reach this form. A second call returns at once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (_downloadManager != null)
                {
                    _downloadManager.ISCConnectionNotification -= ISC_ConnectionEvent_Notified;
                    _downloadManager.LastDownloadComplete -= _downloadManager_LastDownloadComplete;
                    _downloadManager.BeforeDownloadsStarted -= _downloadManager_BeforeDownloadsStarted;
                    _downloadManager.UpdatesAvailable -= OnUpdatesAvailable;
                    _downloadManager.NoTallatixCustomerServerConnection -= NoTallatixCustomerServerConnection;
                    // The installation manager is read once and checked for null before its
                    // handlers are removed.
                    IInstallationManager installationManager = _downloadManager.InstallationManager;
                    if (installationManager != null)
                    {
                        installationManager.InstallationFinished -= InstallationFinished;
                        installationManager.InstallationConfirmation -= InstallationConfirmation;
                        installationManager.InstallationRestartPossible -= RebootWaitsConfirmation;
                        installationManager.InstallationStarted -= InstallationStarted;
                    }
                }
                if (_myTrayBarIcon != null)
                {
                    _myTrayBarIcon.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.traybarContextMenu = new ContextMenu();
            this.menuItemAbout = new MenuItem();
            this.menuItemSep1 = new MenuItem();
            this.menuItemOpen = new MenuItem();
            this.menuItemCheckForUpdates = new MenuItem();
            this.menuItemUpdates = new MenuItem();
            this.menuItemNews = new MenuItem();
            this.menuItemOptions = new MenuItem();
            this.menuItemSep2 = new MenuItem();
            this.menuItemExitApp = new MenuItem();
            this.SuspendLayout();
            // 
            // traybarContextMenu
            // 
            this.traybarContextMenu.MenuItems.AddRange(
                new MenuItem[] {
            this.menuItemAbout,
            this.menuItemSep1,
            this.menuItemOpen,
            this.menuItemCheckForUpdates,
            this.menuItemUpdates,
            this.menuItemNews,
            this.menuItemOptions,
            this.menuItemSep2,
            this.menuItemExitApp});
            // 
            // menuItemAbout
            // 
            this.menuItemAbout.Index = 0;
            this.menuItemAbout.Text = "&Über...";
            this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
            // 
            // menuItemSep1
            // 
            this.menuItemSep1.Index = 1;
            this.menuItemSep1.Text = "-";
            // 
            // menuItemOpen
            // 
            this.menuItemOpen.DefaultItem = true;
            this.menuItemOpen.Index = 2;
            this.menuItemOpen.Text = ResourcesEx.ProgramTitle + " &öffnen...";
            this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
            // 
            // menuItemCheckForUpdates
            // 
            this.menuItemCheckForUpdates.Index = 3;
            this.menuItemCheckForUpdates.Text = "&Jetzt nach Aktualisierungen suchen...";
            this.menuItemCheckForUpdates.Click += new System.EventHandler(this.menuItemCheckForUpdates_Click);
            // 
            // menuItemUpdates
            // 
            this.menuItemUpdates.Index = 4;
            this.menuItemUpdates.Text = "&Aktualisierungen...";
            this.menuItemUpdates.Click += new EventHandler(menuItemUpdates_Click);
            // 
            // menuItemNews
            // 
            this.menuItemNews.Index = 5;
            this.menuItemNews.Text = "&Nachrichten...";
            this.menuItemNews.Click += new System.EventHandler(this.menuItemNews_Click);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.Index = 6;
            this.menuItemOptions.Text = "&Einstellungen...";
            this.menuItemOptions.Click += new System.EventHandler(this.menuItemOptions_Click);
            // 
            // menuItemSep2
            // 
            this.menuItemSep2.Index = 7;
            this.menuItemSep2.Text = "-";
            // 
            // menuItemExitApp
            // 
            this.menuItemExitApp.Index = 8;
            this.menuItemExitApp.Text = "&Beenden";
            this.menuItemExitApp.Click += new System.EventHandler(this.menuItemExitApp_Click);
            // 
            // CoreForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(258, 140);
            this.Name = "CoreForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "CoreForm";
            this.WindowState = FormWindowState.Minimized;
            this.SizeChanged += new System.EventHandler(this.CoreForm_SizeChanged);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Keeps the host window out of sight: any change away from Minimized is logged and undone
        /// by minimizing and hiding the form again.
        /// </summary>
        private void CoreForm_SizeChanged(object sender, EventArgs e)
        {
            if (this.WindowState != FormWindowState.Minimized)
            {
                logger.Error(System.Globalization.CultureInfo.InvariantCulture, "Window was changed to: " + this.WindowState);
                logger.Error(System.Globalization.CultureInfo.InvariantCulture, "Window state will be restored to minimized and invisible");
                
                this.WindowState = FormWindowState.Minimized;
                this.Visible = false;
            }
        }

        /// <summary>
        /// Shows the About box modally; _aboutForm is non-null only while ShowDialog runs, and the
        /// else branch activates that instance instead of opening another. The finally block
        /// disposes it and clears the field once the dialog closes.
        /// </summary>
        private void menuItemAbout_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (_aboutForm == null)
                {
                    _aboutForm = new About();
                    try
                    {
                        _aboutForm.ShowDialog(this);
                    }
                    finally
                    {
                        _aboutForm.Dispose();
                        _aboutForm = null;
                    }
                }
                else
                {
                    _aboutForm.Activate();
                }
            }
            catch (Exception ex)
            {
                // Non-critical errors from the dialog are swallowed; critical ones are rethrown.
                if (Error.IsCriticalException(ex))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Refuses to open the start center while another setup of the same vendor is running and
        /// shows an information message instead.
        /// </summary>
        private void menuItemOpen_Click(object sender, System.EventArgs e)
        {
            if (ConfigManager.Instance.IsTallatixSetupRunning)
            {
                Error.InfoMessage("Es läuft bereits ein Setup für " + ResourcesEx.CompanyName + " Programme. Bitte beenden Sie dieses, bevor Sie den Info Assistenten öffnen");
                return;
            }

            ShowStartCenter();
        }

        private void menuItemCheckForUpdates_Click(object sender, System.EventArgs e)
        {
            ShowPage(MainForm.Page.StartCenterSearchNow);
        }

        private void menuItemOptions_Click(object sender, System.EventArgs e)
        {
            ShowPage(MainForm.Page.PageOptions);
        }

        private void menuItemExitApp_Click(object sender, System.EventArgs e)
        {
            ExitApplication();
        }

        /// <summary>
        /// Single shutdown path. Order: abort download threads, cancel the installation service's
        /// pending downloads to release file locks, stop its notifications, save configuration,
        /// close child forms, then close this form and exit the message loop.
        /// </summary>
        private void ExitApplication()
        {
            CancelableDownloadThread.AbortAllThreads();
            // Cancel pending downloads to release file locks
            if (_downloadManager != null)
            {
                try
                {
                    _downloadManager.InstallationService.CancelAllDownloads();
                    _downloadManager.InstallationService.UnsubscribeNotifications();
                }
                catch (InstallServiceClientException installServiceException)
                {
                    Hmg.Core.Diagnostics.Logging.LogManager.GetLogger("CoreForm").Warn(
                        string.Format(@"Error {0} received when try to cancel pending downloads ...", installServiceException.ErrorMessage));
                }
            }


            // Settings are written before any form is closed.
            ConfigManager.Instance.WriteXML();
            if (_updateForm != null)
            {
                _updateForm.Close();
            }
            if (_newsForm != null)
            {
                _newsForm.Close();
            }
            if (_optionsForm != null)
            {
                _optionsForm.Close();
            }

            if (_startCenterForm != null)
            {
                // The Closed handler is removed first so that closing the start center during
                // shutdown does not queue OnMainFormClosed, which would write the configuration
                // again and trim memory.
                _startCenterForm.Closed -= _startCenterForm_Closed;
                _startCenterForm.CloseForm();
            }
            Close();
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Trims the process working set after a window closes; the limits are 5,000,000 bytes
        /// maximum and 1,000,000 bytes minimum.
        /// </summary>
        public static void ReclaimMemory()
        {
            SetWorkingSet(5000000, 1000000);
        }

        /// <summary>
        /// Sets the maximum and minimum working-set sizes, in bytes, of the current process and
        /// logs its working set afterwards.
        /// </summary>
        public static void SetWorkingSet(int lnMaxSize, int lnMinSize)
        {
            try
            {
                Process MyProcess = Process.GetCurrentProcess();
                // This read is overwritten before it is used; only the value read after the limits
                // are set is logged.
                long lnWorkingSetBefore = MyProcess.WorkingSet64;

                // Set the Working Set size
#pragma warning disable 618
                MyProcess.MaxWorkingSet = (IntPtr)lnMaxSize;
                MyProcess.MinWorkingSet = (IntPtr)lnMinSize;
#pragma warning restore 618

                lnWorkingSetBefore = MyProcess.WorkingSet64;
                logger.Info("MainForm: SetWorkingSet(): after setting: " + lnWorkingSetBefore);
            }
            catch (PlatformNotSupportedException)
            {
                // do nothing on >= Vista machines
            }
            catch (Exception e)
            {
                // Critical exceptions are rethrown; all others are logged as warnings with message
                // and stack trace between a start and end marker.
                if (Error.IsCriticalException(e))
                {
                    throw;
                }

                logger.Warn("Setzen des maximalen Speicherbedarfs (Start)");
                logger.Warn(e.Message);
                logger.Warn(e.StackTrace);
                logger.Warn("Setzen des maximalen Speicherbedarfs (Ende)");
            }
        }

        /// <summary>
        /// Defers cleanup with BeginInvoke, so it runs after the Closed event has finished rather
        /// than inside it.
        /// </summary>
        private void _startCenterForm_Closed(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                BeginInvoke(new Action(OnMainFormClosed));
            }
        }

        /// <summary>
        /// The null check makes the cleanup run once per closed start center: clear the field so
        /// the next ShowStartCenter builds a new one, refresh the icon, save settings and trim
        /// memory.
        /// </summary>
        private void OnMainFormClosed()
        {
            if (_startCenterForm != null)
            {
                _startCenterForm = null;
                UpdateExclamationMode();
                ConfigManager.Instance.WriteXML();
                ReclaimMemory();
            }
        }

        /// <summary>
        /// Changes busy mode only when the value differs. Leaving busy mode always sets the default
        /// icon; the exclamation icon comes back only when UpdateExclamationMode runs again.
        /// </summary>
        private void _SetBusy(bool busy)
        {
            if (busy == _Busy)
            {
                return;
            }

            _Busy = busy;

            logger.Info(System.Globalization.CultureInfo.InvariantCulture, "_SetBusy: Busy mode changed: news busy={0}", _Busy);
            if (_myTrayBarIcon != null)
            {
                if (_Busy)
                {
                    _myTrayBarIcon.SetActionMode();
                }
                else
                {
                    _myTrayBarIcon.SetDefaultIcon();
                }
            }
        }

        /// <summary>
        /// Thread-safe entry for busy mode. Unlike the other handlers it uses Invoke, so a
        /// worker-thread caller waits until the UI thread has applied the change; an Invoke failure
        /// is logged and the call returns.
        /// </summary>
        public void SetBusy(bool busy)
        {
            if (this.IsDisposed)
            {
                return;
            }

            if(this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action(() => _SetBusy(busy)));
                }
                catch (Exception e)
                {
                    logger.Error("Invoke call failed in SetBusy: "+e.Message);
                }
            }
            else
            {
                _SetBusy(busy);
            }
        }

        /// <summary>
        /// Passes connection problems reported by the download manager to the tray icon on the UI
        /// thread.
        /// </summary>
        private void ISC_ConnectionEvent_Notified(object sender, NotificationISCConnectionEventArgs eventArgs)
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                try
                {
                    this.BeginInvoke(new Action(() => _On_ISC_ConnectionEvent(sender, eventArgs)));
                }
                catch (Exception e)
                {
                    logger.Error("BeginInvoke call failed in ISC_ConnectionEvent_Notified: "+e.Message);
                }
            }
            else
            {
                _On_ISC_ConnectionEvent(sender, eventArgs);
            }
        }

        /// <summary>
        /// Hands the tray icon the flag that says whether a connection error is signalled.
        /// </summary>
        private void _On_ISC_ConnectionEvent(object sender, NotificationISCConnectionEventArgs eventArgs)
        {
            if (_myTrayBarIcon != null)
            {
                _myTrayBarIcon.InformISCConnectionIssue(eventArgs.ConnectionErrorSignaled);
            }
        }

        /// <summary>
        /// Tooltip and busy icon while downloads run; paired with
        /// _downloadManager_LastDownloadComplete, which clears both.
        /// </summary>
        private void _downloadManager_BeforeDownloadsStarted(object sender)
        {
            if (this.IsDisposed)
            {
                return;
            }

            // Unlike the other handlers this one calls the tray icon directly on the raising
            // thread; only SetBusy marshals.
            _myTrayBarIcon.SetToolTip("lädt herunter");
            SetBusy(true);
        }

        private void _downloadManager_LastDownloadComplete(object sender)
        {
            if (this.IsDisposed)
            {
                return;
            }

            // Clears the tooltip set when downloads started and leaves busy mode.
            _myTrayBarIcon.SetToolTip(null);
            SetBusy(false);
        }

        /// <summary>
        /// Raised when an installation needs the user's consent; the popup is built on the UI
        /// thread.
        /// </summary>
        private void InstallationConfirmation(IDownloadItem item, string messageToDisplay)
        {
            if (this.IsDisposed)
            {
                return;
            }

            try
            {
                BeginInvoke(new Action(() => _OnInstallationConfirmation(item, messageToDisplay)));
            }
            catch (Exception e)
            {
                logger.Error("BeginInvoke call failed in InstallationConfirmation: "+e.Message);
            }
        }

        /// <summary>
        /// Opens at most one confirmation popup per Section: if an open popup already holds an item
        /// with the same Section, the request is dropped.
        /// </summary>
        private void _OnInstallationConfirmation(IDownloadItem item, string messageToDisplay)
        {
            if (_longInstallationItemsMap.Values.Any(x => x.Section == item.Section))
            {
                return;
            }

            if (item != null)
            {
                // die Verarbeitung derartiger Popup-Ereignisse hängt nicht mehr vom UpdateMode ab,
                // der Nutzer wird immer gefragt, sobald die entsprechende Option gesetzt wurde
                var taskbarNotifier    = new TaskbarNotifierForm();
                // ActNowClicked starts the installation; Closed removes the map entry so a later
                // request for the same Section can open a new popup.
                taskbarNotifier.ActNowClicked   += taskbarNotifier_InstallationConfirmed;
                taskbarNotifier.Closed          += taskbarNotifier_InstallationConfirmationClosed;
                // One day in milliseconds, 86,400,000, which still fits in an int.
                var unlimitedTimeout   = (int)TimeSpan.FromDays(1).TotalMilliseconds;
                // Reading Handle creates the popup's window handle, so the key is valid before
                // Show; the handlers use the same key to find the item again.
                _longInstallationItemsMap[taskbarNotifier.Handle] = item;

                taskbarNotifier.UpdateInformation = false;
                taskbarNotifier.Show(this,
                                     PopupTitle,
                                     messageToDisplay,
                                     "Jetzt starten", 700, unlimitedTimeout, 2500,
                                     MainForm.Page.PageUpdate,
                                     "Später starten");
            }
        }

        /// <summary>
        /// Looks up the item by the popup's window handle, because the popup itself carries no
        /// download item, then marks the long-running installation as confirmed and passes it to
        /// the installation manager.
        /// </summary>
        private void taskbarNotifier_InstallationConfirmed(object sender, EventArgs e)
        {
            var taskbarNotifier = sender as TaskbarNotifierForm;
            if (taskbarNotifier != null)
            {
                logger.Info("User choose 'Yes' when he was asked if he wanted to install the long running update");
                // TaskbarNotifierForm does not contain IDownloadItem as property (because its a generic control)
                // reading both items (Handle + IDownloadItem) from _longInstallationItemsMap in alternating calls is not thread safe
                // because clicking on the notification will make an Installation in sense of disturbing long running updates
                IDownloadItem item;
                _longInstallationItemsMap.TryGetValue(taskbarNotifier.Handle, out item);

                // If the entry has already been removed, TryGetValue leaves item null and nothing
                // is installed.
                if (item != null)
                {
                    item.LongRunningInstallationConfirmed = true;
                    _downloadManager.InstallationManager.InstallationConfirmed(item);
                }
            }
        }

        /// <summary>
        /// Removes the popup's entry so that _OnInstallationConfirmation accepts its Section again.
        /// </summary>
        private void taskbarNotifier_InstallationConfirmationClosed(object sender, EventArgs e)
        {
            var taskbarNotifier = sender as TaskbarNotifierForm;
            IDownloadItem item;
            _longInstallationItemsMap.TryRemove(taskbarNotifier.Handle, out item);
        }

        /// <summary>
        /// Marshals the installation result to the UI thread; after disposal the result is dropped.
        /// </summary>
        private void InstallationFinished(object sender, InstallationFinishedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            try
            {
                BeginInvoke(new Action(() => _OnInstallationFinished(e)));
            }
            catch (Exception exc)
            {
                logger.Error("BeginInvoke call failed in OnInstallationFinished: " + exc.Message);
            }
        }

        /// <summary>
        /// Leaves busy mode first, then reports: a balloon on success, and on failure a popup with
        /// a button that opens the update page.
        /// </summary>
        private void _OnInstallationFinished(InstallationFinishedEventArgs e)
        {
            try
            {
                InstallingStateChanged(false);

                if (e.Succeeded)
                {
                    ShowBalloonText(
                        "Aktualisierung wurde installiert");
                }
                else
                {
                    // skip to display any update messages, when the main window is still open
                    if ((_updateForm == null) && (!String.IsNullOrEmpty(e.ErrorMessage)))
                    {
                        var taskbarNotifier    = new TaskbarNotifierForm();
                        taskbarNotifier.ActNowClicked   += taskbarNotifier_InstallationFailed_ShowNow;
                        var unlimitedTimeout   = (int)TimeSpan.FromDays(1).TotalMilliseconds;
                        // Message and detail are joined with a line break; a null detail leaves an
                        // empty second line.
                        var message = e.ErrorMessage + Environment.NewLine + e.ErrorMessageDetail;

                        taskbarNotifier.UpdateInformation = false;
                        taskbarNotifier.Show(this,
                                             PopupTitle,
                                             message,
                                             "Jetzt anzeigen", 700, unlimitedTimeout, 2500,
                                             MainForm.Page.PageUpdate,
                                             "Aktualisierung später starten");
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(
                    System.Globalization.CultureInfo.InvariantCulture,
                    "_OnInstallationFinished",
                    ex.Message
                    );
            }
        }

        /// <summary>
        /// Raised when the installation manager reports that a restart can complete the
        /// installation; the question is asked on the UI thread.
        /// </summary>
        private void RebootWaitsConfirmation(IInstallationManager sender)
        {
            if (this.IsDisposed)
            {
                return;
            }

            try
            {
                BeginInvoke(new Action(_OnInstallationNeedToDisplayRebootConfirmation));
            }
            catch (Exception e)
            {
                logger.Error("BeginInvoke call failed in RebootWaitsConfirmation: "+e.Message);
            }
        }

        private void _OnInstallationNeedToDisplayRebootConfirmation()
        {
            // Yes reboots through the native helper; No does nothing, and the restart-required
            // state stays with the installation manager.
            if (MessageBox.Show("Eine Tallatix Aktualisierung wurde installiert. Um die Installation abzuschließen ist ein Rechnerneustart notwendig. \r\n Soll der Rechner jetzt neu gestartet werden?",
                PopupTitle, MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question) == DialogResult.Yes)
            {
                NativeMethodsClass.Reboot();
            }
        }

        /// <summary>
        /// Opens the update page from the installation-failed popup.
        /// </summary>
        private void taskbarNotifier_InstallationFailed_ShowNow(object sender, EventArgs e)
        {
            ShowPage(MainForm.Page.PageUpdate);
        }

        /// <summary>
        /// Clears the field so ShowPage creates and initializes a new update form next time, and
        /// IsUpdateFormVisible returns false again.
        /// </summary>
        private void _updateForm_Closed(object sender, EventArgs e)
        {
            _updateForm = null;
            ReclaimMemory();
        }

        /// <summary>
        /// Clears the field so the next news request creates a new FeedForm, then trims memory.
        /// </summary>
        private void _newsForm_Closed(object sender, EventArgs e)
        {
            _newsForm = null;
            ReclaimMemory();
        }

        /// <summary>
        /// Clears the field so the next options request creates a new OptionsForm, then trims
        /// memory.
        /// </summary>
        private void _optionsForm_Closed(object sender, EventArgs e)
        {
            _optionsForm = null;
            ReclaimMemory();
        }

        private void menuItemNews_Click(object sender, EventArgs e)
        {
            ShowPage(MainForm.Page.PageNews);
        }

        private void menuItemUpdates_Click(object sender, EventArgs e)
        {
            ShowPage(MainForm.Page.PageUpdate);
        }
    }
}
