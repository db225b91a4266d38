using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.GenerationWizard.Properties;
using Lannetra.Common.Tools;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// Item representing a bank including generated IBAN/BIC for a given grid view row.
    /// </summary>
    public class GridViewBankDataItem : INotifyPropertyChanged, IXmlSerializable
    {
        /// <summary>
        /// The tag constants double as element names in WriteXml, and "Checked" also serves as the
        /// property-changed name.
        /// </summary>
        private const string _xmlTagChecked = "Checked";
        private const string _xmlTagAccountholder = "Accountholder";
        private const string _xmlTagBankName = "BankName";
        private const string _xmlTagBankCode = "BankCode";
        private const string _xmlTagAccountNumber = "AccountNumber";
        private const string _xmlTagIban = "Iban";
        private const string _xmlTagBic = "Bic";
        private const string _xmlTagCorrectedIban = "CorrectedIban";
        private const string _xmlTagCorrectedBic = "CorrectedBic";
        private const string _xmlTagDetails = "Details";
        private readonly IBankItem _bankItem;
        private readonly List<GridViewDetailsItem> _detailsList;
        private string _correctedBic;
        private string _correctedIban;

        /// <summary>
        /// Creates a instance of <see cref="GridViewBankDataItem"/>.
        /// </summary>
        /// <param name="bankItem">The bank item which is the source for the gird view bank data.</param>
        public GridViewBankDataItem(IBankItem bankItem)
        {
            _bankItem = bankItem;
            // Every row starts with exactly one details entry built from the same bank item;
            // WriteXml reads index 0 and fails if the list has been emptied.
            _detailsList = new List<GridViewDetailsItem> { new GridViewDetailsItem(bankItem) };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string fieldName)
        {
            // Copying the handler first keeps a subscriber leaving between the null test and the
            // call from causing a NullReferenceException.
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(fieldName));
            }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Rows are only ever written out; deserializing them always throws.
            throw new NotSupportedException();
        }

        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // bool.ToString writes True or False, capitalized.
            writer.WriteElementString(_xmlTagChecked, Checked.ToString());
            // Values go through the display getters, so a missing field is written as the
            // placeholder text rather than an empty or absent element.
            writer.WriteElementString(_xmlTagAccountholder, Accountholder);
            writer.WriteElementString(_xmlTagBankName, BankName);
            writer.WriteElementString(_xmlTagBankCode, BankCode);
            writer.WriteElementString(_xmlTagAccountNumber, AccountNumber);
            writer.WriteElementString(_xmlTagIban, Iban);
            writer.WriteElementString(_xmlTagBic, Bic);
            writer.WriteElementString(_xmlTagCorrectedIban, CorrectedIban);
            writer.WriteElementString(_xmlTagCorrectedBic, CorrectedBic);
            writer.WriteElementString(_xmlTagDetails, DetailsList[0].Details);
        }

        /// <summary>
        /// The bank item used to create this gridview item.
        /// </summary>
        [Browsable(false)]
        public IBankItem BankItem
        {
            get { return _bankItem; }
        }

        /// <summary>
        /// The markerfield indicating if the user wants to save this gridview item or not.
        /// </summary>
        public bool Checked
        {
            get
            {
                return _bankItem.MarkedForSaving;
            }
            set
            {
                // The flag lives on the shared bank item, so ticking a row changes the source item
                // directly.
                _bankItem.MarkedForSaving = value;
                // _xmlTagChecked equals the property name, so binding sees this notification;
                // renaming the constant would break that.
                NotifyPropertyChanged(_xmlTagChecked);
            }
        }

        /// <summary>
        /// The accountholder of the bankitem.
        /// </summary>
        public string Accountholder
        {
            get { return CheckNoData(_bankItem.Accountholder); }
        }

        /// <summary>
        /// The bankname of the bankitem.
        /// </summary>
        public string BankName
        {
            get { return CheckNoData(_bankItem.BankName); }
        }

        /// <summary>
        /// The bankcode of the bankitem.
        /// </summary>
        public string BankCode
        {
            // A code of zero or below counts as missing, e.g. 0 shows NoDataText, while 12345
            // shows "12345".
            get { return _bankItem.BankCode > 0 ? _bankItem.BankCode.ToString(CultureInfo.CurrentCulture) : Resources.NoDataText; }
        }

        /// <summary>
        /// The account number of the bankitem.
        /// </summary>
        public string AccountNumber
        {
            get { return CheckNoData(_bankItem.AccountNumber); }
        }

        /// <summary>
        /// The IBAN of the bankitem.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string Iban
        {
            get { return CheckNotGenerated(_bankItem.Iban); }
        }

        /// <summary>
        /// The BIC of the bankitem.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string Bic
        {
            get { return CheckNotGenerated(_bankItem.Bic); }
        }

        /// <summary>
        /// The corrected IBAN of the bankitem.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string CorrectedIban
        {
            // The setter stores the raw value, and the getter trims it and turns null or
            // whitespace into NotGeneratedText, so reads never return null.
            get { return CheckNotGenerated(_correctedIban); }
            set { _correctedIban = value; }
        }

        /// <summary>
        /// The corrected BIC of the bankitem.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string CorrectedBic
        {
            get { return CheckNotGenerated(_correctedBic); }
            set { _correctedBic = value; }
        }

        /// <summary>
        /// The detailsitem(s) belonging to the bankitem.
        /// </summary>
        public IList<GridViewDetailsItem> DetailsList
        {
            get { return _detailsList; }
        }

        //Check wether the bankitemproperty contains a value or the string "NoData" is returned.
        private static string CheckNoData(string text)
        {
            // Null or whitespace-only input gives the placeholder; anything else is trimmed, e.g.
            // " 12345 " becomes "12345".
            return string.IsNullOrWhiteSpace(text) ? Resources.NoDataText : text.Trim();
        }

        //Check wether the IBAN/BIC is really generated or not.
        private static string CheckNotGenerated(string text)
        {
            return string.IsNullOrWhiteSpace(text) ? Resources.NotGeneratedText : text.Trim();
        }
    }
}
