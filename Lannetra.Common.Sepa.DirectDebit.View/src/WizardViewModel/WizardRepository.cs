/*
 * Holds the data shared by the SEPA mandate wizard pages and owns the IBusinessLogic instance it
 * is given. The constructor immediately loads the creditor identifier and company info, validates
 * the identifier, and records whether a valid one already exists. Contacts and proposed mandates
 * are built lazily on first access to ContactList or MandateList, or by an explicit
 * InitializeContactAndMandateData call. Contacts must be filled before mandates are generated from
 * them. SaveMandateData persists the identifier, when valid, together with every proposed mandate.
 * Disposing the repository disposes the business logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Lannetra.Common.Sepa.DataExchangeContainer;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel
{
    internal class WizardRepository : IDisposable
    {
        #region private variables
        private bool _disposed;
        private bool _isContactAndMandateDataInitialized;
        private readonly IBusinessLogic _businessLogic;
        private readonly IDictionary<int, IContactItem> _contactList;
        private IDictionary<int, IMandateItem> _mandateList;

        #endregion

        #region constructors
        internal WizardRepository(IBusinessLogic businessLogic)
        {
            _businessLogic = businessLogic;
            _contactList = new Dictionary<int, IContactItem>();
            CreditorIdentifier = _businessLogic.DataAccess.LoadCreditorIdentifier();
            CompanyInfo = _businessLogic.DataAccess.LoadCompanyInfo();
            string message;
            IsCreditorIdentifierValid = _businessLogic.CommonValidations.IsCreditorIdentifierValid(CreditorIdentifier, out message);
            // Blank or invalid identifiers both count as absent, and this flag is not recomputed
            // after construction.
            ExistsCreditorIdentifierInCompanyData = !string.IsNullOrWhiteSpace(CreditorIdentifier) && IsCreditorIdentifierValid;
            ExistsMandatesWithB2BType = false;
        }

        #endregion

        #region internal properties

        internal IBusinessLogic BusinessLogic
        {
            get
            {
                CheckIfObjectIsDisposed();
                return _businessLogic;
            }
        }

        /// <summary>
        /// Each first access from either list getter runs the full initialization, so both lists
        /// always come from the same load.
        /// </summary>
        internal IDictionary<int, IContactItem> ContactList
        {
            get
            {
                if (!_isContactAndMandateDataInitialized)
                {
                    InitializeContactAndMandateData();
                }
                return _contactList;
            }
        }

        internal IDictionary<int, IMandateItem> MandateList
        {
            get
            {
                if (!_isContactAndMandateDataInitialized)
                {
                    InitializeContactAndMandateData();
                }
                return _mandateList;
            }
        }

        internal string CreditorIdentifier { get; set; }

        internal bool IsCreditorIdentifierValid { get; set; }

        internal bool ExistsCreditorIdentifierInCompanyData { get; private set; }

        internal bool ExistsMandatesWithB2BType { get; set; }

        internal bool WereMandateDataSaved { get; set; }

        internal ICompanyInfoData CompanyInfo { get; private set; }

        internal bool AllDataAreLoadedAndInitialized
        {
            get { return _isContactAndMandateDataInitialized; }
        }
        #endregion
        #region internal methods
        /// <summary>
        /// Iterates _mandateList directly, so contact and mandate data must have been initialized
        /// before this call. The creditor identifier is saved only when the flag set by the
        /// constructor or the creditor page is true, but the mandates are saved either way.
        /// </summary>
        internal void SaveMandateData()
        {
            if (IsCreditorIdentifierValid)
            {
                _businessLogic.DataAccess.SaveCreditorIdentifier(CreditorIdentifier);
            }
            var mandateList = new MandateList();
            foreach (var keyValuePair in _mandateList)
            {
                mandateList.Add(keyValuePair.Value);
            }
            _businessLogic.DataAccess.SaveMandateData(mandateList, true);
            WereMandateDataSaved = true;
        }

        /// <summary>
        /// Contacts are filled first because GenerateMandates iterates _contactList. The flag makes
        /// repeated calls return without reloading.
        /// </summary>
        internal void InitializeContactAndMandateData()
        {
            if (_isContactAndMandateDataInitialized)
                return;

            InitializeContacts();
            InitializeMandates();
            _isContactAndMandateDataInitialized = true;
        }
        #endregion
        #region private methods
        /// <summary>
        /// Keeps only contacts with a non-blank IBAN and BIC and no stored mandate. For example, of
        /// contact A (IBAN and BIC, no mandate), contact B (already has a mandate) and contact C
        /// (missing BIC), only A is added. Contacts are keyed by Id, so a duplicate Id in the
        /// loaded data makes Dictionary.Add throw.
        /// </summary>
        private void InitializeContacts()
        {
            IList<IMandateItem> mandateList = new List<IMandateItem>();
            var mandates = _businessLogic.DataAccess.LoadAllMandateData();
            if (mandates != null)
            {
                for (var i = 0; i < mandates.Count; i++)
                    mandateList.Add(mandates.Item(i));
            }
            var contacts = _businessLogic.DataAccess.LoadContactData();
            if (contacts != null)
            {
                for (var i = 0; i < contacts.Count; i++)
                {
                    if (!string.IsNullOrWhiteSpace(contacts.Item(i).Iban) && !string.IsNullOrWhiteSpace(contacts.Item(i).Bic))
                    {
                        if (mandateList.FirstOrDefault(mandateItem => mandateItem.ContactId == contacts.Item(i).Id) == null)
                        {
                            _contactList.Add(contacts.Item(i).Id, contacts.Item(i));
                        }
                    }
                }
            }
        }

        private void InitializeMandates()
        {
            _mandateList = GenerateMandates();
        }

        /// <summary>
        /// Proposes one new Cor1 mandate per qualifying contact, keyed by contact id. The mandates
        /// already stored are passed to the number suggestion.
        /// </summary>
        private IDictionary<int, IMandateItem> GenerateMandates()
        {
            IList<IMandateItem> mandateList = new List<IMandateItem>();
            var mandates = _businessLogic.DataAccess.LoadAllMandateData();
            if (mandates != null)
            {
                for (var i = 0; i < mandates.Count; i++)
                    mandateList.Add(mandates.Item(i));
            }
            IDictionary<int, IMandateItem> testList = new Dictionary<int, IMandateItem>();
            foreach (var contact in _contactList)
            {
                if (!string.IsNullOrWhiteSpace(contact.Value.Iban) && !string.IsNullOrWhiteSpace(contact.Value.Bic))
                {
                    var mandateItem = new MandateItem
                    {
                        ItemEditState = ItemEditState.ADD,
                        CanDelete = true,
                        Number = MandateBusinessRules.SuggestMandateNumber(contact.Value, mandateList),
                        ContactId = contact.Value.Id,
                        Type = MandateSepaType.Cor1,
                        State = MandateState.ToBeIssued,
                        Recurrent = 1,
                        Created = DateTime.Now.Date,
                        ValidUntil = DateTime.Now.AddMonths(36).Date,
                        Reception = DateTime.Now.Date
                    };
                    testList.Add(contact.Value.Id, mandateItem);
                }
            }
            return testList;
        }
        #endregion
        #region IDisposable Members
        /// <summary>
        /// Disposes the owned business logic through Dispose(true) and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls no-ops, so the business logic is disposed at
        /// most once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing && _businessLogic != null)
                {
                    // dispose managed resources
                    _businessLogic.Dispose();
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Checks if the object is already disposed then throw ObjectDisposedException 
        /// </summary>
        protected void CheckIfObjectIsDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().ToString());
            }
        }
        #endregion
    }
}
