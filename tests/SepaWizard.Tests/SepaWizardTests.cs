/*
 * Tests for the IBAN/BIC generation wizard, run against sample data copied into a unique temp
 * folder. The static constructor copies the session file, points TALLATIX_SESSION at the copy and
 * starts the kernel and the "Standard" context once per process. The instance constructor copies
 * the two data files again before every test, so data saved by one test never reaches another.
 * Most tests follow the manager's order: LoadAllData, then GenerateIbanBicForAllBankItems, then
 * review, export or SaveAllData. The last test drives the whole form page by page on its UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;
using Lannetra.Common.Sepa.CompanyInfo.DataProvider;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.GenerationWizard;
using Tallatix.BusinessComponents.Core.Objects;
using Xunit;

namespace SepaWizard.Tests
{
    /// <summary>
    /// The IBAN/BIC generation wizard on the host sample (company Musterfirma GmbH, provider for LFO, 11 bank items).
    /// </summary>
    public class SepaWizardTests
    {
        /// <summary>
        /// Company name that is passed to LoadAllData. It is also expected as an account holder, in
        /// the Excel title and in the saved XML.
        /// </summary>
        private const string Company = "Musterfirma GmbH";
        /// <summary>
        /// The GUID suffix keeps leftovers from earlier runs out of the way. The field is static,
        /// so all tests in the class share one root.
        /// </summary>
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "SepaWizard" + Guid.NewGuid().ToString("N"));
        private static readonly string Source = Path.Combine(Path.GetDirectoryName(typeof(SepaWizardTests).Assembly.Location), "Data");
        private static readonly string DataFolder = Path.Combine(Root, "Musterfirma");

        static SepaWizardTests()
        {
            // The copies and the environment variable are set up before the kernel and context are
            // initialized. The Initialized check stops a second initialization if the session is
            // already running in this process.
            Directory.CreateDirectory(DataFolder);
            File.Copy(Path.Combine(Source, "Session.xml"), Path.Combine(Root, "Session.xml"));
            Environment.SetEnvironmentVariable("TALLATIX_SESSION", Path.Combine(Root, "Session.xml"));
            // As the form's InitBC does on Shown: the kernel from the Fragments folder beside the wizard.
            if (!SessionInstance.Instance.Initialized)
            {
                SessionInstance.Instance.InitKernel(Path.Combine(Path.GetDirectoryName(typeof(SepaBankDataManager).Assembly.Location), "Fragments"));
                SessionInstance.Instance.InitContext("Standard");
            }
        }

        public SepaWizardTests()
        {
            foreach (var file in new[] { "SepaData.xml", "SepaCompanyInfo.xml" })
            {
                // Overwrite is true because SaveAllData and the wizard's Save button write into
                // these files.
                File.Copy(Path.Combine(Source, "Musterfirma", file), Path.Combine(DataFolder, file), true);
            }
        }

        [Fact]
        public void GenerateLoadsWithProgressAndSortsEveryBankItemWhereTheRulesSay()
        {
            using (var manager = new SepaBankDataManager("LFO"))
            {
                var loading = new List<string>();
                var progress = new List<int>();
                // A finished event is recorded as its name plus " fertig". The expected pair shows
                // one start event for the provider and a finish event whose name is empty.
                manager.LoadingDataProviderChanged += (s, e) => loading.Add(e.Name + (e.Finished ? " fertig" : string.Empty));
                // A finished report is stored as a negative number so one list holds both kinds.
                // The expected {9, -11} means one report at item 9 and a final report at all 11
                // items.
                manager.IbanBicGenerationProgressChanged += (s, e) => progress.Add(e.Finished ? -e.CurrentNumber : e.CurrentNumber);
                manager.LoadAllData(Company);
                manager.GenerateIbanBicForAllBankItems();

                Assert.Equal(new[] { "Tallatix Faktura", " fertig" }, loading);
                Assert.Equal(new[] { 9, -11 }, progress);
                // The two corrected holders also appear in the existing-data list. So the 11 items
                // are 4 existing, 4 clear and 3 unclear.
                Assert.Equal(11, manager.BankItemTotalCount);
                // Ordered by owner (company, employee, customer, supplier), then account holder.
                Assert.Equal(new[] { "Holzbau Krüger KG", "Van der Berg BV", "Metallbau Nord", "Papier Schulz OHG" }, Holders(manager.BankListIbanBicExistingData));
                Assert.Equal(new[] { Company, "Eva Wolf", "Anna Meier", "Bäckerei Sonnenschein" }, Holders(manager.BankListIbanBicClearResults));
                Assert.Equal(new[] { "Metallbau Nord", "Papier Schulz OHG" }, Holders(manager.BankListIbanBicCorrectedResult));
                Assert.Equal(new[] { "Jens Krüger", "Peter Schmidt", "Druckerei Lange" }, Holders(manager.BankListIbanBicUnclearResults));

                // Clear: both generated, the BIC added to a matching IBAN, the IBAN added to a matching BIC.
                var clear = manager.BankListIbanBicClearResults;
                Assert.Equal("DE89370400440532013000 COBADEFFXXX", clear[0].Iban + " " + clear[0].Bic);
                Assert.Equal("SSKMDEMMXXX", clear[2].Bic);
                Assert.Equal("DE47100700000000123456", clear[3].Iban);
                // Corrected keeps the stored values; the converter's are kept beside them (none where it failed).
                var corrected = manager.BankListIbanBicCorrectedResult;
                // For the first corrected item the converter produced no IBAN. For the second, the
                // stored IBAN and the converter's IBAN are kept side by side.
                Assert.Null(manager.GetCorrectedIbanBic(corrected[0]).Iban);
                Assert.Equal("DE12200411330000004711", corrected[1].Iban);
                Assert.Equal("DE69200411330000004711", manager.GetCorrectedIbanBic(corrected[1]).Iban);
                Assert.True(manager.BankListIbanBicUnclearResults.All(item => string.IsNullOrEmpty(item.Iban)));
            }
        }

        [Fact]
        public void ReviewTicksOwnersAndRowsAndExportsTheListToExcel()
        {
            using (var manager = Generated())
            {
                // The four clear items are grouped into three owner groups: one company item, one
                // employee item and two customer items.
                var owners = new GridViewOwnerCollection(manager.BankListIbanBicClearResults, OwnerListContentType.Clear);
                Assert.Equal(new[] { "Firma", "Mitarbeiter", "Kunde" }, owners.Select(owner => owner.Owner));
                owners.CheckAllItems(true);
                // Unticking the employee group unticks its item and clears MarkedForSaving on the
                // manager's item, so 4 - 1 = 3 items stay ticked.
                owners[1].Checked = false;
                Assert.Equal(3, owners.CalculateCheckedBankItemsCount());
                Assert.False(manager.BankListIbanBicClearResults[1].MarkedForSaving);
                // Unticking one customer row is enough to mark the whole customer group as not
                // ticked.
                owners[2].BankDataList[0].Checked = false;
                Assert.False(owners[2].Checked);
                // GetDetailList returns the group's own list, not a copy.
                Assert.Same(owners[2].BankDataList, owners.GetDetailList(2, 0));

                var file = Path.Combine(Root, "liste.xlsx");
                new SepaExcelExport(true).ExportToFile(file, Company, new List<GridViewOwnerCollection> { owners });
                using (var document = SpreadsheetDocument.Open(file, false))
                {
                    // Text elements taken from the worksheet itself include only inline strings.
                    // The assertions therefore expect the export to write its cells inline, in row
                    // order.
                    var texts = document.WorkbookPart.WorksheetParts.First().Worksheet.Descendants<DocumentFormat.OpenXml.Spreadsheet.Text>().Select(t => t.Text).ToList();
                    Assert.Equal("IBAN + BIC: Musterfirma GmbH", texts[0]);
                    Assert.Contains("Klare Ergebnisse", texts);
                    // Nine consecutive cells of the first customer row: holder, bank, bank code,
                    // account, IBAN, BIC, two "nicht generiert" cells and the customer label.
                    Assert.Equal(new[] { "Anna Meier", "Stadtsparkasse München", "70150000", "1000123456", "DE52701500001000123456", "SSKMDEMMXXX", "nicht generiert", "nicht generiert", "Kunde K1000" },
                        texts.SkipWhile(t => t != "Anna Meier").Take(9));
                }
            }
        }

        [Fact]
        public void TransferSavesTheTickedItemsThroughTheProviderWithTheCorrectedValues()
        {
            using (var manager = Generated())
            {
                // Ticks the first clear item and the second corrected item; every other item stays
                // unticked.
                manager.BankListIbanBicClearResults[0].MarkedForSaving = true;
                manager.BankListIbanBicCorrectedResult[1].MarkedForSaving = true;
                var events = new List<bool>();
                manager.SavingDataProviderChanged += (s, e) => events.Add(e.Finished);
                manager.SaveAllData();

                Assert.True(manager.WereDataTransferred);
                // One start event and one finish event.
                Assert.Equal(new[] { false, true }, events);
                Assert.Equal(new[] { Company }, Holders(manager.BankListGeneratedAndSavedData));
                Assert.Equal(new[] { "Papier Schulz OHG" }, Holders(manager.BankListCorrectedAndSavedData));
                // ToDictionary throws if an account holder appears twice. Casting a missing Iban
                // element gives null.
                var stored = XDocument.Load(Path.Combine(DataFolder, "SepaData.xml")).Descendants("BankItem")
                    .ToDictionary(item => (string)item.Element("Accountholder"), item => (string)item.Element("Iban"));
                Assert.Equal("DE89370400440532013000", stored[Company]);
                // The corrected item is saved with the converter's IBAN, not the one stored
                // before.
                Assert.Equal("DE69200411330000004711", stored["Papier Schulz OHG"]);
                // The unticked clear item keeps its missing IBAN.
                Assert.Null(stored["Eva Wolf"]);
            }
        }

        [Fact]
        public void WizardRefusesNextUntilConditionsReadThenRunsToTheEndAndStoresTheStatistics()
        {
            // Results are collected inside the UI callback and asserted after ShowDialog returns.
            // A failure is caught and the form disposed, which ends the modal loop instead of
            // leaving it hanging.
            string transferText = null;
            string[] summaryCorrected = null;
            Exception failure = null;
            using (var form = new SepaGenerationWizardForm("Standard", "LFO"))
            {
                // BeginInvoke queues the steps to run once the form is shown and its message loop
                // is running.
                form.Shown += (s, e) => form.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        // ConditionsRead is static, so it is reset here to make sure the refusal
                        // happens.
                        SepaGenerationWizardForm.ConditionsRead = false;
                        Assert.True(form.Select(1));
                        Assert.Equal(new[] { Company, "Beispiel AG" }, form.SepaCompanyInfoList.Select(info => info.Name));
                        // The second company shows 4 SEPA records out of 6 in total.
                        Assert.Equal(4, form.SepaCompanyInfoList[1].SepaRecords);
                        Assert.Equal(6, form.SepaCompanyInfoList[1].TotalRecords);

                        // The refusal shows a message box; a timer closes it.
                        var timer = new Timer { Interval = 500 };
                        // While Select(2) blocks in the refusal message box, the timer closes
                        // every open form except the wizard. The wizard is then expected to stay
                        // on the overview page.
                        timer.Tick += (ts, te) => Application.OpenForms.Cast<Form>().Where(open => open != form).ToList().ForEach(open => open.Close());
                        timer.Start();
                        form.Select(2);
                        timer.Stop();
                        Assert.IsType<SepaGenerationWizardPageOverview>(form.SelectedPage);

                        SepaGenerationWizardForm.ConditionsRead = true;
                        form.Select(2);
                        Assert.IsType<SepaGenerationWizardPageExistingData>(form.SelectedPage);
                        for (int index = 4; index <= 6; index++)
                        {
                            Assert.True(form.Select(index));
                        }

                        // Nothing was ticked: the transfer page says so.
                        transferText = form.SelectedPage.Controls.Find("_lb_DataTransfer", true)[0].Text;
                        Assert.True(form.Select(7));
                        Assert.True(form.Select(8));
                        // The lists the summary prints and exports: "Korrigierte und nicht übernommene" with the converter's values.
                        var lists = (IList<GridViewOwnerCollection>)form.SelectedPage.GetType().GetMethod("CreateOwnerLists", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form.SelectedPage, null);
                        summaryCorrected = lists[3].SelectMany(owner => owner.BankDataList).Select(item => item.Accountholder + " " + item.CorrectedIban).ToArray();
                        ((Button)form.Controls.Find("_buttonSave", true)[0]).PerformClick();
                    }
                    catch (Exception ex)
                    {
                        failure = ex;
                        form.Dispose();
                    }
                }));
                form.ShowDialog();
            }

            Assert.Null(failure);
            Assert.Contains("Es wurden keine generierten Datensätze zur Übernahme ausgewählt.", transferText);
            Assert.Contains("Papier Schulz OHG DE69200411330000004711", summaryCorrected);
            var stored = new SepaCompanyInfoDataProvider(DataFolder).GetById("7d3c1a52-0000-4000-8000-000000000001", false);
            Assert.Equal(DateTime.Today, stored.LastChecked.Date);
            Assert.Equal(4, stored.SepaRecords);
            Assert.Equal(11, stored.TotalRecords);
        }

        /// <summary>
        /// Returns a manager that has already loaded and generated; the caller must dispose it.
        /// </summary>
        private static SepaBankDataManager Generated()
        {
            var manager = new SepaBankDataManager("LFO");
            manager.LoadAllData(Company);
            manager.GenerateIbanBicForAllBankItems();
            return manager;
        }

        private static IEnumerable<string> Holders(IEnumerable<IBankItem> items)
        {
            return items.Select(item => item.Accountholder);
        }
    }
}
