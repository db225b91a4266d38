// Stand-in for a host program's own SEPA data-provider plug-in (registered in Fragments/SepaDataProvider.xml): the
// contacts, mandates, creditor identifier, own company and bank items of the active company, kept in SepaData.xml
// in the session's COMPANYROOT. Every call reads the file; every save writes it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Lannetra.Common.Sepa.DataExchangeContainer;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DataProvider.Interfaces;
using Tallatix.BusinessComponents.Core.Objects;

namespace SepaDataProvider
{
    public class Contact : IContactItem
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Street { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string BankName { get; set; }
        public string Iban { get; set; }
        public string Bic { get; set; }

        /// <summary>Set when a mandate was saved with the default payment term.</summary>
        public bool DirectDebitPaymentTerm { get; set; }
    }

    public class BankItem : IBankItem
    {
        public int Id { get; set; }
        public string Accountholder { get; set; }
        public string BankName { get; set; }
        public string AccountNumber { get; set; }
        public int BankCode { get; set; }
        public string Iban { get; set; }
        public string Bic { get; set; }
        public string Details { get; set; }
        public BankItemOwner Owner { get; set; }

        [XmlIgnore]
        public bool MarkedForSaving { get; set; }
    }

    public class SepaData
    {
        [XmlAttribute]
        public string ApplicationName { get; set; }

        public string CreditorIdentifier { get; set; }
        public CompanyInfoData Company { get; set; }
        public List<Contact> Contacts { get; set; }
        public List<MandateItem> Mandates { get; set; }
        public List<BankItem> BankItems { get; set; }
    }

    internal class ContactList : IContactList
    {
        private readonly List<Contact> _items;

        public ContactList(List<Contact> items)
        {
            _items = items;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public IContactItem Item(int index)
        {
            return _items[index];
        }
    }

    public class XmlSepaDataProvider : ILannetraCommonSepaDataProvider, ILannetraCommonSepaDataProviderDirectDebit
    {
        public const string DataFileName = "SepaData.xml";

        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(SepaData));
        private string _applicationShortName;

        public string ApplicationName
        {
            get { return Load().ApplicationName ?? _applicationShortName; }
        }

        public string ActiveCompanyName { get; set; }

        public string ActiveApplicationShortName
        {
            set { _applicationShortName = value; }
        }

        private static string DataFile
        {
            get { return Path.Combine(SessionInstance.Instance.Information.Paths[PathParameter.COMPANYROOT], DataFileName); }
        }

        public IBankList LoadData()
        {
            var list = new BankList();
            Load().BankItems.ForEach(list.Add);
            return list;
        }

        /// <summary>
        /// Stores IBAN and BIC of the items marked for saving.
        /// </summary>
        public void SaveData(IBankList bankList)
        {
            var data = Load();
            for (int i = 0; i < bankList.Count; i++)
            {
                var item = bankList.Item(i) as BankItem;
                var stored = item == null ? null : data.BankItems.FirstOrDefault(bankItem => bankItem.Id == item.Id);
                if (item != null && item.MarkedForSaving && stored != null)
                {
                    stored.Iban = item.Iban;
                    stored.Bic = item.Bic;
                }
            }

            Save(data);
        }

        public IContactList LoadContactData()
        {
            return new ContactList(Load().Contacts);
        }

        public IMandateList LoadAllMandateData()
        {
            return ToList(Load().Mandates);
        }

        public IMandateItem LoadMandateData(string mandateNumber)
        {
            return Load().Mandates.FirstOrDefault(mandate => mandate.Number == mandateNumber);
        }

        public IMandateList LoadContactMandateData(int contactId)
        {
            return ToList(Load().Mandates.Where(mandate => mandate.ContactId == contactId));
        }

        /// <summary>
        /// Adds the new mandates, replaces the modified ones (by number) and leaves the unchanged.
        /// </summary>
        public void SaveMandateData(IMandateList mandateList, bool defaultPaymentTerm)
        {
            var data = Load();
            for (int i = 0; i < mandateList.Count; i++)
            {
                var mandate = mandateList.Item(i);
                var index = data.Mandates.FindIndex(stored => stored.Number == mandate.Number);
                if (mandate.ItemEditState == ItemEditState.ADD)
                {
                    if (index >= 0)
                    {
                        throw new InvalidOperationException("Mandate number exists: " + mandate.Number);
                    }

                    data.Mandates.Add(Copy(mandate));
                    var contact = data.Contacts.FirstOrDefault(stored => stored.Id == mandate.ContactId);
                    if (defaultPaymentTerm && contact != null)
                    {
                        contact.DirectDebitPaymentTerm = true;
                    }
                }
                else if (mandate.ItemEditState == ItemEditState.MODIFY)
                {
                    if (index < 0)
                    {
                        throw new InvalidOperationException("Mandate not found: " + mandate.Number);
                    }

                    data.Mandates[index] = Copy(mandate);
                }
            }

            Save(data);
        }

        public bool MandateNumberExist(string mandateNumber)
        {
            return LoadMandateData(mandateNumber) != null;
        }

        public string LoadCreditorIdentifier()
        {
            return Load().CreditorIdentifier ?? string.Empty;
        }

        public void SaveCreditorIdentifier(string creditorIdentifier)
        {
            var data = Load();
            data.CreditorIdentifier = creditorIdentifier;
            Save(data);
        }

        public ICompanyInfoData LoadCompanyInfo()
        {
            return Load().Company;
        }

        private static IMandateList ToList(IEnumerable<MandateItem> mandates)
        {
            var list = new MandateList();
            foreach (var mandate in mandates)
            {
                list.Add(mandate);
            }

            return list;
        }

        private static MandateItem Copy(IMandateItem mandate)
        {
            return new MandateItem
            {
                ContactId = mandate.ContactId, Number = mandate.Number, Type = mandate.Type, State = mandate.State,
                Recurrent = mandate.Recurrent, Created = mandate.Created, ValidUntil = mandate.ValidUntil,
                FirstUse = mandate.FirstUse, Expiration = mandate.Expiration, Reception = mandate.Reception,
                Revoked = mandate.Revoked, ItemEditState = ItemEditState.UNCHANGED, CanDelete = mandate.CanDelete
            };
        }

        private static SepaData Load()
        {
            using (var stream = File.OpenRead(DataFile))
            {
                var data = (SepaData)Serializer.Deserialize(stream);
                data.Contacts = data.Contacts ?? new List<Contact>();
                data.Mandates = data.Mandates ?? new List<MandateItem>();
                data.BankItems = data.BankItems ?? new List<BankItem>();
                return data;
            }
        }

        private static void Save(SepaData data)
        {
            using (var stream = File.Create(DataFile))
            {
                Serializer.Serialize(stream, data);
            }
        }
    }
}
