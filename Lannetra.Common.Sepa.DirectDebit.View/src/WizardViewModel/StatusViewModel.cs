/*
 * Builds the status page's rows by joining the repository's contacts with their mandates. Contacts
 * without a mandate are left out. Each remaining contact gives one row with its contact details
 * and the mandate's number, type name, dates and state name. The result replaces MandateCollection
 * as a whole and raises a change notification for it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.View.Properties;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel
{
    /// <summary>
    /// View model of the status page: one row per mandate the wizard set up, with the dates and
    /// the state the printed list shows.
    /// </summary>
    internal class StatusViewModel : WizardViewModelBase
    {
        private ObservableCollection<GridDataItem> _mandateCollection;

        internal StatusViewModel(WizardRepository repository)
        {
            WizardRepository = repository;
            OwnCompanyInfoData = repository.CompanyInfo;
            HeaderDescriptionText = Resources.PageStatusHeaderDescription;
            PageDescriptionText = Resources.PageStatusPageDescription;
        }

        public string HeaderDescriptionText { get; private set; }

        public string PageDescriptionText { get; private set; }

        public ObservableCollection<GridDataItem> MandateCollection
        {
            get { return _mandateCollection; }
            // Replacing the whole collection raises PropertyChanged once, rather than once for
            // each item.
            private set
            {
                _mandateCollection = value;
                OnPropertyChanged("MandateCollection");
            }
        }

        public void LoadData()
        {
            var items = new List<GridDataItem>();
            foreach (var contact in WizardRepository.ContactList)
            {
                IMandateItem mandate;
                // The mandate list is looked up by the contact's own key. For example, contacts 1,
                // 2 and 3 with mandates only for 1 and 3 yield two rows, in the order of
                // ContactList.
                if (!WizardRepository.MandateList.TryGetValue(contact.Key, out mandate))
                {
                    continue;
                }

                items.Add(new GridDataItem
                {
                    ContactId = contact.Key,
                    ContactNumber = contact.Value.Number,
                    CompanyName = contact.Value.CompanyName,
                    FirstName = contact.Value.FirstName,
                    LastName = contact.Value.LastName,
                    City = contact.Value.City,
                    MandateNumber = mandate.Number,
                    MandateType = MandateSepaTypeNameByType(mandate.Type),
                    Created = mandate.Created,
                    ValidUntil = mandate.ValidUntil,
                    MandateStatus = MandateStateNameByType(mandate.State)
                });
            }

            // The list is built in full first, so listeners see one replaced collection and no
            // single adds.
            MandateCollection = new ObservableCollection<GridDataItem>(items);
        }
    }
}
