using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;

namespace Lannetra.Common.Sepa.CompanyInfo.Interfaces
{
    /// <summary>
    /// Store of the per-company IBAN/BIC check statistics.
    /// </summary>
    public interface ISepaCompanyInfoDataProvider
    {
        string FileName { get; }
        void FillList(ReadOnlyCollection<ISepaCompanyInfo> companyInfoListToFill);
        void Save(ISepaCompanyInfo companyInfoToSave);
        ISepaCompanyInfo GetById(string id, bool createNewIfNotExists);
    }

    /// <summary>
    /// The store as the host programs reach it over COM; DatabasePath names the folder of the file.
    /// </summary>
    [Guid("93F68C9D-A405-453D-8719-F7626D37203E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface ISepaCompanyInfoDataProviderCom
    {
        string DatabasePath { get; set; }
        string FileName { get; }
        ISepaCompanyInfo GetById(string id, bool createNewIfNotExists);
        void Save(ISepaCompanyInfo companyInfoToSave);
    }
}
