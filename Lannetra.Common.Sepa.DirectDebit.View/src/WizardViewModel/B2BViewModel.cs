using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Lannetra.Common.Sepa.DataExchangeContainer;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.Model.ExportPrint;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel
{
    /// <summary>
    /// Wizard page model for the B2B form page. It holds one grid row per listed contact, tracks
    /// which rows are selected, and prints the selected rows into the B2B Word template.
    /// </summary>
    internal class B2BViewModel : WizardViewModelBase
    {
        #region Fields

        private System.Collections.ObjectModel.ObservableCollection<GridDataItem> _mandateCollection;
        private bool _hasMandateListSelectedEntries;
        private bool _selectAllChecked;
        private bool _gridFilterActivated;
        private bool _selectAllEnabled = true;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="B2BViewModel" /> class.
        /// </summary>
        /// <param name="repository">WizardRepository</param>
        public B2BViewModel(WizardRepository repository)
        {
            WizardRepository = repository;
            OwnCompanyInfoData = repository.CompanyInfo;
            InitViewModel();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        private void InitViewModel()
        {
            HeaderDescriptionText = Properties.Resources.PageB2BHeaderDescription;
            PageDescriptionText1 = Properties.Resources.PageB2BPageDescription1;
            PageDescriptionText2 = Properties.Resources.PageB2BPageDescription2;
        }

        /// <summary>
        ///   Maps all mandate items to grid data items.
        /// </summary>
        /// <returns>
        ///   List of grid data items.
        /// </returns>
        private IList<GridDataItem> MapToGridDataItem()
        {
            var returnList = new List<GridDataItem>();
            foreach (var contactItem in WizardRepository.ContactList)
            {
                IMandateItem mandateItem;
                // TryGetValue leaves mandateItem null when the contact has no entry in
                // MandateList. The next line then skips that contact, so a missing mandate never
                // throws here.
                WizardRepository.MandateList.TryGetValue(contactItem.Value.Id, out mandateItem);
                // Rows are built only for contacts that have a mandate whose Type is
                // MandateSepaType.B2B.
                if (mandateItem == null || mandateItem.Type != MandateSepaType.B2B) continue;

                var item = new GridDataItem
                {
                    ContactId = contactItem.Value.Id,
                    ContactNumber = contactItem.Value.Number,
                    CompanyName = contactItem.Value.CompanyName,
                    FirstName = contactItem.Value.FirstName,
                    LastName = contactItem.Value.LastName,
                    MandateNumber = mandateItem.Number,
                    MandateType = MandateSepaTypeNameByType(mandateItem.Type)
                };

                // Every row reports its own selection changes back here. This keeps
                // HasMandateListSelectedEntries and SelectAllChecked in step with manual row
                // clicks.
                item.PropertyChanged += OnGridItemChanged;
                returnList.Add(item);
            }

            return returnList;
        }

        /// <summary>
        ///   called when grid item PropertyChanged event occurred.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The <see cref="PropertyChangedEventArgs" /> instance containing the event data. </param>
        private void OnGridItemChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Selected"))
            {
                // The counts are taken again on each change rather than kept as a running total.
                // SelectAll fires this handler once per row while it is still partway through.
                var selectedMandates = MandateCollection.Count(x => x.Selected);
                HasMandateListSelectedEntries = selectedMandates > 0;
                // With an empty collection both counts are 0, so this sets SelectAllChecked to
                // true.
                SelectAllChecked = selectedMandates == MandateCollection.Count;
            }
        }

        /// <summary>
        ///   Marks the all mandates data rows with selectAll state.
        /// </summary>
        /// <param name="selectAll"> if set to <c>true</c> [select all]. </param>
        private void SelectAll(bool selectAll)
        {
            foreach (var item in MandateCollection)
            {
                // Each assignment raises "Selected" and re-enters OnGridItemChanged. The equality
                // guards in the setters stop this from recursing without end.
                item.Selected = selectAll;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        ///   Gets or sets the mandate collection.
        /// </summary>
        /// <value> The mandate collection. </value>
        public System.Collections.ObjectModel.ObservableCollection<GridDataItem>
            MandateCollection
        {
            get { return _mandateCollection; }
            private set
            {
                _mandateCollection = value;
                OnPropertyChanged("MandateCollection");
            }
        }

        public string HeaderDescriptionText { get; private set; }

        public string PageDescriptionText1 { get; private set; }

        public string PageDescriptionText2 { get; private set; }

        /// <summary>
        ///   Gets or sets a value indicating whether [select all enabled].
        /// </summary>
        /// <value> <c>true</c> if [select all enabled]; otherwise, <c>false</c> . </value>
        public bool SelectAllEnabled
        {
            get { return _selectAllEnabled; }
            set
            {
                // The guard compares the requested value with the stored one before the filter is
                // applied. While a filter is active, a request for true still ends in false.
                if (value != _selectAllEnabled)
                {
                    // Select-all stays disabled for as long as a grid filter is active.
                    _selectAllEnabled = GridFilterActivated ? false : value;

                    OnPropertyChanged("SelectAllEnabled");
                }
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether [all marked].
        /// </summary>
        /// <value> <c>true</c> if [all marked]; otherwise, <c>false</c> . </value>
        public bool SelectAllChecked
        {
            get { return _selectAllChecked; }
            set
            {
                if (value != _selectAllChecked)
                {
                    _selectAllChecked = value;

                    // SelectAll runs only when the rows disagree with the new checkbox state. For
                    // example, if one of 5 rows is cleared by hand, the count is 4 of 5 and the
                    // value is false, so the other 4 rows keep their selection.
                    var selectedMandates = MandateCollection.Count(x => x.Selected);
                    if ((selectedMandates == MandateCollection.Count && !_selectAllChecked) ||
                        (selectedMandates < MandateCollection.Count && _selectAllChecked))
                    {
                        SelectAll(_selectAllChecked);
                    }

                    OnPropertyChanged("SelectAllChecked");
                }
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether this instance has mandate list selected entries.
        /// </summary>
        /// <value> <c>true</c> if this instance has mandate list selected entries; otherwise, <c>false</c> . </value>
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
        ///   Gets or sets a value indicating whether [grid filter activated].
        /// </summary>
        /// <value> <c>true</c> if [grid filter activated]; otherwise, <c>false</c> . </value>
        public bool GridFilterActivated
        {
            get { return _gridFilterActivated; }
            set
            {
                if (value != _gridFilterActivated)
                {
                    // The field is set first so that the SelectAllEnabled setter below already
                    // sees the new filter state.
                    _gridFilterActivated = value;

                    // disable selection
                    SelectAll(false);

                    // do not able to select all if filter is active
                    SelectAllEnabled = !value;
                    // remove mark
                    SelectAllChecked = false;

                    OnPropertyChanged("GridFilterActivated");
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        ///   Toggles the selection state of data rows.
        /// </summary>
        /// <param name="itemList"> The item list. </param>
        /// <param name="selectState"> if set to <c>true</c> [select state]. </param>
        public void ToggleSelectionStateOfAllSelectedRows(IList<object> itemList, bool selectState)
        {
            // Items that are not GridDataItem are ignored without error.
            foreach (var item in itemList)
            {
                var contact = item as GridDataItem;
                if (contact != null) contact.Selected = selectState;
            }
        }

        /// <summary>
        ///   Loads the data into grid object.
        /// </summary>
        public void LoadData()
        {
            // Rows are rebuilt from the repository and replace the whole collection, so earlier
            // selections and print status are dropped.
            var gridListItems = MapToGridDataItem();
            MandateCollection = new System.Collections.ObjectModel.ObservableCollection<GridDataItem>(gridListItems);
        }

        /// <summary>
        /// Executes word export of B2B Template 3.0 for the selected mandates.
        /// </summary>
        public void ExportToWordTemplate()
        {
            // The query is deferred. It is run once by the loop below, against the collection as
            // it stands at that moment.
            var gridItems = MandateCollection.Where(mandateItem => mandateItem.Selected);
            IList<IMandateItem> printObject = new List<IMandateItem>();
            IList<IContactItem> printContact = new List<IContactItem>();
            foreach (var mandateItem in gridItems)
            {
                // The indexers throw KeyNotFoundException if the contact is no longer in
                // MandateList or ContactList. The mandate list and the contact list are filled in
                // the same order, so entries at the same index belong together.
                printObject.Add(WizardRepository.MandateList[mandateItem.ContactId]);
                printContact.Add(WizardRepository.ContactList[mandateItem.ContactId]);
            }

            var templateData = CreateTemplateDataSources(printContact, printObject, WizardRepository.CreditorIdentifier);

            var result = ExportToWord(
                DocumentTemplate.B2BInternal,
                templateData,
                WizardRepository.BusinessLogic.ApplicationShortName);

            // Print status is set only when ExportToWord returns true. A failed export leaves
            // every row unmarked.
            if (result)
                foreach (var item in MandateCollection)
                {
                    // set status
                    if (item.Selected) item.PrintStatus = "Gedruckt";
                }
        }

        #endregion
    }
}
