/*
 * Groups bank items by owner into a bindable list of owner rows, each holding its own bank data
 * rows, and exposes that two-level shape to a DevExpress master-detail grid and to XML output. The
 * constructor stores the content type, then wraps each bank item and files it under an owner row,
 * creating the row the first time that owner appears. The relation members report one fixed
 * relation whose detail list is the owner row's BankDataList. WriteXml emits the content type and
 * owner rows, while reading XML is not supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Tallatix.BusinessComponents.Administration;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    public class GridViewOwnerCollection : BindingList<GridViewOwnerItem>, DevExpress.Data.IRelationList, IXmlSerializable
    {
        #region Constructors

        public GridViewOwnerCollection(IList<IBankItem> bankList, OwnerListContentType contentType)
        {
            this._contentType = contentType;
            // bankList is enumerated directly, so it must not be null.
            this.InitFromBankList(bankList);
        }

        #endregion

        #region Methods

        #region Implementation of IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Always throws, so this collection can be written to XML but never rebuilt from it.
            throw new NotSupportedException();
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement(GridViewOwnerCollection._xmlTagOwnerList);

            // The enum is written as its integer value, so a content type with value 2 is written
            // as "2".
            writer.WriteElementString(GridViewOwnerCollection._xmlTagContentType, string.Format(CultureInfo.CurrentCulture, "{0}", (int)this._contentType));
            // The readable description is written next to the number, from ContentTypeName.
            writer.WriteElementString(GridViewOwnerCollection._xmlTagContentTypeText, this.ContentTypeName);

            foreach (GridViewOwnerItem item in this)
            {
                writer.WriteStartElement(GridViewOwnerCollection._xmlTagOwnerItem);
                // Each owner row writes its own content inside the OwnerItem element opened here.
                item.WriteXml(writer);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        #endregion

        #region extra methods

        public void CheckAllItems(bool check)
        {
            foreach (GridViewOwnerItem item in this)
            {
                item.Checked = check;
            }
        }

        public int CalculateCheckedBankItemsCount()
        {
            int count = 0;
            foreach (GridViewOwnerItem item in this)
            {
                // Sums checked bank rows across all owners, not checked owner rows.
                count += item.BankDataList.CalculateCheckedItemsCount();
            }

            return count;

        }

        private void InitFromBankList(IList<IBankItem> bankList)
        {
            // Clearing first makes the rebuild replace any earlier contents.
            this.Clear();

            foreach (IBankItem bankItem in bankList)
            {
                GridViewBankDataItem bankDataItem = new GridViewBankDataItem(bankItem);
                // Owner rows keep the order in which owners first appear: for items owned by A, B,
                // A, two rows result, A with two items and B with one.
                GridViewOwnerItem ownerItem = this.GetOwnerItem(bankItem.Owner);
                ownerItem.AddAndRegisterItem(bankDataItem);
            }
        }
        
        private GridViewOwnerItem GetOwnerItem(BankItemOwner bankitemOwner)
        {
            // Linear search, so building costs grow with items times distinct owners.
            foreach (GridViewOwnerItem item in this)
            {
                if (item.BankItemOwner == bankitemOwner)
                {
                    return item;
                }
            }

            GridViewOwnerItem result = new GridViewOwnerItem(bankitemOwner);
            // Adding through the BindingList raises a list change notification for bound grids.
            this.Add(result);

            return result;
        }

        #endregion
        #region Implementation of IRelationList (used in master detail grid)

        public string GetRelationName(int index, int relationIndex)
        {
            return "BankData";
        }

        public int RelationCount
        {
            get { return 1; }
        }

        public System.Collections.IList GetDetailList(int index, int relationIndex)
        {
            // index is the master row position, and an index outside the list throws from the
            // indexer.
            return this[index].BankDataList;
        }

        public bool IsMasterRowEmpty(int index, int relationIndex)
        {
            // Always false, so every owner row is offered as expandable even with no bank data.
            return false;
        }

        #endregion

        #endregion

        #region Properties

        public string ContentTypeName
        {
            get
            {
                return EnumInfoBuilder<OwnerListContentType>.GetDescription(this._contentType);
            }
        }

        public OwnerListContentType ContentType
        {
            get
            {
                return this._contentType;
            }
        }

        #endregion

        #region Memeber Variablels

        private OwnerListContentType _contentType;

        private const string _xmlTagOwnerList = "OwnerList";
        private const string _xmlTagContentType = "ContentType";
        private const string _xmlTagContentTypeText = "ContentTypeText";
        private const string _xmlTagOwnerItem = "OwnerItem";

        #endregion
    }
}
