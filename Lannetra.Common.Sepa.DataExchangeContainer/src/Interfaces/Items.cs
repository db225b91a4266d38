/*
 * COM interfaces, reached over IUnknown, that the host programs and the SEPA parts exchange data
 * through. The list interfaces give only Count and Item(index); only IBankList lets the caller
 * also Add and Clear. MandateBusinessRules reads the mandate dates, treating any year up to 1900
 * as empty.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Common.Sepa.DataExchangeContainer.Interfaces
{
    /// <summary>
    /// One direct-debit mandate. Empty dates are DateTime.MinValue.
    /// </summary>
    [Guid("D5A8DBC3-9550-4692-80AE-C75081F22A4D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IMandateItem
    {
        int ContactId { get; set; }
        /// <summary>
        /// ValidateMandateNumber accepts 1 to 35 characters from the SEPA reference set.
        /// </summary>
        string Number { get; set; }
        MandateSepaType Type { get; set; }
        MandateState State { get; set; }
        /// <summary>A MandatePeriodicity value.</summary>
        int Recurrent { get; set; }
        DateTime Created { get; set; }
        /// <summary>
        /// SetMandateUsed sets this to today plus 36 months; a mandate is payable only while this
        /// date is today or later and State is VALID.
        /// </summary>
        DateTime ValidUntil { get; set; }
        /// <summary>
        /// While this is empty the mandate may be deleted, if CanDelete allows it, and its next
        /// collection is FRST.
        /// </summary>
        DateTime FirstUse { get; set; }
        DateTime Expiration { get; set; }
        /// <summary>
        /// When empty, GetMandatesSignedDate falls back to Created.
        /// </summary>
        DateTime Reception { get; set; }
        DateTime Revoked { get; set; }
        /// <summary>
        /// SetMandateUsed turns UNCHANGED into MODIFY and leaves ADD as it is.
        /// </summary>
        ItemEditState ItemEditState { get; set; }
        bool CanDelete { get; set; }
    }

    [Guid("F5981A9A-5AFD-4DE0-96E7-48B00E94DC22")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IMandateList
    {
        int Count { get; }
        IMandateItem Item(int index);
    }

    /// <summary>
    /// A contact (customer) of the host with its bank account.
    /// </summary>
    [Guid("E8BE26AA-4B61-40C0-A195-3E57DBDB9DDE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IContactItem
    {
        /// <summary>
        /// Becomes the mandate-number prefix when Number has no allowed character.
        /// </summary>
        int Id { get; set; }
        /// <summary>
        /// For SuggestMandateNumber, characters outside the reference set are dropped and the rest
        /// cut to 29, so "K1000" gives "K1000-1", or "K1000-2" if "K1000-1" is taken.
        /// </summary>
        string Number { get; set; }
        string CompanyName { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string Street { get; set; }
        string ZipCode { get; set; }
        string City { get; set; }
        string BankName { get; set; }
        string Iban { get; set; }
        string Bic { get; set; }
    }

    [Guid("600C8102-918D-43FA-837D-481FB09823D9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IContactList
    {
        int Count { get; }
        IContactItem Item(int index);
    }

    /// <summary>
    /// The own company's address as printed on the letters.
    /// </summary>
    [Guid("80E07BC5-9B90-4786-B132-D5DFCFC4E708")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface ICompanyInfoData
    {
        string Name { get; set; }
        string Name2 { get; set; }
        string Street { get; set; }
        string StreetNumber { get; set; }
        string PostalCode { get; set; }
        string City { get; set; }
    }

    /// <summary>
    /// One bank account of a company, employee, customer or supplier, checked by the generation wizard.
    /// </summary>
    [Guid("4DE904FD-A6CD-4F41-9D65-3E3B54D0593F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IBankItem
    {
        string Accountholder { get; set; }
        string BankName { get; set; }
        string AccountNumber { get; set; }
        int BankCode { get; set; }
        string Iban { get; set; }
        string Bic { get; set; }
        string Details { get; set; }
        BankItemOwner Owner { get; set; }
        /// <summary>
        /// IBankList.ExistItemsMarkedForSaving is true when any item has this set.
        /// </summary>
        bool MarkedForSaving { get; set; }
    }

    [Guid("01F739EC-D7CB-4E4C-ADE1-D5EFBD0DD98A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IBankList
    {
        int Count { get; }
        IBankItem Item(int index);
        void Add(IBankItem bankItem);
        void Clear();
        /// <summary>
        /// False for an empty list.
        /// </summary>
        bool ExistItemsMarkedForSaving();
    }

    /// <summary>
    /// IBAN/BIC check statistics of one company, kept by the company info store.
    /// </summary>
    [Guid("B8C7AB99-3B01-44FA-AE0B-08B544013911")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface ISepaCompanyInfo
    {
        /// <summary>The company's Guid.</summary>
        string Id { get; set; }
        string Name { get; set; }
        /// <summary>
        /// Not stored in the company info file.
        /// </summary>
        bool CurrentCompany { get; set; }
        /// <summary>DateTime.MinValue when never checked.</summary>
        DateTime LastChecked { get; set; }
        int SepaRecords { get; set; }
        int TotalRecords { get; set; }
    }
}
