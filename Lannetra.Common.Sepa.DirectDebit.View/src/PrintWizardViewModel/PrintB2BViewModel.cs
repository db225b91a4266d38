using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.Model.ExportPrint;
using Lannetra.Common.Sepa.DirectDebit.View.Properties;

namespace Lannetra.Common.Sepa.DirectDebit.View.PrintWizardViewModel
{
    /// <summary>
    /// Print wizard page listing the B2B mandates of contacts with bank details; selected rows are
    /// exported to the word-processor template and marked as printed.
    /// </summary>
    internal class PrintB2BViewModel : PrintWizardViewModelBase
    {

        private ObservableCollection<GridDataItem> _mandateCollection;

        private bool _hasMandateListSelectedEntries;
        private bool _selectAllChecked;
        private bool _selectAllEnabled = true;
        private bool _gridFilterActivated;

        public PrintB2BViewModel(PrintWizardRepository repository)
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
        public string PageDescriptionText1 { get; private set; }

        /// <summary>
        /// Beschreibender Text auf der Seite
        /// </summary>
        public string PageDescriptionText2 { get; private set; }

        /// <summary>
        /// Diese Property dient zur Steuerung der Markierung aller Zeilen im Grid
        /// Die Action wird vom Wert der Property abhängig gemacht
        /// Ist in allen Zeilen Selected = True, muss SelectAllChecked = true
        /// Ist in allen Zeilen Selected = False, muss SelectAllChecked = false
        /// </summary>
        public bool SelectAllEnabled
        {
            get
            {
                return _selectAllEnabled;
            }
            set
            {
                if (value != _selectAllEnabled)
                {
                    // While a filter is active or the grid is empty, this stays false whatever
                    // value is assigned.
                    if (GridFilterActivated || HasMandateListEntries == false)
                    {
                        _selectAllEnabled = false;
                    }
                    else
                    {
                        _selectAllEnabled = value;
                    }
                    OnPropertyChanged("SelectAllEnabled");
                }
            }
        }

        /// <summary>
        /// Diese Bit dient zur Anzeige ob alle Zeilen bereits manuell angeklickt wurden, oder alle zusätzlich markiert werden soll
        /// wenn Alle vorhandenen Zeilen in Selected auf True gesetzt werden, muss dieses Bit auf true gesetzt werden
        /// wenn nur eine Zeile in Selected aus True gesetzt wird, muss dieses Bit auf False gesetzt werden
        /// </summary>
        public bool SelectAllChecked
        {
            get
            {
                return _selectAllChecked;
            }
            set
            {
                if (value != _selectAllChecked)
                {
                    _selectAllChecked = value;
                    // Counts over the whole collection, including rows hidden by a filter.
                    int selectedItemsCount = MandateCollection.Count(x => x.Selected);

                    // Rows are only bulk-changed when the checkbox disagrees with them, so the
                    // change coming from OnGridItemChanged does not undo a single click: with 3 of
                    // 4 rows selected, unchecking leaves those 3 as they are.
                    if ((selectedItemsCount == MandateCollection.Count && _selectAllChecked == false) ||
                        (selectedItemsCount < MandateCollection.Count && _selectAllChecked))
                    {
                        SelectAll(_selectAllChecked);
                    }

                    OnPropertyChanged("SelectAllChecked");
                }
            }
        }

        /// <summary>
        /// indiziert ob Mandantenliste mit Mandatssätzen vorhanden ist
        /// </summary>
        public bool HasMandateListEntries
        {
            get
            {
                return MandateCollection != null && MandateCollection.Count > 0;
            }
        }

        /// <summary>
        /// indiziert ob Mandantenliste mit Selektierten Sätzen vorhanden ist
        /// </summary>
        public bool HasMandateListSelectedEntries
        {
            get
            {
                return _hasMandateListSelectedEntries;
            }
            private set
            {
                if (value != _hasMandateListSelectedEntries)
                {
                    _hasMandateListSelectedEntries = value;
                    OnPropertyChanged("HasMandateListSelectedEntries");
                }
            }
        }

        /// <summary>
        /// Indicator für einen aktiven Spaltenfilter im Raster
        /// </summary>
        public bool GridFilterActivated
        {
            get
            {
                return _gridFilterActivated;
            }
            set
            {
                if (value != _gridFilterActivated)
                {
                    _gridFilterActivated = value;

                    // Rows that were selected before filtering would be hidden but still printed,
                    // so every selection is cleared when the filter switches on or off.
                    SelectAll(false);
                    SelectAllEnabled = !value;
                    SelectAllChecked = false;

                    OnPropertyChanged("GridFilterActivated");
                }
            }
        }

        /// <summary>
        /// Für das Mandantenlistenraster wird als ObservableCollection verwendet.
        /// Wenn die AddressFieldMapping.MandateList initialisiert wird, dann soll die ObservableCollection auch neu instanziert werden.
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

