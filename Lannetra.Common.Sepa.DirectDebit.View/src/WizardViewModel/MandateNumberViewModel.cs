using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer;
using Lannetra.Common.Sepa.DirectDebit.View.Properties;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel
{
    /// <summary>
    /// View model for the wizard page where a unique mandate reference number is entered per
    /// contact; it edits numbers in the grid and writes them back to the repository's mandates only
    /// in WriteData.
    /// </summary>
    internal class MandateNumberViewModel : WizardViewModelBase
    {
        private ObservableCollection<GridDataItem> _mandateCollection;

        #region Interface for the ViewModel

        internal MandateNumberViewModel(WizardRepository repository)
        {
            WizardRepository = repository;
            OwnCompanyInfoData = repository.CompanyInfo;
            InitViewModel();
        }

        /// <summary>
        /// Beschreibender Text für den Bereich über dem Raster
        /// </summary>
        public string HeaderDescriptionText { get; private set; }

        /// <summary>
        /// Beschreibender Text auf der Seite
        /// </summary>
        public string PageDescriptionText { get; private set; }

        /// <summary>
        /// Indicator für Bearbeiten des Rasters / Eingabe Feld
        /// </summary>
        public bool InvalidMandateNumber { get; set; }



        /// <summary>
        /// Prüft das Mandatsreferenznummer 
        /// </summary>
        /// <param name="mandateNumber"></param>
        /// <param name="contactId"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool ValidateMandateNumber(string mandateNumber, int contactId, out string errorMessage)
        {
            // Starts empty so callers always get a non-null message; it is only filled when a
            // check fails.
            errorMessage = string.Empty;
            // Checks run from cheapest to broadest: character rules first, then the database, then
            // the other grid rows, and the first failure wins.
            if (!MandateBusinessRules.ValidateMandateNumber(mandateNumber))
            {
                errorMessage = Resources.Error_MandateValue_InvalidChars;
                return false;
            }

            // Only the stored numbers are checked here; a number that is being edited but not
            // written yet is caught by the grid check below.
            if (WizardRepository.BusinessLogic.DataAccess.MandateNumberExist(mandateNumber))
            {
                errorMessage = Resources.Error_MandateValue_ExistsInDatabase;
                return false;
            }

            // The row's own contact is excluded so a row never collides with itself; any other row
            // with the same number fails, even if both were typed in this session.
            if (MandateCollection.Where(c => c.MandateNumber == mandateNumber && c.ContactId != contactId).FirstOrDefault() != null)
            {
                errorMessage = Resources.Error_MandateValue_ExistsInGrid;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Initialisiert das Datasource-Raster für die Eingabe der Referenznummer
        /// </summary>
        public void LoadData()
        {
            var dataSource = MapToGridDataItem();
            MandateCollection = new ObservableCollection<GridDataItem>(dataSource);
        }

        /// <summary>
        /// Daten in den WizardRepository anlegen
        /// </summary>
        /// <param name="validate"></param>
        /// <returns></returns>
        public bool WriteData(bool validate)
        {
            string errorMessage;
            // Passing false skips all checks and writes the grid as it is, invalid numbers
            // included.
            if (validate)
            {
                foreach (GridDataItem item in MandateCollection)
                {
                    // Stops at the first invalid row and drops its message, so nothing is mapped
                    // back when any row fails.
                    if (!ValidateMandateNumber(item.MandateNumber, item.ContactId, out errorMessage))
                    {
                        return false;
                    }
                }
            }

            // Only runs after every row has passed (or validation was skipped); it changes the
            // repository's mandate objects in place.
            MapToMandateItem();
            return true;
        }


        /// <summary>
        /// Für das MandatNumber-Raster wird als ObservableCollection verwendet.
        /// Wenn die MandatNumberViewModel.MandateCollection initialisiert wird, dann soll die ObservableCollection auch neu instanziert werden.
        /// Die einzelnen Objekte müssen so auch neu instanziert werden.
        /// </summary>
        public ObservableCollection<GridDataItem> MandateCollection
        {
            get
            {
                return _mandateCollection;
            }
            private set
            {
                _mandateCollection = value;
                OnPropertyChanged("MandateCollection");
            }
        }


        #endregion

        #region Mapping Operations

        /// <summary>
        /// Erzeugt eine Liste mit MandateSerialNumberDataItem für die Benutzersicht als Rasterobjekte
        /// </summary>
        /// <returns>Aufbereitete Mandantendaten für das Raster</returns>
        private IList<GridDataItem> MapToGridDataItem()
        {
            var gridDataItems = new List<GridDataItem>();

            foreach (var contact in WizardRepository.ContactList)
            {
                IMandateItem mandate;
                // TryGetValue leaves mandate null when the contact has none, so contacts without a
                // mandate get no grid row.
                WizardRepository.MandateList.TryGetValue(contact.Value.Id, out mandate);
                if (mandate != null) //Wird nicht im PrintWizard ausgeführt. Dort wird nach einen SEPA-Mandat gesucht!
                {
                    var item = new GridDataItem
                                   {
                                       ContactId = contact.Value.Id,
                                       ContactNumber = contact.Value.Number,
                                       CompanyName = contact.Value.CompanyName,
                                       FirstName = contact.Value.FirstName,
                                       LastName = contact.Value.LastName,
                                       MandateNumber = mandate.Number,
                                       MandateType = MandateSepaTypeNameByType(mandate.Type)
                                   };
                    gridDataItems.Add(item);
                }
            }
            return gridDataItems;
        }

        private void MapToMandateItem()
        {

            foreach (var item in MandateCollection)
            {
                IMandateItem mandate;
                // TryGetValue ist performanter als ContainsKey + Item
                if (WizardRepository.MandateList.TryGetValue(item.ContactId, out mandate))
                {
                    // The grid keeps only a copy of the number, so without this write-back the
                    // edits never reach the mandate objects.
                    mandate.Number = item.MandateNumber;
                }
            }
        }

        #endregion


        #region Helperfunctions

        /// <summary>
        /// Texts are set once in the constructor and never change afterwards.
        /// </summary>
        private void InitViewModel()
        {
            HeaderDescriptionText = Resources.PageMandateNumberHeaderDescription;
            PageDescriptionText = Resources.PageMandateNumberPageDescription;
        }


        #endregion
    }

}
