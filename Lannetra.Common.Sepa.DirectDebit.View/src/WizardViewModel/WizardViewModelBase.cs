/*
 * Extends the shared view model base with a wizard repository that is disposed together with the
 * view model, and defines GridDataItem, the row type for the wizard's mandate data. GridDataItem
 * holds contact and mandate values and raises PropertyChanged for Selected, MandateType,
 * MandateNumber and PrintStatus. It also writes itself as XML for the HTML print path in
 * ViewModelBase, putting a non-breaking-space entity in place of empty values and ignorable dates.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;
using DevExpress.XtraGrid.Columns;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.Model;
using Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer;

namespace Lannetra.Common.Sepa.DirectDebit.View.WizardViewModel
{
	internal class WizardViewModelBase : ViewModelBase
	{
		/// <summary>
		/// Needed because the base flag is private; Dispose sets this flag and, through the base
		/// call, the base flag as well.
		/// </summary>
		private bool _disposed;

		protected WizardViewModelBase()
		{
		}

		#region Repository

		protected WizardRepository WizardRepository { get; set; }

		/// <summary>
		/// Disposes the repository only on an explicit Dispose (disposing true) and only the first
		/// time, then always lets the base class mark itself disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing && WizardRepository != null)
				{
					WizardRepository.Dispose();
				}
				_disposed = true;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Checks this class's flag instead of the base one; both are set during the same Dispose
		/// call, so they agree.
		/// </summary>
		protected override void CheckIfObjectIsDisposed()
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().ToString());
			}
		}

		#endregion //Repository

		#region Nested type: GridDataItem

		/// <summary>
		/// Browsable(false) hides the type, and the properties marked the same way, from
		/// component-model property listings.
		/// </summary>
		[Browsable(false)]
		internal sealed class GridDataItem : INotifyPropertyChanged, IXmlSerializable
		{
			/// <summary>
			/// Placeholder returned for empty values so that every printed cell has content.
			/// </summary>
			private const string NonBreakingSpace = @"&nbsp;";

		    private const string XmlTagMandateNumber = @"MandateNumber";
		    private const string XmlTagContactNumber = @"ContactNumber";
		    private const string XmlTagCompanyName = @"CompanyName";
		    private const string XmlTagFirstName = @"FirstName";
		    private const string XmlTagLastName = @"LastName";
		    private const string XmlTagCreated = @"Created";
		    private const string XmlTagValidUntil = @"ValidUntil";
		    private const string XmlTagMandateStatus = @"MandateStatus";

			[Browsable(false)]
			public int ContactId{ get; set; }

			[Browsable(false)]
			public MandateState MandateState { get; set; }

			[Browsable(false)]
			public DateTime MandateValidUntil { get; set; }

			[Browsable(false)]
			public DateTime MandateReception { get; set; }

         private bool _selected;
			public bool Selected
			{
				get
				{
					return _selected;
				}
				set
				{
					_selected = value;
					OnPropertyChanged(@"Selected");
				}
			}

			public string ContactNumber { get; set; }

			public string CompanyName { get; set; }

			public string FirstName { get; set; }

			public string LastName { get; set; }

			public string City { get; set; }

         private string _mandateType;
			public string MandateType
			{
				get { return _mandateType; }
				set
				{
					_mandateType = value;
					OnPropertyChanged(@"MandateType");
				}
			}

			private string _mandateNumber;
			public string MandateNumber
			{
				get { return _mandateNumber; }
				set
				{
					_mandateNumber = value;
					// Uses the XML tag constant as the property name; its text matches the
					// property name exactly.
					OnPropertyChanged(XmlTagMandateNumber);
				}
			}

			public DateTime Created { get; set; }

			public DateTime ValidUntil { get; set; }

			public string MandateStatus { get; set; }

         private string _printStatus;
			public string PrintStatus
			{
				get
				{
					return _printStatus;
				}
				set
				{
					_printStatus = value;
					OnPropertyChanged(@"PrintStatus");
				}
			}

			/// <summary>
			/// Maps a value to its printed text. Null, a whitespace-only string or a date that
			/// MandateBusinessRules treats as ignorable gives the placeholder, other dates use the
			/// current culture's short date format, and anything else uses ToString.
			/// </summary>
			private static string GetValueForHtmlPrint(object mandateProperty)
			{
				if (mandateProperty == null)
				{
					return NonBreakingSpace;
				}
				else if (mandateProperty is DateTime)
				{
					if (MandateBusinessRules.IsIgnorableDate((DateTime)mandateProperty))
					{
						return NonBreakingSpace;
					}
					return ((DateTime)mandateProperty).ToShortDateString();
				}
				else
				{
					if (!string.IsNullOrWhiteSpace(mandateProperty.ToString()))
					{
						return mandateProperty.ToString();
					}
					return NonBreakingSpace;
				}
			}

			#region INotifyPropertyChanged Members

			public event PropertyChangedEventHandler PropertyChanged;

			private void OnPropertyChanged(string propertyName)
			{
				var handler = PropertyChanged;
				if (handler != null)
				{
					var e = new PropertyChangedEventArgs(propertyName);
					handler(this, e);
				}
			}

			#endregion //INotifyPropertyChanged Members

			#region IXmlSerializable Members

			public System.Xml.Schema.XmlSchema GetSchema()
			{
				return null;
			}
        
			/// <summary>
			/// Items are only written out for printing; reading them back is not supported.
			/// </summary>
			public void ReadXml(XmlReader reader)
			{
				throw new NotSupportedException();
			}
        
			/// <summary>
			/// Writes eight child elements in a fixed order inside the MandateItem element that the
			/// caller opened; City, MandateType, PrintStatus and the hidden properties are not
			/// written.
			/// </summary>
			public void WriteXml(XmlWriter writer)
			{
				if (writer == null)
				{
					throw new ArgumentNullException("writer");
				}
				writer.WriteElementString(XmlTagMandateNumber,     GetValueForHtmlPrint(MandateNumber));
				writer.WriteElementString(XmlTagContactNumber,     GetValueForHtmlPrint(ContactNumber));
				writer.WriteElementString(XmlTagCompanyName,       GetValueForHtmlPrint(CompanyName));
				writer.WriteElementString(XmlTagFirstName,         GetValueForHtmlPrint(FirstName));
				writer.WriteElementString(XmlTagLastName,          GetValueForHtmlPrint(LastName));
				writer.WriteElementString(XmlTagCreated,           GetValueForHtmlPrint(Created));
				writer.WriteElementString(XmlTagValidUntil,        GetValueForHtmlPrint(ValidUntil));
				writer.WriteElementString(XmlTagMandateStatus, GetValueForHtmlPrint(MandateStatus));
			}

			#endregion
		}

		#endregion
	}
}