        /// <summary>
        /// Übernimmt den Status aus dem SelectedState der rasterzeile in die
        /// Property-Info des Datenobjektes 
        /// </summary>
        /// <param name="itemList">Rasterselektion mit gehalt</param>
        /// <param name="selectState">selektierte Zeilen</param>
        public void ToggleSelectionStateOfAllSelectedRows(IList<object> itemList, bool selectState)
        {
            // Non-grid items in the selection are skipped silently.
            foreach (var itemObj in itemList)
            {
                var item = itemObj as GridDataItem;
                if (item != null)
                {
                    item.Selected = selectState;
                }
            }
        }

        /// <summary>
        /// Initialisiert das Datasource-Raster für die Eingabe der Referenznummer
        /// </summary>
        public void LoadData()
        {
            var dataSource = MapToGridDataItem();
            // Each row is subscribed to during mapping, so a reload builds new rows and
            // subscriptions; the old rows keep their handlers.
            MandateCollection = new ObservableCollection<GridDataItem>(dataSource);
            HasMandateListSelectedEntries = false;
            SelectAllChecked = false;
        }

        /// <summary>
        /// Übergibt die Daten der gewählten Sätze dem Word-Dokumentexport
        /// </summary>
        public void ExportToWordTemplate()
        {
            var selectedItems = MandateCollection.Where(mandateItem => mandateItem.Selected);
            var mandateItemList = new List<IMandateItem>();
            var contactItemList = new List<IContactItem>();

            foreach (var gridDataItem in selectedItems)
            {
                var item = gridDataItem;
                // Matched on number and contact; if nothing matches, a null is added to the list.
                var mandateItem = WizardRepository.MandateList.Where(
                    mandateListItem => mandateListItem.Number == item.MandateNumber &&
                                       mandateListItem.ContactId == item.ContactId).FirstOrDefault();

                mandateItemList.Add(mandateItem);
                // Throws KeyNotFoundException if the contact is missing, though rows are only
                // built from ContactList keys.
                var contactItem = WizardRepository.ContactList[gridDataItem.ContactId];
                // A contact with several selected mandates is passed to the template only once.
                if (!contactItemList.Contains(contactItem))
                {
                    contactItemList.Add(contactItem);
                }
            }

            var templateDataSources = CreateTemplateDataSources(contactItemList, mandateItemList, WizardRepository.CreditorIdentifier);
            // Rows are only marked as printed when the export reports success.
            var success = ExportToWord(DocumentTemplate.B2BExternal, templateDataSources, WizardRepository.BusinessLogic.ApplicationShortName);

            if (success)
            {
                foreach (GridDataItem gridDataItem in MandateCollection)
                {
                    if (gridDataItem.Selected)
                    {
                        gridDataItem.PrintStatus = "Gedruckt";
                    }
                }
            }
        }

        #region Mapping

        /// <summary>
        /// Erzeugt eine Liste mit MandateCollectionDataItem für die Benutzersicht als Rasterobjekte
        /// </summary>
        /// <returns>Aufbereitete Mandantendaten für das Raster</returns>
        private IList<GridDataItem> MapToGridDataItem()
        {
            var gridDataItems = new List<GridDataItem>();

            foreach (var contact in WizardRepository.ContactList)
            {
                var mandateItems =
                    WizardRepository.MandateList.Where(mandate => mandate.ContactId == contact.Value.Id);

                foreach (var mandateItem in mandateItems)
                {
                    // Mandates of type NoMandate never get a grid row.
                    if (mandateItem != null && mandateItem.Type != MandateSepaType.NoMandate)
                    {
                        var item = new GridDataItem
                                       {
                                           ContactId = contact.Value.Id,
                                           ContactNumber = contact.Value.Number,
                                           CompanyName = contact.Value.CompanyName,
                                           FirstName = contact.Value.FirstName,
                                           LastName = contact.Value.LastName,
                                           MandateNumber = mandateItem.Number,
                                           Status = MandateStateNameByType(mandateItem.State),
                                           CreatedDate = mandateItem.Created
                                       };

                        item.PropertyChanged += OnGridItemChanged;
                        gridDataItems.Add(item);
                    }
                }
            }

            return gridDataItems;
        }

        private void OnGridItemChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Selected"))
            {
                int numSelected = MandateCollection.Count(x => x.Selected);
                HasMandateListSelectedEntries = numSelected > 0;
                // Selecting the last row by hand checks the header box; unselecting one row clears
                // it without clearing the rest (see the SelectAllChecked setter).
                SelectAllChecked = numSelected == MandateCollection.Count;
            }
        }

        #endregion
        #region Helperfunctions

        private void InitViewModel()
        {
            HeaderDescriptionText = Resources.PageB2BHeaderDescription;
            PageDescriptionText1 = Resources.PageB2BPageDescription1;
            PageDescriptionText2 = Resources.PageB2BPageDescription2;
        }

        private void SelectAll(bool selectAll)
        {
            foreach (var item in MandateCollection)
            {
                item.Selected = selectAll;
            }
        }

        #endregion
    }

}
