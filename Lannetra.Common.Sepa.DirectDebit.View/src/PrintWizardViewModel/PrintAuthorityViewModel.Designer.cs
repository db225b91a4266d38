using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.Model;
using Lannetra.Common.Sepa.DirectDebit.Model.ExportPrint;
using Lannetra.Common.Sepa.DirectDebit.View.Properties;

namespace Lannetra.Common.Sepa.DirectDebit.View.PrintWizardViewModel
{
    using System.ComponentModel;

    /// <summary>
    /// Class defining print list data and actions for the print wizard.
    /// </summary>
    internal class PrintAuthorityViewModel : PrintWizardViewModelBase
    {
        #region Private fields

        private bool _selectAllEnabled = true;
        private ObservableCollection<GridDataItem> _mandateCollection;
        private bool _hasMandateListSelectedEntries;
        private bool _selectAllChecked;
        private bool _gridFilterActivated;

        #endregion

        #region Construction / Destruction

        internal PrintAuthorityViewModel(PrintWizardRepository repository)
        {
            this.WizardRepository = repository;
            this.OwnCompanyInfoData = repository.CompanyInfo;
            this.InitViewModel();
        }

        private void InitViewModel()
        {
            this.HeaderDescriptionText = Resources.PrintWizardPageAuthorityHeaderText;
            this.PageDescriptionText1 = Resources.PrintWizardPageAuthorityPageText;
            this.PageDescriptionText2 = Resources.PrintWizardPageAuthorityPageText2;
        }

