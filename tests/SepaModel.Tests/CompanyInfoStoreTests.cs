/*
 * Tests the company info store, which keeps per-company SEPA statistics in SepaCompanyInfo.xml
 * under a folder. One test writes through the COM-facing provider and reads through the
 * list-filling provider. The other checks that a file holding the same Id twice makes the provider
 * constructor throw.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using Lannetra.Common.Sepa.CompanyInfo.DataProvider;
using Lannetra.Common.Sepa.DataExchangeContainer;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Xunit;

namespace SepaModel.Tests
{
    public class CompanyInfoStoreTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own fresh folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "SepaCompanyInfo" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void StoresAndReadsStatisticsPerCompany()
        {
            var com = new SepaCompanyInfoDataProviderCom { DatabasePath = _folder };
            // With false, an unknown id returns null; with true, a new entry comes back but is not
            // stored, as the third call shows.
            Assert.Null(com.GetById("A", false));
            Assert.NotNull(com.GetById("A", true));
            Assert.Null(com.GetById("A", false));

            var info = com.GetById("A", true);
            info.LastChecked = new DateTime(2026, 3, 1);
            info.SepaRecords = 17;
            info.TotalRecords = 20;
            com.Save(info);
            info.SepaRecords = 20;
            com.Save(info);

            var list = new ReadOnlyCollection<ISepaCompanyInfo>(new ISepaCompanyInfo[] { new SepaCompanyInfo("A"), new SepaCompanyInfo("B") });
            // FillList fills the matching entries in place; B has no stored entry and keeps zero
            // records.
            new SepaCompanyInfoDataProvider(_folder).FillList(list);
            Assert.Equal(new DateTime(2026, 3, 1), list[0].LastChecked);
            Assert.Equal(20, list[0].SepaRecords);
            Assert.Equal(20, list[0].TotalRecords);
            Assert.Equal(0, list[1].TotalRecords);
            // Saving the same id twice updates one entry instead of appending a second.
            Assert.Single(File.ReadAllLines(Path.Combine(_folder, "SepaCompanyInfo.xml")), line => line.Contains("<Id>A</Id>"));
        }

        [Fact]
        public void RefusesAFileWithADuplicateId()
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "SepaCompanyInfo.xml"),
                "<ArrayOfSepaCompanyInfo><SepaCompanyInfo><Id>A</Id></SepaCompanyInfo><SepaCompanyInfo><Id>A</Id></SepaCompanyInfo></ArrayOfSepaCompanyInfo>");
            Assert.Throws<ArgumentException>(() => new SepaCompanyInfoDataProvider(_folder));
        }
    }
}
