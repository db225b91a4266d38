/*
 * Wraps a direct-debit data provider, chosen by application short name, behind one interface for
 * loading and saving contacts, mandates, the creditor identifier and company info. The constructor
 * reads the application name, then gets the provider and tags it with the active company name and
 * the short name. Each public operation checks for disposal, forwards the call unchanged to the
 * provider, and on any exception logs a message with the stack trace and rethrows it as a
 * UserException that names the application. Dispose releases the provider only when it is a COM
 * object, and any later call is rejected.
 */
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DataProvider.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.BusinessComponents.Administration.Objects;
using Tallatix.BusinessComponents.Core.Objects;
using Tallatix.Common.Exceptions;
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Lannetra.Common.Sepa.DirectDebit.Model.DataLayer
{
    /// <summary>
    /// Every data method here has the same try/catch shape, so a new provider call should copy it
    /// to keep the logging and the UserException wrapping the same.
    /// </summary>
    public class DataAccess : IDataAccess, IDisposable
    {
        /// <summary>
        /// One logger is shared by all instances, and each message starts with the method name so
        /// entries can be told apart.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Set once by Dispose and never cleared, and it is checked at the start of every
        /// operation.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Picks the provider in InitDataProvider and is also passed to that provider as its active
        /// short name.
        /// </summary>
        private readonly string _applicationShortName;
        /// <summary>
        /// Used only to build the user-facing error messages.
        /// </summary>
        private readonly string _applicationName;
        /// <summary>
        /// Stays null if the provider lookup throws, but in that case the constructor throws as
        /// well, so no usable instance has a null provider.
        /// </summary>
        private ILannetraCommonSepaDataProviderDirectDebit _dataProvider;

        public DataAccess(string applicationShortName)
        {
            _applicationShortName = applicationShortName;
            // Read before InitDataProvider so that its failure message can name the application.
            _applicationName = SessionInstance.Instance.GetManager<ICompanyManager>().Instance.Information.ApplicationName;

            InitDataProvider();
        }

        private void InitDataProvider()
        {
            // The manager is disposed when this block ends, while the provider it returned stays
            // referenced by the field.
            using (var dataProviderManager = new DataProviderManager(_applicationShortName))
            {
                try
                {
                    _dataProvider = dataProviderManager.DataProvider();

                    var companyManager = SessionInstance.Instance.GetManager<ICompanyManager>();
                    var companyInfo = companyManager.GetActiveCompanyInfo();

                    // When there is no active company, the provider gets an empty name instead of
                    // null.
                    _dataProvider.ActiveCompanyName = companyInfo == null ? string.Empty : companyInfo.Name;
                    _dataProvider.ActiveApplicationShortName = _applicationShortName;
                }
                catch (Exception ex)
                {
                    var message = "Fehler beim Laden des Sepa-DatenProvider!\n";
                    // The extra sentence is added only when no provider was obtained. For example,
                    // if DataProvider() returns null, the next line throws a
                    // NullReferenceException, which is caught here and reported as "no provider
                    // found".
                    message += (_dataProvider == null)
                        ? string.Format(CultureInfo.CurrentCulture, "Es wurde kein Sepa-DatenProvider für '{0}' gefunden.", _applicationName)
                        : string.Empty;

                    Log.Error(string.Format(CultureInfo.InvariantCulture,
                        "DataAccess.InitDataProvider:\nMessage: {0}\nStackTrace: {1}", message, ex.StackTrace));

                    // Keeps the original exception as the inner exception, so its type and stack
                    // survive the rewrap.
                    var newEx = new UserException(message, ex);
                    throw newEx;
                }
            }
        }

        public IContactList LoadContactData()
        {
            try
            {
                // Because this check is inside the try, calling after Dispose surfaces as a
                // UserException whose inner exception is an ObjectDisposedException.
                CheckIfObjectIsDisposed();

                return _dataProvider.LoadContactData();
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.CurrentCulture,
                    "Fehler beim Laden der Kontakt-Daten von '{0}'", _applicationName);

                Log.Error(string.Format(CultureInfo.InvariantCulture,
                    "DataAccess.LoadContactData:\nMessage: {0}\nStackTrace: {1}", message, ex.StackTrace));

                var newEx = new UserException(message, ex);
                throw newEx;
            }
        }

        public IMandateList LoadAllMandateData()
        {
            try
            {
                CheckIfObjectIsDisposed();

                return _dataProvider.LoadAllMandateData();
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.CurrentCulture,
                    "Fehler beim Laden der Mandat-Daten von '{0}'", _applicationName);

                Log.Error(string.Format(CultureInfo.InvariantCulture,
                    "DataAccess.LoadAllMandateData:\nMessage: {0}\nStackTrace: {1}", message, ex.StackTrace));

                var newEx = new UserException(message, ex);
                throw newEx;
            }
        }

        /// <summary>
        /// The mandate number is passed through unchanged, so what happens with a null or unknown
        /// number depends on the provider.
        /// </summary>
        public IMandateItem LoadMandateData(string mandateNumber)
        {
            try
            {
                CheckIfObjectIsDisposed();

                return _dataProvider.LoadMandateData(mandateNumber);
            }
            catch (Exception ex)
            {
                // Uses the same user message as LoadAllMandateData, and only the log prefix shows
                // which load failed.
                string message = string.Format(CultureInfo.CurrentCulture,
                    "Fehler beim Laden der Mandat-Daten von '{0}'", _applicationName);

                Log.Error(string.Format(CultureInfo.InvariantCulture,
                    "DataAccess.LoadMandateData:\nMessage: {0}\nStackTrace: {1}", message, ex.StackTrace));

                var newEx = new UserException(message, ex);
                throw newEx;
            }
        }

        public IMandateList LoadContactMandateData(int contactId)
        {
            try
            {
                CheckIfObjectIsDisposed();

                return _dataProvider.LoadContactMandateData(contactId);
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.CurrentCulture,
                    "Fehler beim Laden der Mandat-Daten von '{0}'", _applicationName);

                Log.Error(string.Format(CultureInfo.InvariantCulture,
                    "DataAccess.LoadContactMandateData:\nMessage: {0}\nStackTrace: {1}", message, ex.StackTrace));

                var newEx = new UserException(message, ex);
                throw newEx;
            }
        }

        /// <summary>
        /// Both arguments go to the provider as given, and any validation of the list happens
        /// there.
        /// </summary>
        public void SaveMandateData(IMandateList mandateList, bool defaultPaymentTerm)
        {
            try
            {
                CheckIfObjectIsDisposed();

                _dataProvider.SaveMandateData(mandateList, defaultPaymentTerm);
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.CurrentCulture,
                    "Fehler beim Speichern der Mandat-Daten von '{0}'", _applicationName);

                Log.Error(string.Format(CultureInfo.InvariantCulture,
                    "DataAccess.SaveMandateData:\nMessage: {0}\nStackTrace: {1}", message, ex.StackTrace));

                var newEx = new UserException(message, ex);
                throw newEx;
            }
        }

        /// <summary>
        /// A provider failure throws a UserException instead of returning false, so callers can
        /// tell "does not exist" apart from "could not check".
        /// </summary>
        public bool MandateNumberExist(string mandateNumber)
        {
            try
            {
                CheckIfObjectIsDisposed();

                return _dataProvider.MandateNumberExist(mandateNumber);
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.CurrentCulture,
                    "Fehler beim Prüfrn der Mandatsnummer von '{0}'", _applicationName);

                Log.Error(string.Format(CultureInfo.InvariantCulture,
                    "DataAccess.MandateNumberExist:\nMessage: {0}\nStackTrace: {1}", message, ex.StackTrace));

                var newEx = new UserException(message, ex);
                throw newEx;
            }
        }

        public string LoadCreditorIdentifier()
        {
            try
            {
                CheckIfObjectIsDisposed();

                return _dataProvider.LoadCreditorIdentifier();
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.CurrentCulture,
                    "Fehler beim Laden der Gläubiger-ID von '{0}'", _applicationName);

                Log.Error(string.Format(CultureInfo.InvariantCulture,
                    "DataAccess.LoadCreditorIdentifier:\nMessage: {0}\nStackTrace: {1}", message, ex.StackTrace));

                var newEx = new UserException(message, ex);
                throw newEx;
            }
        }

        public void SaveCreditorIdentifier(string creditorIdentifier)
        {
            try
            {
                CheckIfObjectIsDisposed();

                _dataProvider.SaveCreditorIdentifier(creditorIdentifier);
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.CurrentCulture,
                    "Fehler beim Speichern der Gläubiger-ID von '{0}'", _applicationName);

                Log.Error(string.Format(CultureInfo.InvariantCulture,
                    "DataAccess.SaveCreditorIdentifier:\nMessage: {0}\nStackTrace: {1}", message, ex.StackTrace));

                var newEx = new UserException(message, ex);
                throw newEx;
            }
        }

        public ICompanyInfoData LoadCompanyInfo()
        {
            try
            {
                CheckIfObjectIsDisposed();

                return _dataProvider.LoadCompanyInfo();
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.CurrentCulture,
                    "Fehler beim Laden der Firmendaten von '{0}'", _applicationName);

                Log.Error(string.Format(CultureInfo.InvariantCulture,
                    "DataAccess.LoadCompanyInfo:\nMessage: {0}\nStackTrace: {1}", message, ex.StackTrace));

                var newEx = new UserException(message, ex);
                throw newEx;
            }
        }

        #region Dispose Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(true) comes from Dispose(). With false, no managed references are touched and
        /// the object is only marked disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Only a COM-backed provider gets an explicit release. A managed provider is
                    // simply left for the garbage collector.
                    if ((_dataProvider != null) && Marshal.IsComObject(_dataProvider))
                    {
                        Marshal.ReleaseComObject(_dataProvider);
                    }
                }

                // Set even when the release is skipped, so a second Dispose does nothing and every
                // later operation is rejected.
                _disposed = true;
            }
        }

        protected void CheckIfObjectIsDisposed()
        {
            if (_disposed)
            {
                // GetType reports the runtime type, so a derived class shows its own name in the
                // exception.
                throw new ObjectDisposedException(GetType().ToString());
            }
        }

        #endregion
    }
}