        /// <summary>
        /// Maps the data loaded from container XML file to grid items.
        /// </summary>
        private IList<GridDataItem> MapToGridDataItem()
        {
            var result = new List<GridDataItem>();

            foreach (var contact in this.WizardRepository.ContactList)
            {
                var entries = this.WizardRepository.MandateList.Where(mandate => mandate.ContactId == contact.Value.Id);

                foreach (var mandate in entries)
                {
                    if (mandate != null && mandate.Type != MandateSepaType.B2B)
                    {
                        var table = new GridDataItem
                            {
                                ContactId = contact.Value.Id,
                                ContactNumber = contact.Value.Number,
                                CompanyName = contact.Value.CompanyName,
                                FirstName = contact.Value.FirstName,
                                LastName = contact.Value.LastName,
                                MandateNumber = mandate.Number,
                                Status = this.MandateStateNameByType(mandate.State),
                                CreatedDate = mandate.Created
                            };

                        table.PropertyChanged += this.OnGridItemChanged;

                        result.Add(table);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Handle selection of grid item
        /// </summary>
        private void OnGridItemChanged(object sender, PropertyChangedEventArgs e)
        {
            // only handle chnage of Selected property
            if (e.PropertyName.Equals("Selected"))
            {
                var count = this.MandateCollection.Count(x => x.Selected);

                this.HasMandateListSelectedEntries = count > 0;

                this.SelectAllChecked = count == this.MandateCollection.Count;
            }
        }

        /// <summary>
        /// Selects all grid entries depending on the select-all flag.
        /// </summary>
        /// <param name="selectAll">If true, all items are selected. If false, all deselect.</param>
        private void SelectAll(bool selectAll)
        {
            foreach (var item in this.MandateCollection)
            {
                item.Selected = selectAll;
            }
        }

        /// <summary>
        /// Export to Word using OOXML method to directly transform data into word template.
        /// </summary>
        /// <param name="documentTemplate">Document template.</param>
        private void OpenXmlExportToWord(DocumentTemplate documentTemplate)
        {
            var selectedItems = this.MandateCollection.Where(mandateItem => mandateItem.Selected);

            IList<IMandateItem> mandatesToUse = new List<IMandateItem>();
            IList<IContactItem> contactsToUse = new List<IContactItem>();

            foreach (var dataItem in selectedItems)
            {
                var gridDataItem = dataItem;

                var mandateItem = this.WizardRepository.MandateList.FirstOrDefault(
                    item =>
                    item.Number == gridDataItem.MandateNumber && item.ContactId == gridDataItem.ContactId);

                mandatesToUse.Add(mandateItem);

                var contactItem = this.WizardRepository.ContactList[dataItem.ContactId];

                if (!contactsToUse.Contains(contactItem))
                {
                    contactsToUse.Add(contactItem);
                }
            }

            var tempDatasource = this.CreateTemplateDataSources(
                contactsToUse,
                mandatesToUse,
                this.WizardRepository.CreditorIdentifier);

            var succeeded = this.ExportToWord(
                documentTemplate,
                tempDatasource,
                this.WizardRepository.BusinessLogic.ApplicationShortName);

            if (succeeded)
            {
                // update status for selection print
                foreach (var mData in this.MandateCollection)
                {
                    if (mData.Selected)
                    {
                        mData.PrintStatus = "Gedruckt";
                    }
                }
            }
        }
        #endregion

        #region Interface Properties

        public ObservableCollection<GridDataItem> MandateCollection
        {
            get => this._mandateCollection;

            private set
            {
                this._mandateCollection = value;
                this.OnPropertyChanged("MandateCollection");
            }
        }

        public string HeaderDescriptionText { get; private set; }

        public string PageDescriptionText1 { get; private set; }

        public string PageDescriptionText2 { get; private set; }

        public bool SelectAllEnabled
        {
            get => this._selectAllEnabled;
            set
            {
                if (value != this._selectAllEnabled)
                {
                    if (this.GridFilterActivated || this.HasMandateListEntries == false)
                    {
                        this._selectAllEnabled = false;
                    }
                    else
                    {
                        this._selectAllEnabled = value;
                    }

                    this.OnPropertyChanged("SelectAllEnabled");
                }
            }
        }

        public bool SelectAllChecked
        {
            get => this._selectAllChecked;
            set
            {
                if (value != this._selectAllChecked)
                {
                    this._selectAllChecked = value;

                    var count = this.MandateCollection.Count(x => x.Selected);

                    if ((count == this.MandateCollection.Count && this._selectAllChecked == false) ||
                        (count < this.MandateCollection.Count && this._selectAllChecked))
                    {
                        this.SelectAll(this._selectAllChecked);
                    }

                    this.OnPropertyChanged("SelectAllChecked");
                }
            }
        }

        /// <summary>
        /// Indicates if at least one item is available in the list.
        /// </summary>
        public bool HasMandateListEntries => this.MandateCollection != null && (this.MandateCollection.Count > 0);

        /// <summary>
        /// Indicates if at least one item is selected.
        /// </summary>
        public bool HasMandateListSelectedEntries
        {
            get => this._hasMandateListSelectedEntries;

            private set
            {
                if (value != this._hasMandateListSelectedEntries)
                {
                    this._hasMandateListSelectedEntries = value;
                    this.OnPropertyChanged("HasMandateListSelectedEntries");
                }
            }
        }

        public bool GridFilterActivated
        {
            get => this._gridFilterActivated;
            set
            {
                if (value != this._gridFilterActivated)
                {
                    this._gridFilterActivated = value;
                    this.SelectAll(false);
                    this.SelectAllEnabled = !value;
                    this.SelectAllChecked = false;
                    this.OnPropertyChanged("GridFilterActivated");
                }
            }
        }

        public void ToggleSelectionStateOfAllSelectedRows(IList<object> itemList, bool selectState)
        {
            foreach (var item in itemList)
            {
                var gridItem = item as GridDataItem;

                if (gridItem != null)
                {
                    gridItem.Selected = selectState;
                }
            }
        }

        public void ExportToWordTemplate1()
        {
            this.OpenXmlExportToWord(DocumentTemplate.BasicExternal);
        }

        public void LoadData()
        {
            var result = this.MapToGridDataItem();

            this.MandateCollection = new ObservableCollection<GridDataItem>(result);
            this.HasMandateListSelectedEntries = false;
            this.SelectAllChecked = false;
        }
        #endregion
    }
}
