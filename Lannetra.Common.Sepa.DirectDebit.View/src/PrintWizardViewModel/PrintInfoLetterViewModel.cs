/*
 * Drives the wizard page that lists non-B2B direct-debit mandates of contacts, lets the user tick
 * rows, and exports the ticked ones to a Word info letter. LoadData initializes the repository
 * once, maps contacts and their mandates into GridDataItem rows, and subscribes to each row's
 * change notifications. Row changes, the select-all checkbox and the grid filter flag all feed one
 * selection state: HasMandateListSelectedEntries, SelectAllChecked and SelectAllEnabled are
 * recomputed from how many rows are selected. Export collects the selected mandates and their
 * distinct contacts, hands them to the base class export, and on success stamps a print status on
 * each selected row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.Model.ExportPrint;
using Lannetra.Common.Sepa.DirectDebit.View.Properties;

using Tallatix.Common.Exceptions.Presentation;

namespace Lannetra.Common.Sepa.DirectDebit.View.PrintWizardViewModel
{
    internal class PrintInfoLetterViewModel : PrintWizardViewModelBase
    {
        #region private variables
        private bool _selectAllEnabled = true;
        private ObservableCollection<GridDataItem> _mandateCollection;
        private bool _hasMandateListSelectedEntries;
        private bool _selectAllChecked;
        private bool _gridFilterActivated;
        #endregion
        #region constructors
        /// <summary>
        /// Only texts and the loaded flag are prepared here; MandateCollection stays null until
        /// LoadData runs.
        /// </summary>
        internal PrintInfoLetterViewModel(PrintWizardRepository repository)
        {
            WizardRepository = repository;
            OwnCompanyInfoData = repository.CompanyInfo;
            InitViewModel();
        }
        #endregion
        #region public properties
        public ObservableCollection<GridDataItem> MandateCollection
        {
            get { return _mandateCollection; }
            private set { _mandateCollection = value; OnPropertyChanged("MandateCollection"); }
        }

        public string HeaderDescriptionText { get; private set; }

        public string PageDescriptionText1 { get; private set; }

        public string PageDescriptionText2 { get; private set; }

        /// <summary>
        /// A true value is accepted only while no filter is active and the list has rows; otherwise
        /// the field is forced to false, though the change notification is still raised.
        /// </summary>
        public bool SelectAllEnabled
        {
            get { return _selectAllEnabled; }
            set
            {
                if (value != _selectAllEnabled)
                {
                    if (GridFilterActivated || !HasMandateListEntries)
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
        /// The row loop runs only on a mismatch: unchecking while every row is selected clears all
        /// rows, and checking while some row is unselected selects all. With 5 rows all selected,
        /// deselecting one row makes OnGridItemChanged count 4 and set this to false; 4 &lt; 5 with
        /// false matches neither case, so the other 4 rows keep their selection.
        /// </summary>
        public bool SelectAllChecked
        {
            get { return _selectAllChecked; }
            set
            {
                if (value != _selectAllChecked)
                {
                    _selectAllChecked = value;
                    var numberOfSelectedRows = MandateCollection.Count(x => x.Selected);

                    if ((numberOfSelectedRows == MandateCollection.Count && !_selectAllChecked) || (numberOfSelectedRows < MandateCollection.Count && _selectAllChecked))
                    {
                        SelectAll(_selectAllChecked);
                    }

                    OnPropertyChanged("SelectAllChecked");
                }
            }
        }

        /// <summary>
        /// Returns false both before LoadData, when the collection is null, and when it is empty.
        /// </summary>
        public bool HasMandateListEntries
        {
            get 
            {
                if (MandateCollection == null) return false;
                return MandateCollection.Count > 0; 
            }
        }

        public bool HasMandateListSelectedEntries
        {
            get { return _hasMandateListSelectedEntries; }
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
        /// Any change of the filter state clears every row's selection and the select-all checkbox.
        /// SelectAllEnabled is assigned after the field is updated, so turning the filter on forces
        /// it to false through its setter.
        /// </summary>
        public bool GridFilterActivated
        {
            get { return _gridFilterActivated; }
            set
            {
                if (value != _gridFilterActivated)
                {
                    _gridFilterActivated = value;
                    SelectAll(false);
                    SelectAllEnabled = !value;
                    SelectAllChecked = false;
                    OnPropertyChanged("GridFilterActivated");
                }
            }
        }

        public bool AllDataLoadedAndInitialized
        {
            get; private set;
        }
        #endregion
        #region public methods
        /// <summary>
        /// Entries that are not GridDataItem are skipped; each row's Selected change reaches
        /// OnGridItemChanged through its subscription.
        /// </summary>
        public void ToggleSelectionStateOfAllSelectedRows(IList<object> itemList, bool selectState)
        {
            foreach (var item in itemList)
            {
                var selectedItem = item as GridDataItem;
                if (selectedItem != null)
                    selectedItem.Selected = selectState;
            }
        }

        public void ExportToWordTemplate1()
        {
            OpenXmlExportToWord(DocumentTemplate.Basic1Internal);
        }

        public void ExportToWordTemplate2()
        {
            OpenXmlExportToWord(DocumentTemplate.Basic2Internal);
        }

        /// <summary>
        /// The repository is initialized only on the first call, but the grid is rebuilt on every
        /// call, so earlier row selections and print statuses are replaced by fresh items.
        /// </summary>
        public void LoadData()
        {
            if (!AllDataLoadedAndInitialized)
            {
                WizardRepository.InitializePrintData();
                AllDataLoadedAndInitialized = WizardRepository.AllDataAreLoadedAndInitialized;
            }

            var mappedCollection = MapToGridDataItem();
            MandateCollection = new ObservableCollection<GridDataItem>(mappedCollection);
            HasMandateListSelectedEntries = false;
            SelectAllChecked = false;
        }
        #endregion
        #region private methods
        private void InitViewModel()
        {
            HeaderDescriptionText = Resources.PageInfoLetterHeaderDescription;
            PageDescriptionText1 = Resources.PageInfoLetterPageDescription1;
            PageDescriptionText2 = Resources.PageInfoLetterPageDescription2;
            AllDataLoadedAndInitialized = WizardRepository.AllDataAreLoadedAndInitialized;
        }

        /// <summary>
        /// Builds one row per mandate of each listed contact, skipping null mandates and mandates
        /// of type B2B. A contact with no matching mandate produces no row.
        /// </summary>
        private IList<GridDataItem> MapToGridDataItem()
        {
            var rvalue = new List<GridDataItem>();

            foreach (KeyValuePair<int, IContactItem> contact in WizardRepository.ContactList)
            {
                var itmMandatesForContact = WizardRepository.MandateList.Where(mandate => mandate.ContactId == contact.Value.Id);

                foreach (var mandateOfContact in itmMandatesForContact)
                {
                    if (mandateOfContact != null && mandateOfContact.Type != MandateSepaType.B2B)
                    {
                        var item = new GridDataItem
                        {
                            ContactId = contact.Value.Id,
                            ContactNumber = contact.Value.Number,
                            CompanyName = contact.Value.CompanyName,
                            FirstName = contact.Value.FirstName,
                            LastName = contact.Value.LastName,
                            MandateNumber = mandateOfContact.Number,
                            Status = MandateStateNameByType(mandateOfContact.State),
                            CreatedDate = mandateOfContact.Created
                        };
                        // This subscription is what keeps the selection flags and the select-all
                        // checkbox in step with per-row clicks.
                        item.PropertyChanged += OnGridItemChanged;
                        rvalue.Add(item);
                    }
                }

            }
            return rvalue;
        }

        /// <summary>
        /// Recounts selected rows on every Selected change. Any selected row enables printing, and
        /// the select-all checkbox mirrors whether all rows are selected.
        /// </summary>
        private void OnGridItemChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Selected"))
            {
                // check for enable and disable the print button
                var numberOfSelectedRows = MandateCollection.Count(x => x.Selected);
                HasMandateListSelectedEntries = numberOfSelectedRows > 0;

                SelectAllChecked = numberOfSelectedRows == MandateCollection.Count;
            }
        }

        /// <summary>
        /// Iterates MandateCollection, so it needs LoadData to have run first.
        /// </summary>
        private void SelectAll(bool selectAll)
        {
            foreach (var item in MandateCollection)
            {
                item.Selected = selectAll;
            }
        }

        /// <summary>
        /// Rows are matched back to repository mandates by mandate number plus contact id, so equal
        /// numbers under different contacts stay apart.
        /// </summary>
        private void OpenXmlExportToWord(DocumentTemplate documentTemplate)
        {
            // Get all selected mandates
            var selectedMandates = MandateCollection.Where(mandateItem => mandateItem.Selected);

            IList<IMandateItem> mandateSelectedList = new List<IMandateItem>();
            IList<IContactItem> contactSelectedList = new List<IContactItem>();

            foreach (var gridDataItem in selectedMandates)
            {
                // select mandates and contacts
                var mandate = WizardRepository.MandateList.FirstOrDefault(
                        item => item.Number == gridDataItem.MandateNumber && item.ContactId == gridDataItem.ContactId);
                mandateSelectedList.Add(mandate);

                var contact = WizardRepository.ContactList[gridDataItem.ContactId];
                // A contact with several selected mandates is passed to the export once, while
                // every selected mandate is added.
                if (!contactSelectedList.Contains(contact))
                {
                    contactSelectedList.Add(contact);
                }
            }

            // create template data sources for OpenXmlExport
            var templateDataSources = CreateTemplateDataSources(contactSelectedList, mandateSelectedList, WizardRepository.CreditorIdentifier);

            // export to word
            var result = ExportToWord(documentTemplate, templateDataSources, WizardRepository.BusinessLogic.ApplicationShortName);

            // if export was successful - update status
            if (result)
            {
                // Statuses are written only when the export reports success; rows that were not
                // selected keep their previous status.
                foreach (var item in MandateCollection)
                {
                    if (item.Selected)
                    {
                        switch (documentTemplate)
                        {
                            case DocumentTemplate.Basic1Internal:                            
                                item.PrintStatus = "Infobrief I gedruckt";
                                break;
                            case DocumentTemplate.Basic2Internal:
                                item.PrintStatus = "Infobrief II gedruckt";
                                break;
                            // Only the two templates passed by the public export methods reach
                            // this switch, and it runs after the export has already finished.
                            default:
                                throw new ArgumentOutOfRangeException("documentTemplate");
                        }
                    }
                }
            }
        }
        #endregion
        
    }
}
