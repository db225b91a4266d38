/*
 * Shows the customer and developer exception dialogs for one BaseException that carries an error
 * id and an inner exception, and reads their contents while they are open. Before each blocking
 * show call, the test registers a callback that is given a timer to stop. The callback searches
 * the open forms, records the dialog's texts and closes the dialogs, so the show call can return.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tallatix.Common.Exceptions;
using Tallatix.Common.Exceptions.Presentation;
using Xunit;

namespace UIFoundations.Tests
{
    public class ExceptionDialogsTests
    {
        private static BaseException Error()
        {
            return new BaseException("Der Auftrag konnte nicht gespeichert werden.", new InvalidOperationException("Datei gesperrt")) { ErrorIdentifier = "E-4711" };
        }

        [Fact]
        public void TheCustomerSeesTheErrorIdAndTheMessage()
        {
            string shown = null;
            // Without the native dialog library the message box is the customer's dialog.
            Ui.Every(300, timer =>
            {
                // The message box is found by its type name, and its text is read from the private
                // msgbox_text field.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box != null)
                {
                    timer.Stop();
                    shown = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    box.Close();
                }
            });

            ExceptionDialogs.ShowExceptionToCustomer(Error());

            // The customer text starts with the error id, then the message, then the inner
            // exception's details.
            Assert.StartsWith("Fehler: E-4711\nDer Auftrag konnte nicht gespeichert werden.\n", shown);
            Assert.Contains("InnerException:\nMsg:Datei gesperrt", shown);
        }

        [Fact]
        public void TheDeveloperInspectsTheExceptionAndOpensItsInnerException()
        {
            string id = null, userMessage = null, inner = null, innerDialogMessage = null;
            bool opened = false;
            Ui.Every(300, timer =>
            {
                var dialogs = Application.OpenForms.OfType<DeveloperExceptionDialog>().ToList();
                // Three stages follow. With one dialog and nothing read yet, the callback reads
                // its boxes and clicks the inner-exception button. With two dialogs, it reads and
                // closes the inner one. Back at one dialog, it stops the timer and closes the
                // outer one.
                if (!opened && dialogs.Count == 1)
                {
                    id = Ui.Find<TextBox>(dialogs[0], "_textBoxErrorIdentifier").Text;
                    userMessage = Ui.Find<TextBox>(dialogs[0], "_textBoxUsermessage").Text;
                    inner = Ui.Find<TextBox>(dialogs[0], "_textBoxInnerException").Text;
                    opened = true;
                    // BeginInvoke queues the click, so this callback returns before the click runs
                    // and opens the second dialog.
                    dialogs[0].BeginInvoke((MethodInvoker)Ui.Find<Button>(dialogs[0], "_buttonOpenInnerException").PerformClick);
                }
                else if (dialogs.Count == 2)
                {
                    innerDialogMessage = Ui.Find<TextBox>(dialogs[1], "_textBoxMessage").Text;
                    dialogs[1].Close();
                }
                else if (opened && dialogs.Count == 1)
                {
                    timer.Stop();
                    dialogs[0].Close();
                }
            });

            ExceptionDialogs.ShowExceptionToDeveloper(Error());

            Assert.Equal("E-4711", id);
            Assert.Equal("Der Auftrag konnte nicht gespeichert werden.", userMessage);
            Assert.Equal("Datei gesperrt", inner);
            Assert.Equal("Datei gesperrt", innerDialogMessage);
        }
    }
}
