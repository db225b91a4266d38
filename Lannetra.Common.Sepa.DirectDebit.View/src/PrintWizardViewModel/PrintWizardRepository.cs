/*
 * Supplies the print wizard with its data from the business logic. The constructor reads the
 * creditor identifier and company info at once. Contacts and mandates are loaded only on the first
 * read of ContactList or MandateList, or on an explicit InitializePrintData call, and both lists
 * are filled in the same pass. Only contacts that have both an IBAN and a BIC are kept, and only
 * their mandates in state VALID or ToBeIssued. Dispose releases the business logic, and any later
 * read of BusinessLogic throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer;


namespace Lannetra.Common.Sepa.DirectDebit.View.PrintWizardViewModel
{
    /// <summary>
    /// Klasse zum Wizard zum Drucken - erstellt ein Contact- und ein Mandatdictionary-Datenobjekt
    /// </summary>
    internal class PrintWizardRepository : IDisposable
    {

        #region Data member

        private bool _disposed;
        /// <summary>
        /// Set only after InitializeData returns without throwing, so a failed load leaves this
        /// false.
        /// </summary>
        private bool _isDataInitialized;

        /// <summary>
        /// Owned by this object: Dispose(true) disposes it.
        /// </summary>
        private readonly IBusinessLogic _businessLogic;
        /// <summary>
        /// Keyed by contact Id; filled only by InitializeData.
        /// </summary>
        private readonly IDictionary<int, IContactItem> _contactList;
        private readonly IList<IMandateItem> _mandateList;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialisiert Mandaten- und Kundendaten
        /// </summary>
        internal PrintWizardRepository(IBusinessLogic businessLogic)
        {
            // Both lists start empty so the properties never return null, even before loading.
            _businessLogic = businessLogic;
            _contactList = new Dictionary<int, IContactItem>();
            _mandateList = new List<IMandateItem>();

            // These two values are loaded right away, unlike contacts and mandates, which wait for
            // first use.
            CreditorIdentifier = _businessLogic.DataAccess.LoadCreditorIdentifier();
            CompanyInfo = _businessLogic.DataAccess.LoadCompanyInfo();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Business Logik zur Kommunikation mit den Sepa/DirectDebit-Modul
        /// </summary>
        internal IBusinessLogic BusinessLogic 
        { 
            get
            {
                // Throws ObjectDisposedException once Dispose has run.
                CheckIfObjectIsDisposed();
                return _businessLogic;
            }
        }

        /// <summary>
        /// Kontaktdaten mit IBAN vorhanden
        /// </summary>
        internal IDictionary<int, IContactItem> ContactList
        {
            get
            {
                // Reading either list fills both, so the two always come from the same load.
                if (!_isDataInitialized)
                {
                    InitializePrintData();
                }
                return _contactList;
            }
        }

        /// <summary>
        /// Mandatsdaten mit IBAN vorhanden
        /// </summary>
        internal IList<IMandateItem> MandateList
        {
            get
            {
                if (!_isDataInitialized)
                {
                    InitializePrintData();
                }
                return _mandateList;
            }
        }


        /// <summary>
        /// Gibt die Gläubiger ID des eigenen Unternehmens zurück
        /// </summary>
        internal string CreditorIdentifier { get; set; }

        /// <summary>
        /// Briefkopfdaten für die Dokumentengenerierung.
        /// </summary>
        internal ICompanyInfoData CompanyInfo { get; private set; }


        /// <summary>
        /// Indiziert ob Initialisierung erfolgreich beendet wurde. True = ja False = Nein
        /// </summary>
        internal bool AllDataAreLoadedAndInitialized
        {
            get { return _isDataInitialized; }
        }
        #endregion

        #region  Methods

        /// <summary>
        /// Safe to call more than once: after the first successful load it returns at once.
        /// </summary>
        internal void InitializePrintData()
        {
            if (_isDataInitialized)
            {
                return;
            }

            InitializeData();
            _isDataInitialized = true;
        }

        /// <summary>
        /// Daten in den WizardRepository anlegen
        /// </summary>
        private void InitializeData()
        {
            // Initialisierung der Mandatsliste- und dictionary
            var mandateList = new List<IMandateItem>();
            // All mandates are first collected as candidates; only those that belong to a kept
            // contact are copied into _mandateList.
            var mandateContainerList = _businessLogic.DataAccess.LoadAllMandateData();
            // A null container is treated as having no mandates.
            if (mandateContainerList != null)
            {
                for (var i = 0; i < mandateContainerList.Count; i++)
                {
                    mandateList.Add(mandateContainerList.Item(i));
                }
            }
            
            // Initialisierung der Kundenliste- und dictionary
            var contacts = _businessLogic.DataAccess.LoadContactData();
            if (contacts != null)
            {
                for (var i = 0; i < contacts.Count; i++)
                {
                    // A null, empty or whitespace-only IBAN or BIC drops the contact, and with it
                    // all of its mandates.
                    if (string.IsNullOrWhiteSpace(contacts.Item(i).Iban) || string.IsNullOrWhiteSpace(contacts.Item(i).Bic))
                    {
                        continue;
                    }

                    // Dictionary.Add throws ArgumentException if two loaded contacts share an Id.
                    _contactList.Add(contacts.Item(i).Id, contacts.Item(i));
                    // Example: contact 7 with three mandates in states VALID, ToBeIssued and one
                    // other state adds two mandates, in their load order.
                    var mandates = mandateList.Where(
                                    mandateItem => mandateItem.ContactId == contacts.Item(i).Id && (mandateItem.State == MandateState.VALID || mandateItem.State == MandateState.ToBeIssued));
                    foreach (var mandateItem in mandates)
                    {
                        _mandateList.Add(mandateItem);
                    }
                }
            }
        }
        #endregion



        #region IDisposable

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // After this the business logic is no longer usable, and BusinessLogic throws.
                    if (_businessLogic != null)
                        _businessLogic.Dispose();
                }
                // Set even when disposing is false, so a second Dispose call does nothing.
                _disposed = true;
            }
        }

        protected void CheckIfObjectIsDisposed()
        {
            if (_disposed)
            {
                // The exception names the runtime type as the disposed object.
                throw new ObjectDisposedException(GetType().ToString());
            }
        }

        #endregion  IDisposable

    }
}
