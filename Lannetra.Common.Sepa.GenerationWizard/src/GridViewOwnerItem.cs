/*
 * Models one owner row in a master-detail grid together with its bank rows, and lets one tick box
 * stand for all of those rows. Reading Checked derives the owner's state from its rows, and
 * writing it pushes the value down to each row. Rows added through AddAndRegisterItem forward
 * their Checked changes as the owner's own Checked change. WriteXml emits the owner's description
 * and one element per bank row.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Tallatix.BusinessComponents.Administration;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// Master row of the owner grid: one owner (company, employees, customers, suppliers) with its bank rows.
    /// </summary>
    public class GridViewOwnerItem : INotifyPropertyChanged
    {
        private const string _xmlTagOwner = "Owner";
        private const string _xmlTagBankDataItem = "BankDataItem";
        private const string _checkedPropertyName = "Checked";

        public GridViewOwnerItem(BankItemOwner bankItemOwner)
        {
            BankItemOwner = bankItemOwner;
            BankDataList = new GridViewBankDataList();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [Browsable(false)]
        public BankItemOwner BankItemOwner { get; private set; }

        public string Owner
        {
            // The displayed owner name is the description of the enum value, looked up on every
            // read.
            get { return EnumInfoBuilder<BankItemOwner>.GetDescription(BankItemOwner); }
        }

        /// <summary>
        /// True when every row is ticked; setting it ticks or unticks all rows.
        /// </summary>
        public bool Checked
        {
            // An owner with no rows counts as unticked, even though All alone would return true
            // for an empty list.
            get { return BankDataList.Count > 0 && BankDataList.All(item => item.Checked); }
            set
            {
                foreach (GridViewBankDataItem item in BankDataList)
                {
                    item.Checked = value;
                }
            }
        }

        [Browsable(false)]
        public GridViewBankDataList BankDataList { get; private set; }

        public void AddAndRegisterItem(GridViewBankDataItem item)
        {
            BankDataList.Add(item);
            // Items added directly to BankDataList skip this subscription and never raise the
            // owner's Checked change.
            item.PropertyChanged += OnBankDataItemPropertyChanged;
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // Writes sibling elements only, so the caller supplies any enclosing element.
            writer.WriteElementString(_xmlTagOwner, Owner);
            foreach (GridViewBankDataItem item in BankDataList)
            {
                writer.WriteStartElement(_xmlTagBankDataItem);
                item.WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        private void OnBankDataItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyChanged = PropertyChanged;
            // Only Checked changes are passed on; changes to other item properties do not reach
            // the owner's listeners.
            if (propertyChanged != null && e.PropertyName == _checkedPropertyName)
            {
                propertyChanged(this, new PropertyChangedEventArgs(_checkedPropertyName));
            }
        }
    }

    /// <summary>
    /// The bank rows of one owner.
    /// </summary>
    public class GridViewBankDataList : BindingList<GridViewBankDataItem>
    {
        /// <summary>
        /// Walks the list on each call to count the ticked rows; nothing is cached.
        /// </summary>
        public int CalculateCheckedItemsCount()
        {
            return this.Count(item => item.Checked);
        }
    }
}
