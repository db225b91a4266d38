/*
 * COM-visible classes that carry SEPA data between the host programs and the .NET parts: a
 * mandate, a list of mandates, the own company's address, a list of bank items and one company's
 * IBAN/BIC check statistics. Each list wraps a private List and offers Count and Item(index), so a
 * COM client walks it by index from 0 to Count-1. ClassInterfaceType.None means COM callers see
 * only the interface each class implements, under the fixed Guid shown.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;

namespace Lannetra.Common.Sepa.DataExchangeContainer
{
    [Guid("4D26F589-38EC-40BE-84AB-8EBBCCBD2657")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class MandateItem : IMandateItem
    {
        public MandateItem()
        {
            // Without this the int default 0 would read as MandatePeriodicity.Single, and
            // MandateBusinessRules.GetMandatesSequenceType would answer OOFF for every new
            // mandate.
            Recurrent = (int)MandatePeriodicity.Recurrent;
        }

        public int ContactId { get; set; }
        public string Number { get; set; }
        public MandateSepaType Type { get; set; }
        public MandateState State { get; set; }
        public int Recurrent { get; set; }
        /// <summary>
        /// The DateTime fields start as DateTime.MinValue, which
        /// MandateBusinessRules.IsIgnorableDate treats as empty, so a new mandate counts as never
        /// used and unsigned.
        /// </summary>
        public DateTime Created { get; set; }
        public DateTime ValidUntil { get; set; }
        public DateTime FirstUse { get; set; }
        public DateTime Expiration { get; set; }
        public DateTime Reception { get; set; }
        public DateTime Revoked { get; set; }
        public ItemEditState ItemEditState { get; set; }
        /// <summary>
        /// False by default, so MandateBusinessRules.CanMandateDelete refuses until the host sets
        /// it.
        /// </summary>
        public bool CanDelete { get; set; }
    }

    [Guid("453C4CB1-A7B7-46FD-9068-08A2BAA5A9D7")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class MandateList : IMandateList
    {
        /// <summary>
        /// Keeps insertion order; Add checks neither for duplicates nor for null.
        /// </summary>
        private readonly List<IMandateItem> _items = new List<IMandateItem>();

        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// List's indexer throws ArgumentOutOfRangeException for an index outside 0..Count-1.
        /// </summary>
        public IMandateItem Item(int index)
        {
            return _items[index];
        }

        public void Add(IMandateItem mandateItem)
        {
            _items.Add(mandateItem);
        }
    }

    [Guid("6DB5E096-1F2C-4CA5-B498-861FF3D076E4")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class CompanyInfoData : ICompanyInfoData
    {
        public string Name { get; set; }
        public string Name2 { get; set; }
        public string Street { get; set; }
        public string StreetNumber { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
    }

    [Guid("DB208F00-02F2-4A40-AD22-E8BB8E9A1FC3")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BankList : IBankList
    {
        private readonly List<IBankItem> _items = new List<IBankItem>();

        public int Count
        {
            get { return _items.Count; }
        }

        public IBankItem Item(int index)
        {
            return _items[index];
        }

        public void Add(IBankItem bankItem)
        {
            _items.Add(bankItem);
        }

        public void Clear()
        {
            _items.Clear();
        }

        /// <summary>
        /// False on an empty list; a null item would throw when its MarkedForSaving is read.
        /// </summary>
        public bool ExistItemsMarkedForSaving()
        {
            return _items.Exists(item => item.MarkedForSaving);
        }
    }

    /// <summary>
    /// Bank items as a .NET list, for sorting and binding.
    /// </summary>
    [ComVisible(false)]
    public class EnumerableBankList : List<IBankItem>
    {
    }

    /// <summary>
    /// Check statistics of one company as stored in SepaCompanyInfo.xml (XmlSerializer).
    /// </summary>
    [Guid("37D7E7A1-BB5B-41C3-BF47-096B4AE12D07")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SepaCompanyInfo : ISepaCompanyInfo
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to read SepaCompanyInfo.xml.
        /// </summary>
        public SepaCompanyInfo()
        {
        }

        public SepaCompanyInfo(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Copies all six properties, CurrentCompany included, although that one is not written to
        /// the file.
        /// </summary>
        public SepaCompanyInfo(ISepaCompanyInfo source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            Id = source.Id;
            Name = source.Name;
            CurrentCompany = source.CurrentCompany;
            LastChecked = source.LastChecked;
            SepaRecords = source.SepaRecords;
            TotalRecords = source.TotalRecords;
        }

        public string Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Set for the host's active company while a list is shown; not stored.
        /// </summary>
        [XmlIgnore]
        public bool CurrentCompany { get; set; }

        /// <summary>
        /// DateTime.MinValue, or any year up to 1900, counts as never checked.
        /// </summary>
        public DateTime LastChecked { get; set; }
        /// <summary>
        /// IsAlreadyConvertedToIbanBic needs SepaRecords == TotalRecords after a check, so a
        /// checked company with 0 and 0 records also counts as converted.
        /// </summary>
        public int SepaRecords { get; set; }
        public int TotalRecords { get; set; }
    }
}
