using System;
using System.ComponentModel;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.Model;
using Lannetra.Common.Sepa.DirectDebit.Model.ExportPrint;
using Lannetra.Common.Sepa.DirectDebit.View.Properties;

namespace Lannetra.Common.Sepa.DirectDebit.View.PrintWizardViewModel
{
    internal class PrintWizardViewModelBase : ViewModelBase
    {
        private bool _disposed;

        protected PrintWizardViewModelBase()
        {
        }

        protected PrintWizardRepository WizardRepository { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing && this.WizardRepository != null)
                {
                    this.WizardRepository.Dispose();
                }

                this._disposed = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Class defining data structure of grid items in the print wizard.
        /// </summary>
        [Browsable(false)]
        public sealed class GridDataItem : INotifyPropertyChanged
        {
            private bool _selected;
            private string _printStatus;

            [Browsable(false)]
            public int ContactId { get; set; }

            public bool Selected
            {
                get => this._selected;
                set
                {
                    this._selected = value;
                    this.OnPropertyChanged("Selected");
                }
            }

            public string MandateNumber { get; set; }

            public string Status { get; set; }

            public string ContactNumber { get; set; }

            public string CompanyName { get; set; }

            public string FirstName { get; set; }

            public string LastName { get; set; }

            public DateTime CreatedDate { get; set; }

            public string PrintStatus
            {
                get => this._printStatus;
                set
                {
                    this._printStatus = value;
                    this.OnPropertyChanged("PrintStatus");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            private void OnPropertyChanged(string propertyName)
            {
                var handler = this.PropertyChanged;
                if (handler != null)
                {
                    var e = new PropertyChangedEventArgs(propertyName);
                    handler(this, e);
                }
            }
        }
    }
}
