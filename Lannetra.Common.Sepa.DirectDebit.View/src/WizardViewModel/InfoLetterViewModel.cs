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
    /// Wizard page model for the info letter page. It works like the B2B page, but builds rows for
    /// a different set of mandates and offers two letter templates.
    /// </summary>
    internal class InfoLetterViewModel : WizardViewModelBase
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
        /// Initializes a new instance of the <see cref="InfoLetterViewModel" /> class.
        /// </summary>
        /// <param name="repository">WizardRepository</param>
        internal InfoLetterViewModel(WizardRepository repository)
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
            HeaderDescriptionText = Properties.Resources.PageInfoLetterHeaderDescription;
            PageDescriptionText1 = Properties.Resources.PageInfoLetterPageDescription1;
            PageDescriptionText2 = Properties.Resources.PageInfoLetterPageDescription2;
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
                // TryGetValue leaves mandateItem null for a contact without a mandate. The next
                // line skips that contact.
                WizardRepository.MandateList.TryGetValue(contactItem.Value.Id, out mandateItem);
                // Rows are built only for contacts that have a mandate whose Type is not
                // MandateSepaType.B2B.
                if (mandateItem == null || mandateItem.Type == MandateSepaType.B2B) continue;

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

                // This subscription keeps the selection flags in step with changes made on single
                // rows.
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
                // The counts are taken again on each change. During SelectAll the selection is
                // only partly applied, so a running total would be wrong.
                var selectedMandates = MandateCollection.Count(x => x.Selected);
                HasMandateListSelectedEntries = selectedMandates > 0;
                // With an empty collection both counts are 0, so this sets SelectAllChecked to
                // true.
                SelectAllChecked = selectedMandates == MandateCollection.Count;
            }
        }

        /// <summary>
        ///   Exports the selected mandates to word with the given template.
        /// </summary>
        /// <param name="documentTemplate"> The document template. </param>
        private void OpenXmlExportToWord(DocumentTemplate documentTemplate)
        {
            var gridItems = MandateCollection.Where(mandateItem => mandateItem.Selected);
            IList<IMandateItem> printObject = new List<IMandateItem>();
            IList<IContactItem> printContact = new List<IContactItem>();
            foreach (var mandateItem in gridItems)
            {
                // The indexers throw KeyNotFoundException if the repository lists changed after
                // LoadData. The two lists are filled in the same order.
                printObject.Add(WizardRepository.MandateList[mandateItem.ContactId]);
                printContact.Add(WizardRepository.ContactList[mandateItem.ContactId]);
            }

            var templateData = CreateTemplateDataSources(printContact, printObject, WizardRepository.CreditorIdentifier);

            var result = ExportToWord(documentTemplate, templateData,
                WizardRepository.BusinessLogic.ApplicationShortName);

            // Rows are marked only after an export that returned true.
            if (result)
            {
                foreach (var item in MandateCollection)
                {
                    // set status
                    if (item.Selected)
                    {
                        // Only the two info letter templates have a status text. Any other
                        // template throws here, after the document has already been exported.
                        switch (documentTemplate)
                        {
                            case DocumentTemplate.Basic1Internal:
                                item.PrintStatus = "Infobrief I gedruckt";
                                break;
                            case DocumentTemplate.Basic2Internal:
                                item.PrintStatus = "Infobrief II gedruckt";
                                break;
                            default:
                                throw new ArgumentOutOfRangeException("documentTemplate");
                        }
                    }
                }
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
                // Each assignment re-enters OnGridItemChanged. The setter guards stop this from
                // recursing without end.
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
                // The guard compares the request with the stored value before it is changed.
                if (value != _selectAllEnabled)
                {
                    // Select-all stays disabled while a filter is active or while there are no
                    // rows, including before LoadData.
                    _selectAllEnabled = GridFilterActivated || !HasMandateListEntries ? false : value;

                    OnPropertyChanged("SelectAllEnabled");
                }
            }
        }

        /// <summary>
        ///   Gets a value indicating whether this instance has mandate list entries.
        /// </summary>
        /// <value> <c>true</c> if this instance has mandate list entries; otherwise, <c>false</c> . </value>
        public bool HasMandateListEntries
        {
            // This is false while MandateCollection is still null, before LoadData has run.
            get { return MandateCollection != null && MandateCollection.Count > 0; }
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

                    // SelectAll runs only when the rows disagree with the new state. Clearing one
                    // of 5 rows by hand gives 4 of 5 with the value false, so the other 4 rows
                    // stay selected.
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
                    // The field is set first so that SelectAllEnabled below is worked out against
                    // the new filter state.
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
            // Entries that are not GridDataItem are ignored without error.
            foreach (var item in itemList)
            {
                var contact = item as GridDataItem;
                if (contact != null) contact.Selected = selectState;
            }
        }

        /// <summary>
        ///   Exports the selected mandates with info letter template 1.
        /// </summary>
        public void ExportToWordTemplate1()
        {
            OpenXmlExportToWord(DocumentTemplate.Basic1Internal);
        }

        /// <summary>
        ///   Exports the selected mandates with info letter template 2.
        /// </summary>
        public void ExportToWordTemplate2()
        {
            OpenXmlExportToWord(DocumentTemplate.Basic2Internal);
        }

        /// <summary>
        ///   Loads the data into grid object.
        /// </summary>
        public void LoadData()
        {
            // Rebuilding replaces the whole collection, so earlier selections and print status are
            // lost.
            var gridListItems = MapToGridDataItem();
            MandateCollection = new System.Collections.ObjectModel.ObservableCollection<GridDataItem>(gridListItems);
        }

        public void WriteData()
        {
            // The data is saved at most once. SaveMandateData is not called again once
            // WereMandateDataSaved is true.
            if (!WizardRepository.WereMandateDataSaved)
            {
                WizardRepository.SaveMandateData();
            }
        }

        #endregion
    }
}
