/*
 * Provides the data for the contact overview grid. LoadData loads contacts and mandates through
 * the shared WizardRepository once, then builds one GridDataItem per contact, taking mandate
 * values by contact id or default COR1 values when there is no mandate. Row selection changes flow
 * back through OnGridItemChanged into the select-all and has-selection flags, while
 * GridFilterActivated clears the selection and disables select-all. ToggleMandateType switches the
 * type of the selected rows and reports to the repository whether any B2B mandate remains.
 * WriteData copies row values back into existing mandates and then empties Contacts, so LoadData
 * must be called again before the grid is used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.View.Properties;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel
{
    internal class OverviewViewModel : WizardViewModelBase
    {
        #region Fields

        private ObservableCollection<GridDataItem> _contactsCollection;
        private bool _existsMandatesWithB2B;
        private bool _hasContacListSelectedEntries;
        /// <summary>
        /// Starts true, although the setter would force false while there are no rows or a filter
        /// is active.
        /// </summary>
        private bool _selectAllEnabled = true;
        private bool _selectAllChecked;
        private bool _gridFilterActivated;

        #endregion
        #region Constructor

        internal OverviewViewModel(WizardRepository repository)
        {
            WizardRepository = repository;

            // The company info is read from the repository once, when the view model is built.
            OwnCompanyInfoData = repository.CompanyInfo;

            InitViewModel();
        }

        private void InitViewModel()
        {
            HeaderDescriptionText = Resources.PageOverviewHeaderDescription;
            PageDescriptionText = Resources.PageOverviewPageDescription;
            // This is a snapshot of the repository flag; LoadData refreshes it after loading.
            AllDataLoadedAndInitialized = WizardRepository.AllDataAreLoadedAndInitialized;
        }

        private IList<GridDataItem> MapToGridDataItem()
        {
            IList<GridDataItem> dataItemsList = new List<GridDataItem>();
            foreach (var contactItem in WizardRepository.ContactList)
            {
                IMandateItem mandateItem;
                // Contacts and mandates are matched by contact id; a contact without a mandate
                // gets default values below.
                var mandateItemExists = WizardRepository.MandateList.TryGetValue(contactItem.Value.Id, out mandateItem);

                var item = new GridDataItem
                               {
                                   ContactId = contactItem.Value.Id,
                                   Selected = false,
                                   ContactNumber = contactItem.Value.Number,
                                   CompanyName = contactItem.Value.CompanyName,
                                   FirstName = contactItem.Value.FirstName,
                                   LastName = contactItem.Value.LastName,
                                   City = contactItem.Value.City,
                                   MandateType =
                                       mandateItemExists
                                           ? MandateSepaTypeNameByType(mandateItem.Type)
                                           : MandateSepaTypeNameByType(MandateSepaType.Cor1),
                                   MandateState =
                                       mandateItemExists ? mandateItem.State : MandateState.ToBeIssued,
                                   MandateValidUntil =
                                       mandateItemExists ? mandateItem.ValidUntil : DateTime.Now.AddMonths(36).Date,
                                   MandateReception = mandateItemExists ? mandateItem.Reception : DateTime.Now.Date
                               };

                // Each row reports its changes here, so selection counts stay current without the
                // grid having to notify.
                item.PropertyChanged += OnGridItemChanged;

                dataItemsList.Add(item);
            }

            return dataItemsList;
        }

        private void MapToMandateItem()
        {
            foreach (var dataItem in Contacts)
            {
                IMandateItem mandateItem;
                // Only contacts that already have a mandate are written back; rows without one are
                // not turned into new mandates here.
                if (WizardRepository.MandateList.TryGetValue(dataItem.ContactId, out mandateItem))
                {
                    // The grid holds the type as a display name, so it is converted back to the
                    // enum.
                    mandateItem.Type = MandateSepaTypeByName(dataItem.MandateType);
                    mandateItem.State = dataItem.MandateState;
                    mandateItem.ValidUntil = dataItem.MandateValidUntil;
                    mandateItem.Reception = dataItem.MandateReception;
                }
            }
        }

        private void OnGridItemChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to Selected are handled. For example, with 3 of 5 rows selected,
            // HasContacListSelectedEntries becomes true and SelectAllChecked false.
            if (e.PropertyName.Equals("Selected"))
            {
                int countOfSelectedItems = Contacts.Count(x => x.Selected);
                HasContacListSelectedEntries = countOfSelectedItems > 0;
                SelectAllChecked = countOfSelectedItems == Contacts.Count;
            }
        }

        private void SelectAll(bool selectAll)
        {
            foreach (var item in Contacts)
            {
                // Each assignment raises OnGridItemChanged, so after the last row changes the
                // counts and SelectAllChecked agree with the rows.
                item.Selected = selectAll;
            }
        }
        #endregion

        #region Properties

        public ObservableCollection<GridDataItem> Contacts
        {
            get { return _contactsCollection; }
            private set
            {
                _contactsCollection = value;
                OnPropertyChanged("Contacts");
            }
        }

        public string HeaderDescriptionText { get; private set; }

        public string PageDescriptionText { get; private set; }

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
                    // While a filter is active or there are no rows, the value is forced to false;
                    // a change is still announced.
                    if (GridFilterActivated || (!HasContacListEntries))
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

                    var itemCount = Contacts.Count(x => x.Selected);

                    // Only change the items if the selection state of the items differs from SelectAllChecked,
                    // otherwise changing the items would reset SelectAllChecked again.
                    if ((itemCount == Contacts.Count && !_selectAllChecked)
                        || (itemCount < Contacts.Count && _selectAllChecked))
                    {
                        SelectAll(_selectAllChecked);
                    }
                    OnPropertyChanged("SelectAllChecked");
                }
            }
        }

        public bool ExistsMandatesWithB2B
        {
            get
            {
                return _existsMandatesWithB2B;
            }

            private set
            {
                if (value != _existsMandatesWithB2B)
                {
                    _existsMandatesWithB2B = value;
                    OnPropertyChanged("ExistsMandatesWithB2B");
                }
            }
        }

        public bool HasContacListEntries
        {
            get
            {
                // False before LoadData has created the collection.
                return (Contacts == null) ? false : (Contacts.Count > 0);
            }
        }

        public bool HasContacListSelectedEntries
        {
            get
            {
                return _hasContacListSelectedEntries;
            }

            private set
            {
                if (value != _hasContacListSelectedEntries)
                {
                    _hasContacListSelectedEntries = value;
                    OnPropertyChanged("HasContacListSelectedEntries");
                }
            }
        }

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
                    // The field is set first, so that the SelectAllEnabled setter below already
                    // sees the new filter state.
                    _gridFilterActivated = value;

                    // Turning a filter on or off always deselects every row and unchecks
                    // select-all.
                    SelectAll(false);

                    SelectAllEnabled = !value;
                    SelectAllChecked = false;

                    OnPropertyChanged("GridFilterActivated");
                }
            }
        }

        /// <summary>
        /// Gibt an, ob alle Daten geladen und initialisiert wurden.
        /// </summary>
        public bool AllDataLoadedAndInitialized { get; private set; }

        #endregion

        #region Public Methods

        public void ToggleSelectionStateOfAllSelectedRows(IList<object> itemList, bool selectState)
        {
            foreach (object item in itemList)
            {
                // Entries that are not GridDataItem are skipped.
                GridDataItem selectedItem = item as GridDataItem;
                if (selectedItem != null)
                {
                    selectedItem.Selected = selectState;
                }
            }
        }

        public void ToggleMandateType()
        {
            var countOfB2BMandates = 0;
            foreach (var item in Contacts)
            {
                if (item.Selected)
                {
                    // Selected rows flip between COR1 and B2B; any type other than COR1 becomes
                    // COR1.
                    item.MandateType = MandateSepaTypeByName(item.MandateType) == MandateSepaType.Cor1
                        ? MandateSepaTypeNameByType(MandateSepaType.B2B) 
                        : MandateSepaTypeNameByType(MandateSepaType.Cor1);
                    
                    // State and dates follow the new type: COR1 gets ToBeIssued, today plus 36
                    // months and today, and B2B gets NotApplicable and DateTime.MinValue.
                    item.MandateState = MandateSepaTypeByName(item.MandateType) == MandateSepaType.Cor1
                        ? MandateState.ToBeIssued 
                        : MandateState.NotApplicable;
                    
                    item.MandateValidUntil = MandateSepaTypeByName(item.MandateType) == MandateSepaType.Cor1 
                        ? DateTime.Now.AddMonths(36).Date 
                        : DateTime.MinValue;

                    item.MandateReception = MandateSepaTypeByName(item.MandateType) == MandateSepaType.Cor1 
                        ? DateTime.Now.Date 
                        : DateTime.MinValue;
                }

                // B2B rows are counted over all rows, selected or not, so the flag reflects the
                // whole list.
                if (MandateSepaTypeByName(item.MandateType) == MandateSepaType.B2B)
                {
                    countOfB2BMandates++;
                }
            }
            
            // The repository flag decides whether the form shows the B2B page.
            WizardRepository.ExistsMandatesWithB2BType = countOfB2BMandates > 0;
            ExistsMandatesWithB2B = countOfB2BMandates > 0;
        }

        /// <summary>
        /// Daten laden.
        /// </summary>
        public void LoadData()
        {
            if (!AllDataLoadedAndInitialized)
            {
                // Contacts and mandates are loaded from the repository only the first time; later
                // calls only rebuild the rows.
                WizardRepository.InitializeContactAndMandateData();
                AllDataLoadedAndInitialized = WizardRepository.AllDataAreLoadedAndInitialized;
            }

            var itemsCollecetion = MapToGridDataItem();
            
            // Every call creates new rows, so any earlier selection and unsaved row edits are
            // lost.
            Contacts = new ObservableCollection<GridDataItem>(itemsCollecetion);
        }

        /// <summary>
        /// Daten speichern.
        /// </summary>
        public void WriteData()
        {
            // Rows are mapped back before Clear, because the mapping reads Contacts.
            MapToMandateItem();
            
            Contacts.Clear();
        }
        #endregion
    }
}
