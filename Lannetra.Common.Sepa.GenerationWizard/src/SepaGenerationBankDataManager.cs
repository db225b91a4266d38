using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Forms;

using Tallatix.Common.Exceptions;
using Tallatix.BusinessComponents.Core.Objects;
using Tallatix.BusinessComponents.Administration.Objects;
using Lannetra.Common.Sepa.DataExchangeContainer;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DataProvider.Interfaces;
using DDBAC.Net.IbanKonverter;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    #region enum IbanBicGenerationResult

    /// <summary>
    /// Interne Aufzählung der verfügbaren Ergebnisse der BIC/IBAN-Generierung.
    /// </summary>
    internal enum IbanBicGenerationResult
    {
        /// <summary>Vor Methodenabschluss keiner der folgenden Ergebnismöglichkeiten zuordbar.</summary>
        None,
        /// <summary>Für die Bankverbindung existiert bereits eine korrekte BIC/IBAN-Kombination.</summary>
        AlreadyExists,
        /// <summary>Eindeutig erkannte BIC/IBAN-Kombination wurde in der Bankverbindung hinterlegt.</summary>
        Clear,
        /// <summary>Keine eindeutige BIC/IBAN-Kombination.</summary>
        Unclear,
        /// <summary>Bestehende BIC/IBAN-Kombination wurde korrigiert.</summary>
        Corrected
    }

    #endregion

    /// <summary>
    /// Verantwortlich für das systemweite Sammeln, Verarbeiten und Speichern der Bankverbindungsdaten.
    /// </summary>
    public class SepaBankDataManager : IDisposable
    {
        #region member variables

        // Anzahl der Buchungen, die im Block an die oberen Schichten (Datenbank) gesendet werden
        private const int _bankItemSavingPackageCount = 10;

        // {03F4109E-7A6F-4420-AFA7-F51AB9ADBD58}
        private string _applicationShortName;

        // {2AAFCB4F-2646-4C93-8B21-A100ADF928DE}
        private Dictionary<ILannetraCommonSepaDataProvider, IBankList> _dataProviderDictionary;

        // {93923F3D-A5BC-4da1-81AD-492BE65AB949}
        private EnumerableBankList _bankListIbanBicExistingData = null;
        // {5936B30E-47C4-4eee-B015-C4DB224D0E98}
        private EnumerableBankList _bankListIbanBicClearResults = null;
        // {61A07306-EDDA-4f2c-BC98-C82FCB7BB2FF}
        private EnumerableBankList _bankListIbanBicUnclearResults = null;
        // {09CC06FE-43D3-44e7-A4C3-BFF6B8EC1D55}
        private EnumerableBankList _bankListIbanBicCorrectedResult = null;
        // the converter's values for the corrected items
        private Dictionary<IBankItem, IBACIbanKonverterResponse> _correctedIbanBic = new Dictionary<IBankItem, IBACIbanKonverterResponse>();

        // {E5B7F1C3-9411-4982-8BBF-5A564FB9B0F6}
        private EnumerableBankList _bankListGeneratedAndSavedData = null;
        // {13E3D004-1A78-46ed-8F04-0F6BBED7F596}
        private EnumerableBankList _bankListGeneratedButNotSavedData = null;
        // {8C99600E-B6DB-40ab-8833-9CF2FB8F03CA}
        private EnumerableBankList _bankListCorrectedAndSavedData = null;
        // {51FE9319-BFE0-4551-99A5-1B29EB25431E}
        private EnumerableBankList _bankListCorrectedButNotSavedData = null;

        // {4B3C13C9-2B51-4933-8F7B-5441A8F9536A}
        private EventHandler<DataProviderChangedEventArgs> LoadingDataProviderChangedEvent;
        // {BD976120-F512-4464-88D1-CA75BD21B83D}
        private EventHandler<DataProviderChangedEventArgs> SavingDataProviderChangedEvent;
        // {1E9BFE22-C14C-464b-8AB5-633F024A8B4E}
        private EventHandler<IbanBicGenerationProgressChangedEventArgs> IbanBicGenerationProgressChangedEvent;
        // {2F5A375C-4264-45f9-9427-2FAE96C67D08}
        private EventHandler BeginSaveDataEvent;

        // {559F72FE-0F39-46ec-9E46-066CC28E1548}
        private bool _disposed;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="applicationShortName">Kurzname der Anwendung (zb. "CAS", "LRW", "LFO" oder "ALL")</param>
        public SepaBankDataManager(String applicationShortName)
        {
            _disposed = false;
            _applicationShortName = applicationShortName;

            // leere Ergebnislisten anlegen
            _bankListIbanBicExistingData = new EnumerableBankList();
            _bankListIbanBicClearResults = new EnumerableBankList();
            _bankListIbanBicUnclearResults = new EnumerableBankList();
            _bankListIbanBicCorrectedResult = new EnumerableBankList();

            _bankListGeneratedAndSavedData = null;
            _bankListGeneratedButNotSavedData = null;
            _bankListCorrectedAndSavedData = null;
            _bankListCorrectedButNotSavedData = null;

            _dataProviderDictionary = new Dictionary<ILannetraCommonSepaDataProvider, IBankList>();
            BankItemTotalCount = 0;
            WereDataTransferred = false;
        }

        #endregion

        #region public definitions ===============================================================================

        /// <summary>
        /// Wird ausgelöst, wenn sich der laufende SepaDataProvider beim Laden bekannter Daten ändert, oder das Laden beendet ist.
        /// </summary>
        public event EventHandler<DataProviderChangedEventArgs> LoadingDataProviderChanged
        {
            add { LoadingDataProviderChangedEvent += value; }
            remove { LoadingDataProviderChangedEvent -= value; }
        }

        /// <summary>
        /// Wird ausgelöst, wenn sich der laufende SepaDataProvider beim Speichern bekanntber Daten ändert, oder das Speichern beendet ist.
        /// </summary>
        public event EventHandler<DataProviderChangedEventArgs> SavingDataProviderChanged
        {
            add { SavingDataProviderChangedEvent += value; }
            remove { SavingDataProviderChangedEvent -= value; }
        }

        /// <summary>
        /// Wird ausgelöst, wenn sich die BIC-/IBAN-Generierung bezogen auf die möglichen Bankitems weiter proezentiert.
        /// </summary>
        public event EventHandler<IbanBicGenerationProgressChangedEventArgs> IbanBicGenerationProgressChanged
        {
            add { IbanBicGenerationProgressChangedEvent += value; }
            remove { IbanBicGenerationProgressChangedEvent -= value; }
        }

        /// <summary>
        /// Wird ausgelöst kurz bevor asynchron die geprüften Banditems, je SecpaDataProvider zurückgeschrieben werden müssen.
        /// </summary>
        public event EventHandler BeginSaveData
        {
            add { BeginSaveDataEvent += value; }
            remove { BeginSaveDataEvent -= value; }
        }

        /// <summary>
        /// Liefert die Liste der BankItems, die schon IBAN/BIC enthalten und dem IBACIbanKonverterV3.1 unbekannt sind (als REadOnly).
        /// </summary>
        public ReadOnlyCollection<IBankItem> BankListIbanBicExistingData
        {
            get { return new ReadOnlyCollection<IBankItem>(_bankListIbanBicExistingData); }
        }

        /// <summary>
        /// Liefert die Liste der BankItems, bei denen der IBACIbanKonverterV3.1 eine eindeutige IBAN/BIC-Kombination liefert, die im BankItem ergänzt wurde (als ReadOnly).
        /// </summary>
        public ReadOnlyCollection<IBankItem> BankListIbanBicClearResults
        {
            get { return new ReadOnlyCollection<IBankItem>(_bankListIbanBicClearResults); }
        }

        /// <summary>
        /// Liefert die Liste der BankItems, bei denen der IBACIbanKonverterV3.1 keine eindeutige IBAN/BIC-Kombination liefert (als ReadOnly).
        /// </summary>
        public ReadOnlyCollection<IBankItem> BankListIbanBicUnclearResults
        {
            get { return new ReadOnlyCollection<IBankItem>(_bankListIbanBicUnclearResults); }
        }

        /// <summary>
        /// Liefert die Liste der BankItems, bei denen der IBACIbanKonverterV3.1 eine korrigierte IBAN-/BIC-Kombination liefert (als ReadOnly).
        /// </summary>
        public ReadOnlyCollection<IBankItem> BankListIbanBicCorrectedResult
        {
            get { return new ReadOnlyCollection<IBankItem>(_bankListIbanBicCorrectedResult); }
        }

        /// <summary>
        /// Liefert die Liste der BankItems, deren Rückgabewert der IBAN-/BIC-Generierung nicht der IBAN/BIC-Kombination aus dem BankItem entspricht, 
        /// und die bereits in der DB aktualisiert wurden (als ReadOnly).
        /// </summary>
        public ReadOnlyCollection<IBankItem> BankListGeneratedAndSavedData
        {
            get
            {
                // Built lazily from the clear and corrected results; all four lists are created
                // together, so reading any one of them fills the other three as well.
                if (_bankListGeneratedAndSavedData == null)
                    CreateSavedAndNotSavedLists();

                return new ReadOnlyCollection<IBankItem>(_bankListGeneratedAndSavedData);
            }
        }

        /// <summary>
        /// Liefert die Liste der BankItems, deren Rückgabewert der IBAN-/BIC-Generierung der IBAN/BIC-Kombination aus dem BankItem entspricht, 
        /// und die bereits in der DB aktualisiert wurden (als ReadOnly).
        /// </summary>
        public ReadOnlyCollection<IBankItem> BankListCorrectedAndSavedData
        {
            get
            {
                if (_bankListCorrectedAndSavedData == null)
                    CreateSavedAndNotSavedLists();

                return new ReadOnlyCollection<IBankItem>(_bankListCorrectedAndSavedData);
            }
        }

        /// <summary>
        /// Liefert die Liste der BankItems, deren Rückgabewert der IBAN-/BIC-Generierung nicht der IBAN/BIC-Kombination aus dem BankItem entspricht, 
        /// und die noch nicht in der DB aktualisiert wurden (als ReadOnly).
        /// </summary>
        public ReadOnlyCollection<IBankItem> BankListGeneratedButNotSavedData
        {
            get
            {
                if (_bankListGeneratedButNotSavedData == null)
                    CreateSavedAndNotSavedLists();

                return new ReadOnlyCollection<IBankItem>(_bankListGeneratedButNotSavedData);
            }
        }

        /// <summary>
        /// Liefert die Liste der BankItems, deren Rückgabewert der IBAN-/BIC-Generierung der IBAN/BIC-Kombination aus dem BankItem entspricht, 
        /// und die noch nicht in der DB aktualisiert wurden (als ReadOnly).
        /// </summary>
        public ReadOnlyCollection<IBankItem> BankListCorrectedButNotSavedData
        {
            get
            {
                if (_bankListCorrectedButNotSavedData == null)
                    CreateSavedAndNotSavedLists();

                return new ReadOnlyCollection<IBankItem>(_bankListCorrectedButNotSavedData);
            }
        }

        /// <summary>
        /// Liefert die vom Konverter gelieferte IBAN/BIC zu einem BankItem mit korrigierter Kombination (sonst null).
        /// </summary>
        public IBACIbanKonverterResponse GetCorrectedIbanBic(IBankItem bankItem)
        {
            IBACIbanKonverterResponse response;
            return _correctedIbanBic.TryGetValue(bankItem, out response) ? response : null;
        }

        /// <summary>
        /// Liefert die Anzahl aller bank-relevanten Objekte.
        /// </summary>
        public int BankItemTotalCount { get; private set; }

        /// <summary>
        /// Liefert zurück, ob notwendige Daten bereits übertragen worden sind.
        /// </summary>
        public bool WereDataTransferred { get; private set; }

        /// <summary>
        /// Sammelt alle BankItems aus den verfügbaren SepaDataProvidern ein.
        /// </summary>
        /// <param name="currentCompanyName">Name der ActiveCompany.</param>
        public void LoadAllData(String currentCompanyName)
        {
            // Reloading drops the previous provider mapping without disposing the earlier
            // providers.
            _dataProviderDictionary.Clear();
            BankItemTotalCount = 0;

            // DataProvider einsammeln
            List<ILannetraCommonSepaDataProvider> sepaDataProviderList = CollectDataProvider(currentCompanyName);

            // Bankitems einsammeln
            int currentSequenceNumber = 0;
            foreach (ILannetraCommonSepaDataProvider dataProvider in sepaDataProviderList)
            {
                NotifyLoadingDataProviderChanged(dataProvider.ApplicationName, currentSequenceNumber, sepaDataProviderList.Count, false);
                IBankList bankListFromProvider = null;
                try
                {
                    bankListFromProvider = dataProvider.LoadData();
                }
                catch (Exception ex)
                {
                    // Any loading error is wrapped with the provider's name, and the remaining
                    // providers are not loaded; providers already kept stay in the dictionary.
                    String message = string.Format(CultureInfo.CurrentCulture, "Fehler beim Laden der Sepa-Daten von '{0}'", dataProvider.ApplicationName);
                    UserException uex = new UserException(message, ex);
                    throw uex;
                }

                // Only providers that return items are kept, so every provider in the dictionary
                // has at least one item; the others are disposed right away.
                if (bankListFromProvider != null && bankListFromProvider.Count > 0)
                {
                    BankItemTotalCount += bankListFromProvider.Count;
                    _dataProviderDictionary.Add(dataProvider, bankListFromProvider);
                }
                else
                {
                    DisposeSepaDataProvider(dataProvider);
                }
                currentSequenceNumber++;
            }

            // The final notification reports a sequence number equal to the provider count,
            // together with the finished flag.
            NotifyLoadingDataProviderChanged(String.Empty, currentSequenceNumber, sepaDataProviderList.Count, true);
        }

        /// <summary>
        /// Startet die auf Anwendungsseite rückkonvertierten IBAN- und BIC-Berechnungen, 
        /// anhand noch nicht mit IBAN/BIC gefüllten Bankitems vom Tallatix IBAN-BIC-Adapter.
        /// </summary>
        public void GenerateIbanBicForAllBankItems()
        {
            IBACIbanKonverter converter = new BACIbanKonverter();
            GenerateIbanBicForAllBankItems(converter);
        }

        /// <summary>
        /// Speichert die vorberechneten IBAN- und BIC-Ergebnisse über die DataProvider in das Backend.
        /// </summary>
        public void SaveAllData()
        {
            NotifyBeginSaveData();

            // The saved and not-saved lists are dropped here and rebuilt lazily on the next read
            // of those properties, so they reflect the MarkedForSaving state after the save.
            ResetSavedAndNotSavedLists();

            // Zur Übernahme markierte Korrekturen erhalten die IBAN/BIC des Konverters.
            foreach (IBankItem bankItem in _bankListIbanBicCorrectedResult)
            {
                IBACIbanKonverterResponse response = GetCorrectedIbanBic(bankItem);
                if (bankItem.MarkedForSaving && response != null && response.Success)
                {
                    if (!String.IsNullOrWhiteSpace(response.Iban))
                        bankItem.Iban = response.Iban;
                    if (!String.IsNullOrWhiteSpace(response.Bic))
                        bankItem.Bic = response.Bic;
                }
            }

            int currentSequenceNumber = 0;
            foreach (ILannetraCommonSepaDataProvider dataProvider in _dataProviderDictionary.Keys)
            {
                IBankList bankList = _dataProviderDictionary[dataProvider];

                NotifySavingDataProviderChanged(new DataProviderChangedEventArgs(dataProvider.ApplicationName, currentSequenceNumber,
                    _dataProviderDictionary.Keys.Count, false));

                // Providers with no marked items are skipped completely. When any item is marked,
                // every item in the list is sent in batches, both marked and unmarked, and the
                // provider decides what to persist.
                if (bankList.ExistItemsMarkedForSaving())
                {
                    IBankList subList = new BankList();
                    for (int i = 0; i < bankList.Count; i++)
                    {
                        subList.Add(bankList.Item(i));
                        // Items are sent in batches of ten. For example, 23 items give two full
                        // calls inside the loop and one call with the remaining 3 after it.
                        if (subList.Count >= _bankItemSavingPackageCount)
                        {
                            // DoEvents keeps the Windows Forms UI responsive between batches
                            // because saving runs on the UI thread; it also lets event handlers
                            // run again in the middle of saving.
                            Application.DoEvents();
                            try
                            {
                                dataProvider.SaveData(subList);
                            }
                            catch (Exception ex)
                            {
                                String message = string.Format(CultureInfo.CurrentCulture, "Fehler beim Speichern der Sepa-Daten von '{0}'", dataProvider.ApplicationName);
                                UserException uex = new UserException(message, ex);
                                throw uex;
                            }
                            subList.Clear();
                        }
                    }
                    // This last partial batch is not wrapped in the UserException translation, so
                    // its errors reach the caller as raised by the provider.
                    if (subList.Count > 0)
                    {
                        Application.DoEvents();
                        dataProvider.SaveData(subList);
                        subList.Clear();
                    }
                }
                currentSequenceNumber++;
            }
            // Set only after every provider has been saved; an exception in any provider leaves it
            // false.
            WereDataTransferred = true;

            // The finished notification reports current equal to total, so listeners can show
            // 100%.
            NotifySavingDataProviderChanged(new DataProviderChangedEventArgs(String.Empty, _dataProviderDictionary.Keys.Count,
                _dataProviderDictionary.Keys.Count, true));
        }

        #endregion
        #region protected stuff (for extenders)

        /// <summary>
        /// Löst das Ereignis DataContextChanged aus und meldet, welche SepaDataProvider gerade geladen wird.
        /// </summary>
        /// <param name="name">Anwendungskurzname</param>
        /// <param name="currentNumber">Nummer des gerade gearbeiteten SepaDataProviders</param>
        /// <param name="totalNumbers">Anzahl aller SepaDataProviders</param>
        /// <param name="finished">Gibt an, ob die Arbeit an den SepaDataProvidern bereits abgeschlossen wurde.</param>
        protected virtual void NotifyLoadingDataProviderChanged(string name, int currentNumber, int totalNumbers, bool finished)
        {
            EventHandler<DataProviderChangedEventArgs> tmpEvent = LoadingDataProviderChangedEvent;
            if (tmpEvent != null)
            {
                tmpEvent(this, new DataProviderChangedEventArgs(name, currentNumber, totalNumbers, finished));
            }
        }

        /// <summary>
        /// Löst das Ereignis SavingDataProviderChanged aus und meldet, welche SepaDataProvider gerade geladen wird.
        /// </summary>
        /// <param name="args">Informationen über den SepaDataProvider, bzw. über die Ausführungsresultate.</param>
        protected virtual void NotifySavingDataProviderChanged(DataProviderChangedEventArgs args)
        {
            EventHandler<DataProviderChangedEventArgs> tmpEvent = SavingDataProviderChangedEvent;
            if (tmpEvent != null)
            {
                tmpEvent(this, args);
            }
        }

        /// <summary>
        /// Löst das Ereignis IbanBicGenerationProgressChanged aus und meldet, welche Banditem gerade verarbeitet wird
        /// und wie der aktuelle Fortschritt ist.
        /// </summary>
        /// <param name="applicationName">Anwendungskurzname</param>
        /// <param name="bankItemOwner">Art des BankItem-Ursprungs</param>
        /// <param name="currentNumber">Nummer des gerade gearbeiteten Banditem</param>
        /// <param name="totalNumbers">Anzahl aller Banditem</param>
        /// <param name="finished">Gibt an, ob die Arbeit an den Banditems bereits abgeschlossen wurde.</param>
        protected virtual void NotifyIbanBicGenerationProgressChanged(string applicationName, BankItemOwner bankItemOwner, int currentNumber, int totalNumbers, bool finished)
        {
            EventHandler<IbanBicGenerationProgressChangedEventArgs> tmpEvent = IbanBicGenerationProgressChangedEvent;
            if (tmpEvent != null)
            {
                tmpEvent(this, new IbanBicGenerationProgressChangedEventArgs(applicationName, bankItemOwner, currentNumber, totalNumbers, finished));
            }
        }

        /// <summary>
        /// Löst das Ereignis BeginSaveData aus und meldet, dass ein Speichern nun erlaubt ist.
        /// </summary>
        protected virtual void NotifyBeginSaveData()
        {
            EventHandler tmpEvent = BeginSaveDataEvent;
            if (tmpEvent != null)
            {
                tmpEvent(this, new EventArgs());
            }
        }

        #endregion
        #region private stuff ====================================================================================

        // generiert die IBAN/BIC-Kombination im Bankitem, soweit möglich und speichert diese je nach enthaltener Kombination
        // in den passenden Ergebnislisten.
        private void GenerateIbanBicForAllBankItems(IBACIbanKonverter converter)
        {
            // The result lists are recreated on each run so that a repeated generation does not
            // keep items from the previous run.
            _bankListIbanBicExistingData = new EnumerableBankList();
            _bankListIbanBicClearResults = new EnumerableBankList();
            _bankListIbanBicUnclearResults = new EnumerableBankList();
            _bankListIbanBicCorrectedResult = new EnumerableBankList();
            _correctedIbanBic.Clear();

            int currentNumber = 0;
            int progressStepCounter = 0;
            foreach (ILannetraCommonSepaDataProvider dataProvider in _dataProviderDictionary.Keys)
            {
                IBankList bankList = _dataProviderDictionary[dataProvider];

                for (int i = 0; i < bankList.Count; i++)
                {
                    IBankItem bankItem = bankList.Item(i);

                    IBACIbanKonverterResponse response;
                    switch (GenerateIbanBic(converter, bankItem, out response))
                    {
                        case IbanBicGenerationResult.AlreadyExists:
                            _bankListIbanBicExistingData.Add(bankItem); break;

                        case IbanBicGenerationResult.Clear:
                            _bankListIbanBicClearResults.Add(bankItem); break;

                        case IbanBicGenerationResult.Corrected:
                            //wichtig! bei Corrections weisen wir die bestehende IBAN/BIC auf jeden Fall zu,
                            //damit im Nachhinein nicht für ungleichwertige Kombinatione Rechnungen erzeugt werden beim Speichern.
                            _bankListIbanBicExistingData.Add(bankItem);
                            _bankListIbanBicCorrectedResult.Add(bankItem);
                            _correctedIbanBic[bankItem] = response;
                            break;

                        // Unclear and any unexpected result, including None, fall into the unclear
                        // group, so every item ends up in at least one list.
                        case IbanBicGenerationResult.Unclear:
                        default:
                            _bankListIbanBicUnclearResults.Add(bankItem); break;
                    }

                    progressStepCounter++;
                    // Progress is reported only once every ten items, reusing the batch-size
                    // constant. For example, 25 items give reports at currentNumber 9 and 19,
                    // followed by the final report at 25.
                    if (progressStepCounter == _bankItemSavingPackageCount)
                    {
                        NotifyIbanBicGenerationProgressChanged(dataProvider.ApplicationName, bankItem.Owner, currentNumber, BankItemTotalCount, false);
                        progressStepCounter = 0;
                    }
                    currentNumber++;
                }
            }

            // Sorting happens after all providers have been processed, so the lists are ordered by
            // owner and then account holder across providers, not in provider order.
            _bankListIbanBicExistingData.Sort(BankItemComparison);
            _bankListIbanBicClearResults.Sort(BankItemComparison);
            _bankListIbanBicUnclearResults.Sort(BankItemComparison);
            _bankListIbanBicCorrectedResult.Sort(BankItemComparison);

            // The final report carries no application name and BankItemOwner.None; subscribers
            // should rely on the finished flag rather than on the name.
            NotifyIbanBicGenerationProgressChanged(String.Empty, BankItemOwner.None, currentNumber, BankItemTotalCount, true);

        }

        // IBAN/BIC in BankItem generieren oder zurückführen
        private static IbanBicGenerationResult GenerateIbanBic(IBACIbanKonverter converter, IBankItem bankItem, out IBACIbanKonverterResponse response)
        {
            response = null;
            if (converter == null)
                throw new ArgumentNullException("converter");

            // An item without an account number or with bank code 0 is never sent to the converter
            // and always lands in the unclear group, even if it already holds an IBAN and BIC.
            if (String.IsNullOrWhiteSpace(bankItem.AccountNumber) || bankItem.BankCode == 0)
                return IbanBicGenerationResult.Unclear;

            // Spaces are stripped because the converter receives account number and bank code as
            // plain digit strings; for example "12 345 678" is passed as "12345678".
            String accountNumber = bankItem.AccountNumber.Replace(" ", "");
            String bankCode = bankItem.BankCode.ToString(CultureInfo.InvariantCulture).Replace(" ", "");

            // Wenn bereits eine ausländische IBAN existiert, nicht beim Konverter nachfragen.
            // (Problem mit ABN-Bank.DE die als .NL gespeichert ist)
            if (!String.IsNullOrWhiteSpace(bankItem.Iban) && !(bankItem.Iban.StartsWith("DE", StringComparison.OrdinalIgnoreCase)))
                return IbanBicGenerationResult.AlreadyExists;

            // The third argument is passed as null; only bank code and account number decide the
            // response.
            IBACIbanKonverterResponse resp = converter.RetrieveIbanAndBic(bankCode, accountNumber, null);
            response = resp;
            // If the converter fails but the item already holds both IBAN and BIC, it is reported
            // as Corrected, so the caller puts it in both the existing and the corrected groups
            // without the values being changed.
            if (!resp.Success)
            {
                if (!String.IsNullOrWhiteSpace(bankItem.Iban) && !String.IsNullOrWhiteSpace(bankItem.Bic))
                {
                    return IbanBicGenerationResult.Corrected;
                }
                return IbanBicGenerationResult.Unclear;
            }

            // When both values are present, the comparison is ordinal and case-sensitive against
            // the trimmed stored values; a difference only in letter case or inner spaces still
            // counts as Corrected. The stored values are not overwritten here.
            if (!String.IsNullOrWhiteSpace(bankItem.Iban) && !String.IsNullOrWhiteSpace(bankItem.Bic))
            {
                if (resp.Iban.Equals(bankItem.Iban.Trim()) && resp.Bic.Equals(bankItem.Bic.Trim()))
                    return IbanBicGenerationResult.AlreadyExists;
                return IbanBicGenerationResult.Corrected;
            }

            // Only this branch and the two below it write to the item, and they write only when
            // every value they need from the converter is non-blank; otherwise the item is left
            // untouched and reported as Unclear.
            if (String.IsNullOrWhiteSpace(bankItem.Iban) && String.IsNullOrWhiteSpace(bankItem.Bic))
            {
                String bic = resp.Bic;
                if (String.IsNullOrWhiteSpace(bic))
                    return IbanBicGenerationResult.Unclear;
                String iban = resp.Iban;
                if (String.IsNullOrWhiteSpace(iban))
                    return IbanBicGenerationResult.Unclear;

                bankItem.Iban = iban;
                bankItem.Bic = bic;
                return IbanBicGenerationResult.Clear;
            }

            // With only the IBAN present, the BIC is filled in only if the stored IBAN matches the
            // converter's IBAN exactly, without trimming; any mismatch leaves the item unchanged
            // as Unclear.
            if (!String.IsNullOrWhiteSpace(bankItem.Iban) && String.IsNullOrWhiteSpace(bankItem.Bic))
            {
                if (bankItem.Iban != resp.Iban)
                    return IbanBicGenerationResult.Unclear;
                String bic = resp.Bic;
                if (String.IsNullOrWhiteSpace(bic))
                    return IbanBicGenerationResult.Unclear;

                bankItem.Bic = bic;
                return IbanBicGenerationResult.Clear;
            }

            // With only the BIC present, the IBAN is filled in only if the stored BIC matches the
            // converter's BIC exactly; otherwise the item stays Unclear.
            if (String.IsNullOrWhiteSpace(bankItem.Iban) && !String.IsNullOrWhiteSpace(bankItem.Bic))
            {
                if (bankItem.Bic != resp.Bic)
                    return IbanBicGenerationResult.Unclear;
                String iban = resp.Iban;
                if (String.IsNullOrWhiteSpace(iban))
                    return IbanBicGenerationResult.Unclear;

                bankItem.Iban = iban;
                return IbanBicGenerationResult.Clear;
            }

            // Cannot be reached, because the four branches above cover every combination of blank
            // and non-blank IBAN and BIC; it remains so that every path returns a value.
            return IbanBicGenerationResult.Unclear;
        }

        // baut zusätzliche Listen auf, die die IBAN-/BIC-Ergebnisbanditems enthalten, die bereits in der DB zurückgeschrieben wurden und die nicht.
        private void CreateSavedAndNotSavedLists()
        {
            _bankListGeneratedAndSavedData = new EnumerableBankList();
            _bankListGeneratedButNotSavedData = new EnumerableBankList();
            _bankListCorrectedAndSavedData = new EnumerableBankList();
            _bankListCorrectedButNotSavedData = new EnumerableBankList();

            foreach (IBankItem bankItem in _bankListIbanBicClearResults)
            {
                if (bankItem.MarkedForSaving)
                    _bankListGeneratedAndSavedData.Add(bankItem);
                else
                    _bankListGeneratedButNotSavedData.Add(bankItem);
            }

            foreach (IBankItem bankItem in _bankListIbanBicCorrectedResult)
            {
                if (bankItem.MarkedForSaving)
                    _bankListCorrectedAndSavedData.Add(bankItem);
                else
                    _bankListCorrectedButNotSavedData.Add(bankItem);
            }
        }

        // löscht vorhandene Inhalte in den internen gespeicherten und nicht gespeicherten Listen
        private void ResetSavedAndNotSavedLists()
        {
            if (_bankListGeneratedAndSavedData != null)
                _bankListGeneratedAndSavedData.Clear();
            if (_bankListGeneratedButNotSavedData != null)
                _bankListGeneratedButNotSavedData.Clear();
            if (_bankListCorrectedAndSavedData != null)
                _bankListCorrectedAndSavedData.Clear();
            if (_bankListCorrectedButNotSavedData != null)
                _bankListCorrectedButNotSavedData.Clear();

            _bankListGeneratedAndSavedData = null;
            _bankListGeneratedButNotSavedData = null;
            _bankListCorrectedAndSavedData = null;
            _bankListCorrectedButNotSavedData = null;
        }

        // Simple comparison for bankitems (sort by owner, account holder (Case sensitive))
        private static int BankItemComparison(IBankItem item1, IBankItem item2)
        {
            // Items are ordered first by owner enum value, then by account holder using the
            // current culture.
            if (item1.Owner != item2.Owner)
                return item1.Owner.CompareTo(item2.Owner);

            return String.Compare(item1.Accountholder, item2.Accountholder, System.StringComparison.CurrentCulture);
        }

        // prüft, ob auf ein BankItem aus Sicht des ScCore Zugriff genommen werden darf, basierend auf ApplicationShortName
        // und bei LRW und CAS, ob diese Anwendungen bezogen auf den ausgewählten Mandanten in den Mandanteneigenschaften freigegchaltet sind.
        private bool CanSepaDataProviderBeUsed(SepaDataProviderPlugInExtension plugInExt)
        {
            // A provider qualifies only if its context matches the current session's context or is
            // the literal "All", which is compared case-sensitively.
            if (plugInExt.ContextName != Tallatix.BusinessComponents.Core.Objects.SessionInstance.Instance.ContextName &&
                plugInExt.ContextName != "All")
                return false;

            if (String.IsNullOrEmpty(plugInExt.ApplicationShortName))
                return false;

            // For LFO or FRAME, the FRAMEWORK and LFO providers are always used, and any other
            // provider is used only if its application is enabled for the company; every other
            // application name only uses the provider whose name matches its own, compared
            // case-insensitively.
            if (_applicationShortName.ToUpperInvariant() == "LFO" || _applicationShortName.ToUpperInvariant() == "FRAME")
            {
                if (plugInExt.ApplicationShortName.ToUpperInvariant() == "FRAMEWORK" || plugInExt.ApplicationShortName.ToUpperInvariant() == "LFO")
                    return true;
                else
                {
                    ICompanyManager comMng = SessionInstance.Instance.GetManager<ICompanyManager>();

                    return comMng.IsApplicationEnabled(plugInExt.ApplicationShortName);
                }
            }
            return _applicationShortName.ToUpperInvariant() == plugInExt.ApplicationShortName.ToUpperInvariant();
        }

        // Sammelt die SepaDataProvider ein, die bezogen auf den jeweiligen Mandanten und die Anwendung berücksichtigt werden sollen.
        private List<ILannetraCommonSepaDataProvider> CollectDataProvider(String currentCompanyName)
        {
            List<ILannetraCommonSepaDataProvider> dataProviderList = new List<ILannetraCommonSepaDataProvider>();

            Tallatix.BusinessComponents.Core.Objects.SessionInstance sessInst = Tallatix.BusinessComponents.Core.Objects.SessionInstance.Instance;
            Hmg.Core.Components.IKernel kernel = sessInst.Kernel;
            Hmg.Core.Components.Fragments.IRegistry registry = kernel[typeof(Hmg.Core.Components.Fragments.IRegistry)] as Hmg.Core.Components.Fragments.IRegistry;
            if (registry != null)
            {
                Hmg.Core.Components.Fragments.Config.ExtensionPoint plugInPoint = registry.GetExtensionPoint("Lannetra.Common.Sepa.DataProviderPlugIn");
                if (plugInPoint != null)
                {
                    foreach (SepaDataProviderPlugInExtension plugInExt in plugInPoint.Extenders)
                    {
                        if (CanSepaDataProviderBeUsed(plugInExt))
                        {
                            // The cast throws InvalidCastException if the registered component
                            // does not implement the provider interface.
                            object comp = kernel[plugInExt.ComponentName];

                            ILannetraCommonSepaDataProvider dataProvider = (ILannetraCommonSepaDataProvider)comp;

                            // The company and application are set on the provider before LoadData
                            // is called, which happens later in LoadAllData.
                            dataProvider.ActiveCompanyName = currentCompanyName;
                            dataProvider.ActiveApplicationShortName = _applicationShortName;
                            dataProviderList.Add(dataProvider);
                        }
                    }
                }
            }
            return dataProviderList;
        }

        private static void DisposeSepaDataProvider(ILannetraCommonSepaDataProvider sepaDataProvider)
        {
            IDisposable disp = sepaDataProvider as IDisposable;
            if (disp != null)
                disp.Dispose();
        }

        #endregion  

        #region implementation of abstract base class

        /// <summary>
        /// Disposes the object and all composites.
        /// </summary>
        public void Dispose()
        {
            // Dispose all managed and unmanaged resources.
            Dispose(true);
            // Take yourself off the Finalization queue to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the object is explicitly called and managed resources (and possibly
        /// unmanaged resources) get disposed if necessary.  
        /// If disposing equals false, the object is finalized by the runtime and only unmanaged resources 
        /// have to be disposed here.
        /// If any objects, that this object owns, have a Dispose() method, call the Dispose methods from with in the
        /// if (_disposed == false) block.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed == false)
            {
                // If disposing equals true, dispose all managed and unmanaged resources.
                if (disposing)
                {
                    // Only providers that are still in the dictionary are disposed here; those
                    // without items were already disposed during loading.
                    foreach (ILannetraCommonSepaDataProvider dataProvider in _dataProviderDictionary.Keys)
                    {
                        DisposeSepaDataProvider(dataProvider);
                    }
                    _dataProviderDictionary.Clear();
                }
                // Now dispose unmanaged resources here. (no unmanaged resources yet)
                _disposed = true;
            }
        }

        // wirft Objectdisposed, wenn Zugriffe auf das Objekt nach dem Dispose noch folgen
        protected void CheckIfObjectIsDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(this.GetType().ToString());
            }
        }

        #endregion
    }
}
