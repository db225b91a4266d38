using System.Runtime.InteropServices;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;

namespace Lannetra.Common.Sepa.DataProvider.Interfaces
{
    /// <summary>
    /// A host program's plug-in that hands its bank items to the IBAN/BIC generation wizard and
    /// stores the items marked for saving.
    /// </summary>
    [Guid("ADE3D9FC-AC92-4AB7-B392-D6D5F3D39BF1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface ILannetraCommonSepaDataProvider
    {
        string ApplicationName { get; }
        string ActiveCompanyName { set; }
        string ActiveApplicationShortName { set; }
        IBankList LoadData();
        void SaveData(IBankList bankList);
    }

    /// <summary>
    /// A host program's plug-in that gives the direct-debit model its contacts, mandates, creditor
    /// identifier and company data.
    /// </summary>
    [Guid("9F593915-CF98-4FCF-8983-6FC5098FB8D8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface ILannetraCommonSepaDataProviderDirectDebit
    {
        string ActiveCompanyName { set; }
        string ActiveApplicationShortName { set; }
        IContactList LoadContactData();
        IMandateList LoadAllMandateData();
        IMandateItem LoadMandateData(string mandateNumber);
        IMandateList LoadContactMandateData(int contactId);
        void SaveMandateData(IMandateList mandateList, bool defaultPaymentTerm);
        bool MandateNumberExist(string mandateNumber);
        string LoadCreditorIdentifier();
        void SaveCreditorIdentifier(string creditorIdentifier);
        ICompanyInfoData LoadCompanyInfo();
    }
}
