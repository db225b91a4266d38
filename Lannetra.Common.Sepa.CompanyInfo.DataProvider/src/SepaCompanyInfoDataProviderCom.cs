using System;
using System.Runtime.InteropServices;
using Lannetra.Common.Sepa.CompanyInfo.Interfaces;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;

namespace Lannetra.Common.Sepa.CompanyInfo.DataProvider
{
    /// <summary>
    /// COM entry point for hosts that cannot pass constructor arguments; DatabasePath takes the
    /// place of the path argument.
    /// </summary>
    [Guid("EB55286A-6897-4657-850A-83E809B2F3B3")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SepaCompanyInfoDataProviderCom : ISepaCompanyInfoDataProviderCom
    {
        /// <summary>
        /// Gets or sets path of DB (must be set before calling any method)
        /// </summary>
        public string DatabasePath { get; set; }

        public string FileName
        {
            get
            {
                return SepaCompanyInfoDataProvider.DataFileName;
            }
        }

        /// <summary>
        /// Gets the SEPA company info by company id.
        /// </summary>
        /// <param name="id">The company identifier.</param>
        /// <param name="createNewIfNotExists">if set to <c>true</c> create new if not exists.</param>
        /// <returns>SEPA company info for specified company</returns>
        public ISepaCompanyInfo GetById(string id, bool createNewIfNotExists)
        {
            // Both methods check this because a blank path would otherwise point the provider at
            // the wrong folder.
            if (string.IsNullOrWhiteSpace(this.DatabasePath))
            {
                throw new InvalidOperationException("DatabasePath was not set!");
            }

            // The file is reloaded on every call, so each call sees what earlier saves wrote; with
            // createNewIfNotExists the new entry is never stored, as this provider is discarded.
            var provider = new SepaCompanyInfoDataProvider(this.DatabasePath);
            return provider.GetById(id, createNewIfNotExists);
        }

        /// <summary>
        /// Save the specified sepa company information.
        /// </summary>
        /// <param name="companyInfoToSave">The sepa company information.</param>
        public void Save(ISepaCompanyInfo companyInfoToSave)
        {
            if (string.IsNullOrWhiteSpace(this.DatabasePath))
            {
                throw new InvalidOperationException("DatabasePath was not set!");
            }

            // A fresh load just before saving means changes by other writers since the last call
            // are kept, except for this company's record.
            var provider = new SepaCompanyInfoDataProvider(this.DatabasePath);
            provider.Save(companyInfoToSave);
        }
    }
}
