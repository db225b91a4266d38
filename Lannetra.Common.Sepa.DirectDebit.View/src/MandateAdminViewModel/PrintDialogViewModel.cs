namespace Lannetra.Common.Sepa.DirectDebit.View.MandateAdminViewModel
{
    using System;
    using System.Collections.Concurrent;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Forms;
    using Lannetra.Common.Sepa.DirectDebit.Model.ExportPrint;
    using Lannetra.Common.Sepa.DirectDebit.View.Properties;

    /// <summary>
    /// Represents a variable used for validation during the printing-process.
    /// </summary>
    public class PrintDialogViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// the dictionary for storing the error of each validated property.
        /// </summary>
        /// <remarks>
        /// It could be a simple dictionary, because only one thread is used. But to be thread save, this ConcurrentDictionary is used.
        /// </remarks>
        private readonly ConcurrentDictionary<string, string> _errors = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Fixed at construction; SetMessage picks the message from it and throws for any value
        /// other than the three handled.
        /// </summary>
        private readonly DocumentTemplate _documentTemplate;

        /// <summary>
        /// It is dirty, but object allows null as well as well type DateTime.
        /// </summary>
        private object _conversionDate;

        private string _interval;
        private string _amount;
        private string _message;

        #endregion

        #region IDataErrorInfo Member

        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        /// <param name="columnName">the name of the property as string.</param>
        /// <returns>
        /// An error-message indicating what is wrong with this property.
        /// </returns>
        public string this[string columnName]
        {
            get
            {
                string error = null;

                double dummy;
                string removed;

                switch (columnName)
                {
                    case "ConversionDate":
                        // A missing date is an error too; today counts as valid because only the
                        // date parts are compared, so 10:00 today is not before today.
                        if (this.ConversionDate != null && ((DateTime)this.ConversionDate).Date >= DateTime.Now.Date)
                        {
                            break;
                        }

                        error = "Umstellungsdatum ist ungültig!";
                        break;

                    case "Amount":
                        // An empty amount is allowed. This check uses the default parse styles,
                        // while AmountTyped accepts more, such as currency symbols or trailing
                        // signs, so text AmountTyped would read can still be flagged here.
                        if (!string.IsNullOrWhiteSpace(this.Amount) && !Double.TryParse(this.Amount, out dummy))
                        {
                            error = "Einzugsbetrag ist ungültig!";
                        }
                        break;
                };

                // Each validation adds or removes its own entry, so Error reflects the last result
                // per property and a fixed value clears its error.
                if (error == null)
                {
                    this._errors.TryRemove(columnName, out removed);
                }
                else
                {
                    this._errors[columnName] = error;
                }

                // PrintButtonEnabled depends on the whole error dictionary, so it is re-announced
                // after every single property check.
                this.OnPropertyChanged("PrintButtonEnabled");

                return error;
            }
        }

        /// <summary>
        /// Gets the error message for the property with the given name or an empty string if there is no error.
        /// </summary>
        /// <value>
        /// An error message for the validated property, if there are any and an empty string if there are no errors.
        /// </value>
        public string Error
        {
            get
            {
                // Only emptiness matters; the text is never shown, and PrintButtonEnabled only
                // tests it for an empty string.
                if (!this._errors.IsEmpty)
                {
                    return "It has errors";
                }

                return string.Empty;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the conversion date.
        /// </summary>
        /// <value>
        /// The conversion date.
        /// </value>
        public object ConversionDate
        {
            get
            {
                return this._conversionDate;
            }

            set
            {
                this._conversionDate = value;
                this.OnPropertyChanged("ConversionDate");
            }
        }

        /// <summary>
        /// Gets or sets the interval.
        /// </summary>
        /// <value>
        /// The interval.
        /// </value>
        public string Interval
        {
            get
            {
                return this._interval;
            }

            set
            {
                this._interval = value;
                this.OnPropertyChanged("Interval");
            }
        }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        /// <value>
        /// The amount.
        /// </value>
        public string Amount
        {
            get
            {
                return this._amount;
            }

            set
            {
                this._amount = value;
                this.OnPropertyChanged("Amount");
            }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message
        {
            get
            {
                return this._message;
            }

            set
            {
                this._message = value;
                this.OnPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the print-button is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if print-button is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool PrintButtonEnabled
        {
            // Print stays enabled until a property has been validated with an error; an unchecked
            // form counts as valid.
            get { return String.IsNullOrEmpty(Error); }
        }

        /// <summary>
        /// Gets the amount.
        /// </summary>
        public double AmountTyped
        {
            get
            {
                double amount;
                NumberStyles styles = NumberStyles.AllowLeadingWhite
                                      | NumberStyles.AllowTrailingWhite
                                      | NumberStyles.AllowLeadingSign
                                      | NumberStyles.AllowTrailingSign
                                      | NumberStyles.AllowDecimalPoint
                                      | NumberStyles.AllowThousands
                                      | NumberStyles.AllowCurrencySymbol;

                // Parsed with the current culture, so with German settings "1.234,50 €" gives
                // 1234.5; empty or unreadable text gives 0.
                if (!Double.TryParse(this.Amount, styles, CultureInfo.CurrentCulture, out amount))
                {
                    amount = 0;
                }

                return amount;
            }
        }

        /// <summary>
        /// Gets the conversion date.
        /// </summary>
        public DateTime ConversionDateTyped
        {
            get
            {
                // The cast throws for a null ConversionDate, so read this only after the
                // ConversionDate check has passed.
                return (DateTime) this.ConversionDate;
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintDialogViewModel" /> class.
        /// </summary>
        /// <param name="documentTemplate">The document template.</param>
        public PrintDialogViewModel(DocumentTemplate documentTemplate)
        {
            this._documentTemplate = documentTemplate;
        }

        /// <summary>
        /// Sets the messages. Messages differentiates on the <see cref="DocumentTemplate"/>
        /// </summary>
        public void Initialize()
        {
            // Must be called after construction for Message to be set; the constructor does not do
            // this.
            this.SetMessage();
        }

        private void SetMessage()
        {
            switch (this._documentTemplate)
            {
                case DocumentTemplate.Basic1Internal:
                    this.Message = Resources.PrintDialogViewModel_Message_Basic1Internal;
                    break;

                case DocumentTemplate.Basic2Internal:
                    this.Message = Resources.PrintDialogViewModel_Message_Basic2Internal;
                    break;

                case DocumentTemplate.B2BInternal:
                    this.Message = Resources.PrintDialogViewModel_Message_B2BInternal;
                    break;

                default:
                    throw new InvalidEnumArgumentException(String.Format(CultureInfo.InvariantCulture, "Invalid value for DocumentTemplate enum!"));
            }
        }
    }
}
