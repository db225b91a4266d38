/*
 * Drives the SEPA direct-debit component the way the host program calls it. Each test runs on an
 * STA UI thread with a visible host window and calls a DirectDebit method that shows dialogs or
 * wizards. Those windows are scripted by steps that a Windows Forms timer runs one per tick. The
 * static constructor builds a temporary root with a copied session file and puts a logging
 * xdg-open script first on PATH. Each test instance restores the company data files and clears the
 * log, and Dispose deletes every document the log names. Assertions read grids, saved mandates and
 * the written Word and HTML documents.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DocumentFormat.OpenXml.Packaging;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit;
using Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer;
using Lannetra.Common.Sepa.DirectDebit.View.MandateAdminUI;
using Lannetra.Common.Sepa.DirectDebit.View.MandateAdminViewModel;
using Lannetra.Common.Sepa.DirectDebit.View.MessageBoxes;
using Lannetra.Common.Sepa.DirectDebit.View.PrintWizardUI;
using Lannetra.Common.Sepa.DirectDebit.View.WizardUI;
using Tallatix.WizardFramework;
using Xunit;

namespace SepaViews.Tests
{
    /// <summary>
    /// DirectDebit as the host calls it, on the session of Data/Session.xml (company Musterfirma, provider for LFO).
    /// The dialogs are driven by steps that run one per timer tick while the call shows them. Documents are opened
    /// by an opener stand-in on PATH that logs each path.
    /// </summary>
    public class SepaViewsTests : IDisposable
    {
        /// <summary>
        /// Every DirectDebit and BusinessLogic call in these tests passes this context and
        /// application name; only the failure test passes FK instead.
        /// </summary>
        private const string Context = "Standard";
        private const string App = "LFO";
        /// <summary>
        /// Record identifiers for IsAlreadyConvertedToIbanBic: the session data reports the first
        /// as converted and the second as not, as the conversion test asserts.
        /// </summary>
        private const string Converted = "5f0c2a10-0000-4000-8000-000000000001";
        private const string NotConverted = "5f0c2a10-0000-4000-8000-000000000002";
        /// <summary>
        /// A new GUID gives each test run its own folder under the temp directory, so runs do not
        /// see each other's data or logs.
        /// </summary>
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "SepaViews" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The Data folder copied next to the test assembly holds the session and company files
        /// that every test starts from.
        /// </summary>
        private static readonly string Source = Path.Combine(Path.GetDirectoryName(typeof(SepaViewsTests).Assembly.Location), "Data");
        private static readonly string OpenedLog = Path.Combine(Root, "opened.log");

        /// <summary>
        /// Runs once before any test. It copies the session file, points the session environment
        /// variable at the copy, and writes a POSIX shell script named xdg-open. The script is made
        /// executable with chmod, which needs a Unix-like system.
        /// </summary>
        static SepaViewsTests()
        {
            Directory.CreateDirectory(Path.Combine(Root, "Musterfirma"));
            File.Copy(Path.Combine(Source, "Session.xml"), Path.Combine(Root, "Session.xml"));
            Environment.SetEnvironmentVariable("TALLATIX_SESSION", Path.Combine(Root, "Session.xml"));
            var opener = Path.Combine(Root, "xdg-open");
            // Each call appends its first argument, the document path, to the log as one line. The
            // log path is single-quoted inside the script.
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" >> '" + OpenedLog + "'\n");
            // WaitForExit makes sure the script is executable before any test can open a document.
            Process.Start("chmod", "+x " + opener).WaitForExit();
            // Prepending puts this xdg-open ahead of any system one, so documents are logged
            // instead of shown.
            Environment.SetEnvironmentVariable("PATH", Root + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so overwriting the copies undoes what
        /// earlier tests saved and every test starts from the same mandates and company info.
        /// </summary>
        public SepaViewsTests()
        {
            foreach (var file in new[] { "SepaData.xml", "SepaCompanyInfo.xml" })
            {
                File.Copy(Path.Combine(Source, "Musterfirma", file), Path.Combine(Root, "Musterfirma", file), true);
            }

            // File.Delete does not fail on a missing file, so the first test runs without a log.
            File.Delete(OpenedLog);
        }

        /// <summary>
        /// The wizards write into the user's document folder; their documents are removed again.
        /// </summary>
        public void Dispose()
        {
            // Each log line is a full path written by the script. Only documents that were opened
            // get deleted here.
            foreach (var path in File.Exists(OpenedLog) ? File.ReadAllLines(OpenedLog) : new string[0])
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ShowDialogAppliesTheStateRulesAndChangesTheMandateOnOk()
        {
            Host((directDebit, hwnd, businessLogic) =>
            {
                IMandateItem mandate = businessLogic.DataAccess.LoadMandateData("K2001-1");
                int result = 0;
                EditDialog dialog = null;
                // The call blocks while its dialog is shown. Each lambda after it runs on a later
                // timer tick, after the UI has handled the previous step, and the first can only
                // find the dialog because ShowDialog is still running.
                Drive(() => result = directDebit.ShowDialog(ref mandate, Contact(businessLogic, 2), businessLogic.DataAccess.LoadContactMandateData(2), hwnd, Context, App),
                    () =>
                    {
                        dialog = Application.OpenForms.OfType<EditDialog>().Single();
                        Assert.False(dialog.Controls["textMandateNumber"].Enabled);
                        Assert.False(dialog.Controls["textReception"].Enabled);
                        ((ComboBox)dialog.Controls["comboMandateState"]).SelectedValue = (int)MandateState.VALID;
                    },
                    () =>
                    {
                        // Choosing VALID fills ValidUntil with today plus three years and
                        // Reception with today, and it enables Reception.
                        Assert.Equal(DateTime.Today.AddYears(3).ToShortDateString(), dialog.Controls["textValidUntil"].Text);
                        Assert.Equal(DateTime.Today.ToShortDateString(), dialog.Controls["textReception"].Text);
                        Assert.True(dialog.Controls["textReception"].Enabled);
                        // A first use of 2 January 2031 falls after an expiration of 1 January
                        // 2031, so validation flags textExpiration and disables OK; clearing the
                        // expiration removes the error.
                        dialog.Controls["textFirstUse"].Text = "02.01.2031";
                        dialog.Controls["textExpiration"].Text = "01.01.2031";
                        dialog.ValidateChildren();
                    },
                    () =>
                    {
                        Assert.False(Button(dialog, "OK").Enabled);
                        Assert.NotEmpty(Error(dialog, "textExpiration"));
                        dialog.Controls["textExpiration"].Text = string.Empty;
                        dialog.ValidateChildren();
                    },
                    () => Button(dialog, "OK").PerformClick());

                // OK writes the changes into the mandate passed by ref. The cleared expiration
                // reads as DateTime.MinValue, and the item is marked MODIFY.
                Assert.Equal((int)DialogResult.OK, result);
                Assert.Equal(MandateState.VALID, mandate.State);
                Assert.Equal(DateTime.Today.AddYears(3), mandate.ValidUntil);
                Assert.Equal(DateTime.Today, mandate.Reception);
                Assert.Equal(new DateTime(2031, 1, 2), mandate.FirstUse);
                Assert.Equal(DateTime.MinValue, mandate.Expiration);
                Assert.Equal(ItemEditState.MODIFY, mandate.ItemEditState);
            });
        }

        [Fact]
        public void ShowDialogSuggestsANewNumberAndBlocksOkOnATakenOrInvalidOne()
        {
            Host((directDebit, hwnd, businessLogic) =>
            {
                // A new item marked ADD for contact 4 makes the dialog suggest a number instead of
                // loading one.
                IMandateItem mandate = new Lannetra.Common.Sepa.DataExchangeContainer.MandateItem { ItemEditState = ItemEditState.ADD, ContactId = 4 };
                int result = 0;
                EditDialog dialog = null;
                Drive(() => result = directDebit.ShowDialog(ref mandate, Contact(businessLogic, 4), businessLogic.DataAccess.LoadContactMandateData(1), hwnd, Context, App),
                    () =>
                    {
                        dialog = Application.OpenForms.OfType<EditDialog>().Single();
                        // The suggestion is K2003-1. K2000-2 is already taken and K2003 #1 is not
                        // accepted, and both keep OK disabled until K2003-7 clears the error.
                        Assert.Equal("K2003-1", dialog.Controls["textMandateNumber"].Text);
                        dialog.Controls["textMandateNumber"].Text = "K2000-2";
                    },
                    () =>
                    {
                        Assert.NotEmpty(Error(dialog, "textMandateNumber"));
                        Assert.False(Button(dialog, "OK").Enabled);
                        dialog.Controls["textMandateNumber"].Text = "K2003 #1";
                    },
                    () =>
                    {
                        Assert.False(Button(dialog, "OK").Enabled);
                        dialog.Controls["textMandateNumber"].Text = "K2003-7";
                    },
                    () =>
                    {
                        Assert.Empty(Error(dialog, "textMandateNumber"));
                        Button(dialog, "OK").PerformClick();
                    });

                Assert.Equal((int)DialogResult.OK, result);
                Assert.Equal("K2003-7", mandate.Number);
                // A new mandate leaves the dialog as COR1, in state ToBeIssued, created today.
                Assert.Equal(MandateSepaType.Cor1, mandate.Type);
                Assert.Equal(MandateState.ToBeIssued, mandate.State);
                Assert.Equal(DateTime.Today, mandate.Created);
            });
        }

        [Fact]
        public void EditRulesOfInvalidAndRevokedStates()
        {
            using (var businessLogic = new BusinessLogic(Context, App))
            {
                IMandateItem mandate = businessLogic.DataAccess.LoadMandateData("K2000-1");
                // The view model runs without any window; Initialize is called before its
                // properties are read, and loading alone leaves WereDataChanged false.
                var viewModel = new EditDialogViewModel(ref mandate, Contact(businessLogic, 1), null, businessLogic);
                viewModel.Initialize();
                Assert.False(viewModel.WereDataChanged);
                Assert.True(viewModel.ReceptionEnabled);
                Assert.False(viewModel.RevokedEnabled);

                // INVALID clears Reception and disables it, and REVOKED enables the revoked field.
                // These changes are what set WereDataChanged.
                viewModel.MandateStateSelectedValue = (int)MandateState.INVALID;
                Assert.Null(viewModel.Reception);
                Assert.False(viewModel.ReceptionEnabled);
                viewModel.MandateStateSelectedValue = (int)MandateState.REVOKED;
                Assert.True(viewModel.RevokedEnabled);
                Assert.True(viewModel.WereDataChanged);
            }
        }

        [Fact]
        public void ShowWizardSetsUpMandatesPrintsTheLettersAndSavesThroughTheProvider()
        {
            Host((directDebit, hwnd, businessLogic) =>
            {
                SepaMandateWizardForm wizard = null;
                Drive(() => directDebit.ShowWizard(hwnd, Context, App),
                    () =>
                    {
                        wizard = Application.OpenForms.OfType<SepaMandateWizardForm>().Single();
                        // Page 2 stays hidden until the creditor identifier entered on the next
                        // page is accepted.
                        Assert.False(wizard.IsVisible(2));
                        Next(wizard);
                    },
                    () => All<TextEdit>(wizard.SelectedPage).Single().Text = "DE97ZZZ09999999999",
                    () =>
                    {
                        // The first identifier is refused and its box turns OrangeRed. The second
                        // is accepted, which shows pages 2 and 5 but not yet page 6.
                        Assert.Equal(System.Drawing.Color.OrangeRed, All<TextEdit>(wizard.SelectedPage).Single().Properties.Appearance.BorderColor);
                        Assert.False(wizard.IsVisible(2));
                        All<TextEdit>(wizard.SelectedPage).Single().Text = "DE98ZZZ09999999999";
                    },
                    () =>
                    {
                        Assert.True(wizard.IsVisible(2) && wizard.IsVisible(5));
                        Assert.False(wizard.IsVisible(6));
                        Next(wizard);
                    },
                    () =>
                    {
                        var grid = Grid(wizard);
                        // Only contacts K2003 and K2004 are offered. Selecting the second row and
                        // switching the debit type turns it to B2B, which makes page 6 visible.
                        Assert.Equal(new[] { "K2003", "K2004" }, Column(grid, "ContactNumber"));
                        grid.Rows[1].Cells["Selected"].Value = true;
                    },
                    () => Button(wizard.SelectedPage, "Lastschriftart wechseln").PerformClick(),
                    () =>
                    {
                        Assert.Equal(new[] { "COR1", "B2B" }, Column(Grid(wizard), "MandateType"));
                        Assert.True(wizard.IsVisible(6));
                        Next(wizard);
                    },
                    () =>
                    {
                        // This gives the first row the number that the second row carries, so Next
                        // stays on the mandate-number page and the cell shows an error until
                        // K2003-1 is entered.
                        Grid(wizard).Rows[0].Cells["MandateNumber"].Value = "K2004-1";
                        Next(wizard);
                    },
                    () =>
                    {
                        Assert.Equal("SepaMandateWizardPageMandateNumber", wizard.SelectedPage.Name);
                        Assert.NotEmpty(Grid(wizard).Rows[0].Cells["MandateNumber"].ErrorText);
                        Grid(wizard).Rows[0].Cells["MandateNumber"].Value = "K2003-1";
                        Next(wizard);
                    },
                    () =>
                    {
                        // This page lists only the COR1 contact, K2003, for the first info letter.
                        Assert.Equal(new[] { "K2003" }, Column(Grid(wizard), "ContactNumber"));
                        All<CheckBox>(wizard.SelectedPage).Single().Checked = true;
                    },
                    () => Button(wizard.SelectedPage, "Infobrief I drucken").PerformClick(),
                    FillPrintDialog,
                    () => Button(Application.OpenForms.OfType<PrintDialog1>().Single(), "Drucken").PerformClick(),
                    () =>
                    {
                        // The printed letter sets the row's status. Anlegen then creates both
                        // mandates and moves to the page listing their numbers.
                        Assert.Equal(new[] { "Infobrief I gedruckt" }, Column(Grid(wizard), "PrintStatus"));
                        Button(wizard, "&Anlegen").PerformClick();
                    },
                    () =>
                    {
                        Assert.Equal(new[] { "K2003-1", "K2004-1" }, Column(Grid(wizard), "MandateNumber"));
                        Button(wizard.SelectedPage, "Drucken").PerformClick();
                    },
                    () => Button(wizard.SelectedPage, "Excel-Export").PerformClick(),
                    () => SaveFileAs(Path.Combine(Root, "Status.xlsx")),
                    () => Application.OpenForms.Cast<Form>().Last().Close(),
                    () => Next(wizard),
                    () =>
                    {
                        // The page after the status export lists only the B2B contact, K2004, for
                        // its letter.
                        Assert.Equal(new[] { "K2004" }, Column(Grid(wizard), "ContactNumber"));
                        All<CheckBox>(wizard.SelectedPage).Single().Checked = true;
                    },
                    () => Button(wizard.SelectedPage, "Schreiben drucken").PerformClick(),
                    FillPrintDialog,
                    () => Button(Application.OpenForms.OfType<PrintDialog2>().Single(), "Drucken").PerformClick(),
                    () =>
                    {
                        Assert.Equal(new[] { "Gedruckt" }, Column(Grid(wizard), "PrintStatus"));
                        Button(wizard, "&Beenden").PerformClick();
                    });

                // After Beenden, the identifier entered in the wizard is stored. K2004-1 is saved
                // as B2B with state NotApplicable and K2003-1 as COR1.
                Assert.Equal("DE98ZZZ09999999999", directDebit.GetCreditorIdentifier(Context, App));
                var saved = businessLogic.DataAccess.LoadMandateData("K2004-1");
                Assert.Equal(MandateSepaType.B2B, saved.Type);
                Assert.Equal(MandateState.NotApplicable, saved.State);
                Assert.Equal(MandateSepaType.Cor1, businessLogic.DataAccess.LoadMandateData("K2003-1").Type);
                // Three documents are opened: the info letter with K2003-1, the B2B letter with
                // the contact's name, and an HTML page with a table cell for K2004-1.
                var opened = Opened(3);
                Assert.Equal(3, opened.Length);
                Assert.Contains("K2003-1", DocumentText(opened.Single(path => path.Contains("SEPA-Infobrief1_"))));
                Assert.Contains("Autohaus Lange GmbH", DocumentText(opened.Single(path => path.Contains("SEPA-Abbuchungsverfahren_"))));
                Assert.Contains("<td>K2004-1</td>", File.ReadAllText(opened.Single(path => path.EndsWith(".html"))));
                Assert.True(new FileInfo(Path.Combine(Root, "Status.xlsx")).Length > 0);
            });
        }

        [Fact]
        public void ShowPrintWizardPrintsSerialLettersAndMarksTheSelectedMandatesPrinted()
        {
            Host((directDebit, hwnd, businessLogic) =>
            {
                PrintWizardForm wizard = null;
                Drive(() => directDebit.ShowPrintWizard(hwnd, Context, App),
                    () =>
                    {
                        wizard = Application.OpenForms.OfType<PrintWizardForm>().Single();
                        Next(wizard);
                    },
                    () =>
                    {
                        // The print wizard lists the three stored mandates. Only the third is
                        // selected, so only it gets the info letter II status.
                        Assert.Equal(new[] { "K2000-1", "K2000-2", "K2001-1" }, Column(Grid(wizard), "MandateNumber"));
                        Grid(wizard).Rows[2].Cells["Selected"].Value = true;
                    },
                    () => Button(wizard.SelectedPage, "Infobrief II drucken").PerformClick(),
                    FillPrintDialog,
                    () => Button(Application.OpenForms.OfType<PrintDialog1>().Single(), "Drucken").PerformClick(),
                    () =>
                    {
                        // Rows that were not printed keep a null status, which Column returns as
                        // null.
                        Assert.Equal(new[] { null, null, "Infobrief II gedruckt" }, Column(Grid(wizard), "PrintStatus"));
                        Next(wizard);
                    },
                    () => All<CheckBox>(wizard.SelectedPage).Single().Checked = true,
                    () => Button(wizard.SelectedPage, "Mandatsformular drucken").PerformClick(),
                    () =>
                    {
                        // After the checkbox is set, printing the mandate form marks every row
                        // Gedruckt.
                        Assert.Equal(new[] { "Gedruckt", "Gedruckt", "Gedruckt" }, Column(Grid(wizard), "PrintStatus"));
                        wizard.Close();
                    });

                var opened = Opened(2);
                Assert.Equal(2, opened.Length);
                // Two documents are opened: the info letter II and the basic mandate letter.
                Assert.Contains("Peter", DocumentText(opened.Single(path => path.Contains("SEPA-Infobrief2_"))));
                Assert.Contains("K2000-2", DocumentText(opened.Single(path => path.Contains("SEPA-EinzugsermaechtigungBasis_"))));
            });
        }

        [Fact]
        public void PrintToOpenXmlWritesTheB2BAndTheBasicMandateLetter()
        {
            Host((directDebit, hwnd, businessLogic) =>
            {
                // K2002-1 goes into the B2B letter and K2000-1 into the basic one, so one
                // PrintToOpenXml call writes two documents.
                var mandates = new Lannetra.Common.Sepa.DataExchangeContainer.MandateList();
                foreach (var number in new[] { "K2000-1", "K2002-1", "K2000-2" })
                {
                    mandates.Add(businessLogic.DataAccess.LoadMandateData(number));
                }

                var folder = Directory.CreateDirectory(Path.Combine(Root, "Letters" + Guid.NewGuid().ToString("N"))).FullName;
                // The folder is passed with a trailing separator, and every written document lands
                // directly in it.
                directDebit.PrintToOpenXml(mandates, businessLogic.DataAccess.LoadContactData(), folder + Path.DirectorySeparatorChar, Context, App);

                var opened = Opened(2);
                Assert.Equal(2, opened.Length);
                Assert.All(opened, path => Assert.Equal(folder, Path.GetDirectoryName(path)));
                Assert.Contains("K2002-1", DocumentText(opened.Single(path => path.Contains("SEPA-EinzugsermaechtigungB2B_"))));
                Assert.Contains("K2000-1", DocumentText(opened.Single(path => path.Contains("SEPA-EinzugsermaechtigungBasis_"))));

                // With no program to open them, both letters are still written and the folder is named.
                var unopened = Directory.CreateDirectory(Path.Combine(Root, "Letters" + Guid.NewGuid().ToString("N"))).FullName;
                // PATH is narrowed to an empty folder, so no xdg-open is found. The component then
                // shows a MessageBoxFileInfo, which the step closes, and finally restores PATH for
                // the later steps and tests.
                var path = Environment.GetEnvironmentVariable("PATH");
                Environment.SetEnvironmentVariable("PATH", unopened);
                try
                {
                    Drive(() => directDebit.PrintToOpenXml(mandates, businessLogic.DataAccess.LoadContactData(), unopened + Path.DirectorySeparatorChar, Context, App),
                        () => Application.OpenForms.OfType<MessageBoxFileInfo>().Single().Close());
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                }

                // Both letters are still written as .docx files even though nothing could open
                // them.
                Assert.Equal(2, Directory.GetFiles(unopened, "*.docx").Length);
            });
        }

        [Fact]
        public void TheMandateRulesCreditorIdentifierAndConversionStateThroughDirectDebit()
        {
            Host((directDebit, hwnd, businessLogic) =>
            {
                IMandateItem used = businessLogic.DataAccess.LoadMandateData("K2000-1");
                IMandateItem open = businessLogic.DataAccess.LoadMandateData("K2001-1");
                // K2000-1 has been used and cannot be deleted and is valid for payment. K2001-1 is
                // still open, so the reverse holds for it.
                Assert.False(directDebit.CanMandateDelete(ref used));
                Assert.True(directDebit.CanMandateDelete(ref open));
                Assert.True(directDebit.IsMandateValidForPayment(used));
                Assert.False(directDebit.IsMandateValidForPayment(open));
                // The used mandate gives a recurring sequence, and K2000-2 gives a one-off one.
                Assert.Equal(SequenceType.sqRCUR, directDebit.GetMandatesSequenceType(used));
                Assert.Equal(SequenceType.sqOOFF, directDebit.GetMandatesSequenceType(businessLogic.DataAccess.LoadMandateData("K2000-2")));
                Assert.Equal(new DateTime(2024, 1, 15), directDebit.GetMandatesSignedDate(used));
                Assert.Equal(new DateTime(2024, 4, 1), directDebit.GetMandatesSignedDate(open));
                // Marking the open mandate used switches it to recurring and sets ValidUntil to 36
                // months from today, through the ref argument.
                directDebit.SetMandateUsed(ref open);
                Assert.Equal(SequenceType.sqRCUR, directDebit.GetMandatesSequenceType(open));
                Assert.Equal(DateTime.Today.AddMonths(36), open.ValidUntil);
                Assert.Equal("K2000-1", directDebit.GetPreferredMandateNumber(businessLogic.DataAccess.LoadContactMandateData(1)));
                // Contact 2 has no preferred mandate, which comes back as an empty string, not
                // null.
                Assert.Equal(string.Empty, directDebit.GetPreferredMandateNumber(businessLogic.DataAccess.LoadContactMandateData(2)));

                // No creditor identifier is stored at first. One saved through DataAccess is
                // returned by DirectDebit straight away.
                Assert.Equal(string.Empty, directDebit.GetCreditorIdentifier(Context, App));
                businessLogic.DataAccess.SaveCreditorIdentifier("DE98ZZZ09999999999");
                Assert.Equal("DE98ZZZ09999999999", directDebit.GetCreditorIdentifier(Context, App));

                // With the last argument false, ConversionIsRequired comes back without a window.
                // With true, MessageBoxIbanBic is shown, and cancelling it returns
                // RequiredConversionCanceled.
                Assert.Equal(IbanBicConversionState.AlreadyConverted, directDebit.IsAlreadyConvertedToIbanBic(Converted, Context, App, hwnd, true));
                Assert.Equal(IbanBicConversionState.ConversionIsRequired, directDebit.IsAlreadyConvertedToIbanBic(NotConverted, Context, App, hwnd, false));
                var state = IbanBicConversionState.FailedToDetermineState;
                Drive(() => state = directDebit.IsAlreadyConvertedToIbanBic(NotConverted, Context, App, hwnd, true),
                    () => Button(Application.OpenForms.OfType<MessageBoxIbanBic>().Single(), "Abbrechen").PerformClick());
                Assert.Equal(IbanBicConversionState.RequiredConversionCanceled, state);
                // A window handle of 0 is refused with ArgumentNullException.
                Assert.Throws<ArgumentNullException>(() => directDebit.IsAlreadyConvertedToIbanBic(Converted, Context, App, 0, false));
            });
        }

        [Fact]
        public void AFailureIsShownAndComesBackAsEFail()
        {
            Host((directDebit, hwnd, businessLogic) =>
            {
                Exception error = null;
                // Record.Exception catches the failure inside the call, so Drive sees the call
                // return normally. The step closes the error window shown first.
                Drive(() => error = Record.Exception(() => directDebit.ShowWizard(hwnd, Context, "FK")),
                    () => Application.OpenForms.Cast<Form>().Last().Close());
                // The failure reaches the caller as a COMException whose error code is 0x80004005,
                // the general COM failure code E_FAIL.
                Assert.Equal(unchecked((int)0x80004005), Assert.IsAssignableFrom<COMException>(error).ErrorCode);
            });
        }

        /// <summary>
        /// Runs the test on a UI thread with a shown window of the host, as the host calls DirectDebit.
        /// </summary>
        private static void Host(Action<IDirectDebit, int, IBusinessLogic> test)
        {
            // Windows Forms needs a single-threaded apartment, so the test body runs on its own
            // STA thread. An exception there is stored and rethrown on the test thread.
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (var hostWindow = new Form { Text = "Host" })
                    using (var businessLogic = new BusinessLogic(Context, App))
                    {
                        hostWindow.Show();
                        // The shown host window's handle is the parent handle DirectDebit
                        // receives, as an int.
                        test(new DirectDebit(), hostWindow.Handle.ToInt32(), businessLogic);
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // A dialog that never closes fails the test after three minutes instead of blocking
            // the whole run.
            Assert.True(thread.Join(TimeSpan.FromMinutes(3)), "UI test timed out");
            if (error != null)
            {
                // ExceptionDispatchInfo rethrows the stored exception with its original stack
                // trace, so xUnit reports the real failing assertion.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// Makes the call, running one step per timer tick while it shows its windows; after the last step (or a
        /// failed one) the windows still open are closed.
        /// </summary>
        private static void Drive(Action call, params Action[] steps)
        {
            // failure keeps only the first exception, next indexes the step to run, and idle
            // counts ticks after the last step.
            Exception failure = null;
            int next = 0, idle = 0;
            // A Windows Forms timer ticks through the message loop that the call's modal windows
            // run, so steps execute while call() is still blocked.
            using (var timer = new System.Windows.Forms.Timer { Interval = 250 })
            {
                timer.Tick += (sender, e) =>
                {
                    if (next < steps.Length)
                    {
                        // The step runs apart from the tick, as Mono fires no tick while one runs and a step may
                        // open a modal window.
                        var step = steps[next++];
                        // BeginInvoke on the first open form queues the step to run after the tick
                        // handler has returned.
                        Application.OpenForms[0].BeginInvoke((Action)(() =>
                        {
                            try
                            {
                                step();
                            }
                            catch (Exception ex)
                            {
                                // Jumping next to the end skips the remaining steps, so the idle
                                // branch soon starts closing the windows left open.
                                failure = failure ?? ex;
                                next = steps.Length;
                            }
                        }));
                    }
                    else if (++idle > 8)
                    {
                        // After more than eight idle ticks, about two seconds at 250 ms, the last
                        // modal form is closed on each tick until the call returns.
                        Application.OpenForms.Cast<Form>().Where(form => form.Modal).LastOrDefault()?.Close();
                    }
                };
                timer.Start();
                // call() returns only when its windows are closed; disposing the timer afterwards
                // stops any further ticks.
                call();
            }

            // A failed step is rethrown only after the call has returned, with its original stack
            // trace.
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        private static void FillPrintDialog()
        {
            // Drucken stays disabled until amount, interval and conversion date are filled. The
            // amount uses a decimal comma, and the date is two weeks ahead.
            var dialog = Application.OpenForms.OfType<PrintDialog1>().Single();
            Assert.False(Button(dialog, "Drucken").Enabled);
            dialog.Controls["textAmount"].Text = "49,90";
            dialog.Controls["textInterval"].Text = "monatlich";
            dialog.Controls["textConversionDate"].Text = DateTime.Today.AddDays(14).ToShortDateString();
        }

        /// <summary>
        /// Types the path into the open save dialog and saves; the export then shows its message.
        /// </summary>
        private static void SaveFileAs(string path)
        {
            // The save dialog is the last opened form. Its editable combo box takes the file name,
            // and the save button is found by its English or German caption with the & accelerator
            // removed.
            var dialog = Application.OpenForms.Cast<Form>().Last();
            All<ComboBox>(dialog).First(combo => combo.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            All<Button>(dialog).First(button => button.Text.Replace("&", string.Empty) == "Save" || button.Text.Replace("&", string.Empty) == "Speichern").PerformClick();
        }

        private static void Next(WizardForm wizard)
        {
            // The caption includes the & accelerator and must match exactly.
            Button(wizard, "&Weiter >").PerformClick();
        }

        private static IContactItem Contact(IBusinessLogic businessLogic, int id)
        {
            var contacts = businessLogic.DataAccess.LoadContactData();
            // The contact list offers only Count and Item, so its indexes are enumerated. Single
            // throws if the id is missing or appears twice.
            return Enumerable.Range(0, contacts.Count).Select(contacts.Item).Single(contact => contact.Id == id);
        }

        private static string Error(Form form, string controlName)
        {
            // Reads the form's private errorProvider field by reflection. GetError returns an
            // empty string for a control without an error, which is what Assert.Empty checks.
            var errorProvider = (ErrorProvider)form.GetType().GetField("errorProvider", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
            return errorProvider.GetError(form.Controls[controlName]);
        }

        private static GridControl Grid(WizardForm wizard)
        {
            // Single throws unless the current page holds exactly one grid.
            return All<GridControl>(wizard.SelectedPage).Single();
        }

        private static string[] Column(GridControl grid, string column)
        {
            // Casting a null cell value to string gives null, which the print status checks expect
            // for rows not yet printed.
            return grid.Rows.Cast<DataGridViewRow>().Select(row => (string)row.Cells[column].Value).ToArray();
        }

        private static Button Button(Control root, string text)
        {
            // Hidden buttons are skipped, and the first visible one with the exact caption in
            // All's search order is returned.
            return All<Button>(root).First(button => button.Text == text && button.Visible);
        }

        private static IEnumerable<T> All<T>(Control root) where T : Control
        {
            // A recursive depth-first search: each child's descendants come before the child
            // itself, so nested controls are listed first.
            return root.Controls.Cast<Control>().SelectMany(child => All<T>(child).Concat(child is T ? new[] { (T)child } : new T[0]));
        }

        /// <summary>
        /// The paths the opener stand-in was started with; it runs apart, so its log is read once it holds them all.
        /// </summary>
        private static string[] Opened(int count)
        {
            // Polls every 100 ms for at most 50 rounds, about five seconds, until the log holds
            // count lines. It then returns whatever the log holds, and ReadAllLines throws if the
            // log was never created.
            for (int wait = 0; wait < 50 && (!File.Exists(OpenedLog) || File.ReadAllLines(OpenedLog).Length < count); wait++)
            {
                Thread.Sleep(100);
            }

            return File.ReadAllLines(OpenedLog);
        }

        private static string DocumentText(string path)
        {
            // Opens the Word document read-only and returns the concatenated text of its body, so
            // assertions can search it for a mandate number or a name.
            using (var document = WordprocessingDocument.Open(path, false))
            {
                return document.MainDocumentPart.Document.InnerText;
            }
        }
    }
}
