/*
 * Provides shared behaviour for the SEPA direct-debit view models: lookups from enum values to
 * display names, Word letter export, Excel grid export and an HTML print view. The constructor
 * builds name lists for MandateSepaType and MandateState from their Description attributes and
 * copies the default output settings from Exporter. For Word export, CreateTemplateDataSources
 * first pairs each mandate with its contact. ExportToWord then asks for print parameters when an
 * internal template needs them, writes them into every data source and opens the generated file.
 * For printing, items are turned into XML and transformed with an XSL file under the application's
 * HTML folder, and InjectPathsInHtml repoints stylesheet links to that folder; the export and
 * print methods catch their own errors and show them to the user instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;
using DevExpress.XtraGrid.Views.Grid;
using Lannetra.Common.Sepa.DataExchangeContainer;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.Model;
using Lannetra.Common.Sepa.DirectDebit.Model.ExportPrint;
using Lannetra.Common.Sepa.DirectDebit.View.MandateAdminUI;
using Lannetra.Common.Sepa.DirectDebit.View.MandateAdminViewModel;
using Lannetra.Common.Sepa.DirectDebit.View.MessageBoxes;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.Common.Exceptions.Presentation;

namespace Lannetra.Common.Sepa.DirectDebit.View
{
   /// <summary>
   /// Abstract base class for view models, based on the interface INotifyPropertyChanged.
   /// </summary>
	public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
	{
      #region Attributes

		/// <summary>
		/// Subfolder under ApplicationInfo.HtmlPath that holds both the XSL print template and the
		/// stylesheets that InjectPathsInHtml points link elements to.
		/// </summary>
		private const string _htmlFolderNamePart = "Sepa";
		private const string _xslFileName = "MandatesListPrint.xsl";

    /// <summary>
    /// Element names of the XML built by GetXmlPrintData and read by the XSL: root holds Date, an
    /// optional Company and a MandateList of MandateItem elements.
    /// </summary>
    private const string _xmlTagRoot = "root";
    private const string _xmlTagDate = "Date";
    private const string _xmlTagCompany = "Company";
    private const string _xmlTagMandateList = "MandateList";
    private const string _xmlTagMandateItem = "MandateItem";

		/// <summary>
		/// Set by Dispose(bool) and read by CheckIfObjectIsDisposed; it is private, so derived
		/// classes that need the disposed state keep their own flag.
		/// </summary>
		private bool _disposed;

      /// <summary>
      /// Id/name pairs built once in the constructor; the lookup methods below search them linearly
      /// and take the first match.
      /// </summary>
      private List<EnumWrapper> _mandateSepaTypes;
      private List<EnumWrapper> _mandateStatus;

		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

      #endregion //Attributes

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="ViewModelBase"/> class.
      /// </summary>
      protected ViewModelBase()
      {
         InitViewModelBase();
      }


      private void InitViewModelBase()
      {
         _mandateSepaTypes = new List<EnumWrapper>(GetEnumWrapper(typeof(MandateSepaType)));
         _mandateStatus = new List<EnumWrapper>(GetEnumWrapper(typeof(MandateState)));

         // Copied once at construction, so an existing view model keeps the Exporter defaults it
         // saw when it was created.
         DefaultOutputFolder = Exporter.DefaultOutputFolder;
         ExcelFileDefaultName = Exporter.ExcelFileDefaultName;
      }

      #endregion //Constructors

      #region Private enums

        protected virtual MandateSepaType MandateSepaTypeByName(string typeName)
        {
            // Matches on the display name produced by GetEnumWrapper, which is the Description
            // text when one is present, not necessarily the enum identifier, so callers must pass
            // the same name the lists show.
            var returnType = _mandateSepaTypes.Find(item => item.Name == typeName);
            return (MandateSepaType) returnType.Id;
        }


        protected virtual string MandateSepaTypeNameByType(MandateSepaType type)
        {
            // Reverse lookup by numeric value; when several wrappers share a value, the first one
            // in the list wins.
            var returnType = _mandateSepaTypes.Find(item => item.Id == (int)type);
            return returnType.Name;
        }


        protected virtual string MandateStateNameByType(MandateState state)
        {
            var returnState = _mandateStatus.Find(item => item.Id == (int)state);
            return returnState.Name;
        }

        /// <summary>
        /// Builds one EnumWrapper per enum value, keeping the numeric value as Id and choosing the
        /// display name from the member's Description attribute, falling back to the member
        /// identifier when there is no description or it is empty.
        /// </summary>
        protected static Collection<EnumWrapper> GetEnumWrapper(Type enumType)
        {
            if (enumType == null)
            {
                throw new ArgumentNullException("enumType");
            }

            var enumWrapperCollection = new Collection<EnumWrapper>();

            // Unboxing each value to int requires an int-backed enum; an enum with another
            // underlying type fails here with InvalidCastException.
            foreach (int index in Enum.GetValues(enumType))
            {
                var enumName = Enum.GetName(enumType, index);
                var name = enumName;

                var fieldInfo = enumType.GetField(enumName);
                var descriptionAttributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (descriptionAttributes.Length > 0)
                {
                    var description = descriptionAttributes[0].Description;
                    if (!string.IsNullOrEmpty(description))
                    {
                        var splitChar = "|";
                        var splitCharArray = splitChar.ToCharArray();

                        var splittedArray = description.Split(splitCharArray);
                        // With a separator the second part is used and any later parts are
                        // dropped; without one the whole text is used. Example: "Text A|Text B"
                        // gives "Text B", and "Text A" gives "Text A".
                        name = splittedArray.Length > 1 ? splittedArray[1] : splittedArray[0];
                    }
                }

                enumWrapperCollection.Add(new EnumWrapper(index, name));
            }

            return enumWrapperCollection;
        }

			#endregion //Private enums

      #region Properties public

        public ICompanyInfoData OwnCompanyInfoData { get; set; }

		   public string DefaultOutputFolder { get; private set; }

		   public string ExcelFileDefaultName { get; private set; }

      #endregion // Properties public

      #region Methods public

		   /// <summary>
		   /// Exports to word.
		   /// </summary>
		   /// <param name="documentTemplate">The document template.</param>
		   /// <param name="templateDataSources">The template data sources.</param>
		   /// <param name="applicationShortName">Name of the application short.</param>
		   /// <returns></returns>
		   public bool ExportToWord(DocumentTemplate documentTemplate, Collection<TemplateDataSource> templateDataSources, string applicationShortName)
		   {
			   CheckIfObjectIsDisposed();

			   // Becomes true only once a file path came back and was handed to the system to
			   // open. Empty input, a cancelled dialog, an empty path or any caught exception all
			   // leave it false.
			   var result = false;

			   try
			   {
				   // These checks throw inside the try block, so the general catch below logs them
				   // and shows them to the user, and the method returns false instead of
				   // propagating the exception.
				   if (templateDataSources == null)
				   {
					   throw new ArgumentNullException("templateDataSources");
				   }

				   if (string.IsNullOrWhiteSpace(applicationShortName))
				   {
					   throw new ArgumentNullException("applicationShortName");
				   }

				   // The finally block resets the cursor, and ShowPrintDialog also resets it once
				   // its dialog closes.
				   Cursor.Current = Cursors.WaitCursor;

				   if (templateDataSources.Count > 0)
				   {
                  bool continueExport;
					   // Internal templates need interval, amount and conversion date from the
					   // user, which ShowPrintDialog writes into every data source; external
					   // templates export without asking. An undefined template value ends in the
					   // general catch.
					   switch (documentTemplate)
					   {
						   case DocumentTemplate.Basic1Internal:
						   case DocumentTemplate.Basic2Internal:
						   case DocumentTemplate.B2BInternal:

							   continueExport = ShowPrintDialog(documentTemplate, templateDataSources) == DialogResult.OK;
							   break;
						   case DocumentTemplate.BasicExternal:
						   case DocumentTemplate.B2BExternal:
							   continueExport = true;
							   break;
						   default:
							   throw new ArgumentOutOfRangeException("documentTemplate");
					   }
					   if (continueExport)
					   {
						   var fullPath = Exporter.ExportToWordLetterCollectionTemplate(templateDataSources,
							   documentTemplate, applicationShortName);
						   if (!string.IsNullOrEmpty(fullPath))
						   {
							   // Mono.Runtime exists only under Mono, where DesktopOpener opens
							   // the file; otherwise Process.Start opens it with the associated
							   // application, and that call can throw Win32Exception.
							   if (Type.GetType("Mono.Runtime") != null)
								   DesktopOpener.Open(fullPath);
							   else
								   Process.Start(fullPath);
							   result = true;
						   }
					   }
				   }
			   }
			   catch (Win32Exception winException)
			   {
				   Log.Error(winException, @"ViewModelBase.ExportToWord: An error occured by exporting to word with OpenXML!
Message: {0}
StackTrace: {1}", winException.Message, winException.StackTrace);

				   // In this case the user is shown the output folder and, outside Mono, Explorer
				   // opens it; any other Win32 error is only logged.
				   if (winException.NativeErrorCode == 1155)
				   { //ERROR_NO_ASSOCIATION
					   using (var messageBox = new MessageBoxFileInfo(Exporter.DefaultOutputFolder))
					   {
						   messageBox.ShowDialog();
					   }
					   // Under Mono this point means the desktop has no opener; the message box names the folder.
					   if (Type.GetType("Mono.Runtime") == null)
						   Process.Start("explorer.exe", Exporter.DefaultOutputFolder);
				   }
			   }
			   catch (Exception ex)
			   {
				   Log.Error(ex, @"ViewModelBase.ExportToWord: An error occured by exporting to word with OpenXML!
Message: {0}
StackTrace: {1}", ex.Message, ex.StackTrace);

				   ExceptionDialogs.ShowExceptionToCustomer(ex);
			   }
			   finally
			   {
				   Cursor.Current = Cursors.Default;
			   }

			   return result;
		   }

	      /// <summary>
	      /// Creates the template data sources.
	      /// </summary>
	      /// <param name="contactItems">The contact items.</param>
	      /// <param name="mandateItems">The mandate items.</param>
	      /// <param name="creditorIdentifier">The creditor identifier.</param>
	      /// <returns></returns>
	      public Collection<TemplateDataSource> CreateTemplateDataSources(IList<IContactItem> contactItems,
				   IList<IMandateItem> mandateItems, string creditorIdentifier)
	      {
		      CheckIfObjectIsDisposed();
		      // Stays null when an argument check fails, so after the error dialog the caller
		      // receives null rather than an exception.
		      Collection<TemplateDataSource> templateDataSourceCollection = null;

		      try
		      {
			      if (contactItems == null)
			      {
				      throw new ArgumentNullException("contactItems");
			      }
			      if (mandateItems == null)
			      {
				      throw new ArgumentNullException("mandateItems");
			      }
			      if (creditorIdentifier == null)
			      {
				      throw new ArgumentNullException("creditorIdentifier");
			      }
			      templateDataSourceCollection = new Collection<TemplateDataSource>();

			      // One data source per mandate, in mandate order. The contact is the first one
			      // whose Id equals the mandate's ContactId, or null when none matches, and
			      // contacts without a mandate are left out.
			      foreach (var mandateItem in mandateItems)
			      {
				      var contactItem = contactItems.Where(contact => contact.Id == mandateItem.ContactId).FirstOrDefault();

				      // When OwnCompanyInfoData is null, each item gets its own new, empty
				      // CompanyInfoData.
				      var templateDataSource = new TemplateDataSource
				      {
					      ContactItem = contactItem,
					      MandateItem = mandateItem,
					      CompanyInfoData = OwnCompanyInfoData ?? new CompanyInfoData(),
					      CreditorIdentifier = creditorIdentifier
				      };

				      templateDataSourceCollection.Add(templateDataSource);
			      }
		      }
		      catch (Exception ex)
		      {
			      Log.Error(ex, @"ViewModelBase.CreateTemplateDataSources: An error occured by exporting to word with OpenXML!
Message: {0}
StackTrace: {1}", ex.Message, ex.StackTrace);

			      ExceptionDialogs.ShowExceptionToCustomer(ex);
		      }

		      return templateDataSourceCollection;
	      }

	      /// <summary>
		   /// Exports to excel.
		   /// </summary>
		   /// <param name="gridView">The gridView.</param>
		   /// <param name="fullPath">The full path.</param>
		   public virtual void ExportToExcel(GridView gridView, string fullPath)
		   {
			   CheckIfObjectIsDisposed();

			   try
			   {
				   // Errors are shown to the user and swallowed; the method returns nothing, so
				   // callers cannot tell whether the file was written.
				   Exporter.ExportToExcel(gridView, fullPath);
			   }
			   catch (Exception ex)
			   {
				   ExceptionDialogs.ShowExceptionToCustomer(ex);
			   }
		   }

			/// <summary>
			/// Returns the HTML for the print view, or an empty string after an error dialog when
			/// the input is null or building the XML or running the XSL transform fails.
			/// </summary>
			public string ToHtmlForPrint(IEnumerable<IXmlSerializable> itemsCollection)
			{
				CheckIfObjectIsDisposed();

				try
				{
					if (itemsCollection == null)
					{
						throw new ArgumentNullException("itemsCollection");
					}
					//translate to xml
					var xml = GetXmlPrintData(itemsCollection);

					//translate with xslt into html
					return TransformXmlPrintData(xml);
				}
				catch (Exception ex)
				{
					ExceptionDialogs.ShowExceptionToCustomer(ex);
				}
				return string.Empty;
			}

		   /// <summary>
		   /// Rewrites the href of every link element so it lies under ApplicationInfo.HtmlPath and
		   /// the Sepa subfolder, letting relatively referenced stylesheets load from disk.
		   /// Example: href "print.css" becomes HtmlPath combined with "Sepa" and "print.css". A
		   /// null document is ignored.
		   /// </summary>
		   public void InjectPathsInHtml(HtmlDocument htmlDocument)
			{
				CheckIfObjectIsDisposed();

				if (htmlDocument != null)
				{
					foreach (HtmlElement htmlElement in htmlDocument.GetElementsByTagName(@"link"))
					{
						var htmlHref = htmlElement.GetAttribute(@"href");
						htmlElement.SetAttribute(@"href", Path.Combine(ApplicationInfo.HtmlPath, _htmlFolderNamePart, htmlHref));
					}
				}
			}
	   #endregion

      #region Methods private

		   /// <summary>
		   /// Loads the XSL from the Sepa subfolder of HtmlPath on every call, runs it over the XML
		   /// string and collects the output in a StringBuilder. A missing or invalid XSL file
		   /// throws, and ToHtmlForPrint catches that.
		   /// </summary>
		   [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
		   private static string TransformXmlPrintData(string xmlData)
		   {
			   var htmlBuilder = new StringBuilder();

			   var xslt = new XslCompiledTransform();
			   var pathToXsl = Path.Combine(ApplicationInfo.HtmlPath, _htmlFolderNamePart, _xslFileName);
			   xslt.Load(pathToXsl);

			   using (var xmlReaderTextReader = new StringReader(xmlData))
			   {
				   using (var xmlReader = XmlReader.Create(xmlReaderTextReader))
				   {
					   // The writer is disposed before htmlBuilder is read, so all of its buffered
					   // output has reached the builder.
					   using (XmlWriter xmlWriter = XmlWriter.Create(htmlBuilder))
					   {
						   xslt.Transform(xmlReader, xmlWriter);
					   }
				   }
			   }

			   return htmlBuilder.ToString();
		   }

		   /// <summary>
		   /// Shows the dialog that matches the template. Only on OK does it copy the entered
		   /// interval, amount and conversion date into every data source, replacing earlier
		   /// values. External templates throw ArgumentOutOfRangeException, and the dialogs and
		   /// their view model are disposed whatever the outcome.
		   /// </summary>
		   private static DialogResult ShowPrintDialog(DocumentTemplate documentTemplate,
		                                               IEnumerable<TemplateDataSource> templateDataSources)
		   {
			   DialogResult dialogResult;
			   PrintDialog1 printDialog1 = null;
			   PrintDialog2 printDialog2 = null;
			   PrintDialogViewModel printDialogViewModel = null;

			   try
			   {
				   printDialogViewModel = new PrintDialogViewModel(documentTemplate); //not implemented using (...)
				   switch (documentTemplate)
				   {
					   case DocumentTemplate.Basic1Internal:
					   case DocumentTemplate.Basic2Internal:
						   printDialog1 = new PrintDialog1(printDialogViewModel);
						   dialogResult = printDialog1.ShowDialog();
						   break;
					   case DocumentTemplate.B2BInternal:
						   printDialog2 = new PrintDialog2(printDialogViewModel);
						   dialogResult = printDialog2.ShowDialog();
						   break;
					   default:
						   throw new ArgumentOutOfRangeException("documentTemplate");
				   }

				   if (dialogResult == DialogResult.OK)
				   {
					   foreach (var templateDataSource in templateDataSources)
					   {
						   templateDataSource.Interval = printDialogViewModel.Interval;
						   templateDataSource.Amount = printDialogViewModel.AmountTyped;
						   templateDataSource.ConversionDate = printDialogViewModel.ConversionDateTyped;
					   }
				   }
			   }
			   finally
			   {
				   if (printDialog1 != null) 
               printDialog1.Dispose();
				   if (printDialog2 != null) 
               printDialog2.Dispose();
              if (printDialogViewModel != null)
                  printDialogViewModel.Dispose();

               // Restores the default cursor that ExportToWord set to a wait cursor before calling
               // this method.
               Cursor.Current = Cursors.Default;
			   }

			   return dialogResult;
		   }

		   /// <summary>
		   /// Produces the document the XSL reads: root holds Date with today's date in
		   /// day.month.year form, Company only when OwnCompanyInfoData is set, and a MandateList
		   /// in which each item writes its own fields inside a MandateItem element. An empty
		   /// sequence still yields an empty MandateList.
		   /// </summary>
		   private string GetXmlPrintData(IEnumerable<IXmlSerializable> items)
			{
				var builder = new StringBuilder();

				using (var writer = XmlWriter.Create(builder))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement(_xmlTagRoot);
					writer.WriteElementString(_xmlTagDate, DateTime.Now.ToString(@"dd.MM.yyyy", CultureInfo.CurrentCulture));

					if (OwnCompanyInfoData != null)
					{
						// Name and Name2 are joined by one space; a null part becomes empty text,
						// which leaves a leading or trailing space.
						var companyCaption = string.Format(CultureInfo.InvariantCulture, @"{0} {1}",
							OwnCompanyInfoData.Name, OwnCompanyInfoData.Name2);

						writer.WriteElementString(_xmlTagCompany, companyCaption);
					}

					writer.WriteStartElement(_xmlTagMandateList);
					foreach (var item in items)
					{
						writer.WriteStartElement(_xmlTagMandateItem);
						item.WriteXml(writer);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndDocument();
					writer.Flush();
				}

				return builder.ToString();
			}

      #endregion //Methods private

      #region Methods INotifyPropertyChanged Members

			public event PropertyChangedEventHandler PropertyChanged;

			protected virtual void OnPropertyChanged(string propertyName)
			{
            CheckIfObjectIsDisposed();

            // Copying the delegate to a local means a handler removed by another thread between
            // the check and the call cannot leave a null delegate to invoke. Raising a change
            // after Dispose throws ObjectDisposedException.
            var handler = PropertyChanged;
            if (handler != null)
            {
				 var e = new PropertyChangedEventArgs(propertyName);
				 handler(this, e);
            }
			}

			/// <summary>
			/// Warns the developer if this object does not have
			/// a public property with the specified name. This
			/// method does not exist in a Release build.
			/// </summary>
			[Conditional("DEBUG")]
			[DebuggerStepThrough]
			public void VerifyPropertyName(string propertyName)
			{
				// Verify that the property name matches a real,
				// public, instance property on this object.
				if (TypeDescriptor.GetProperties(this)[propertyName] == null)
				{
					// The message is used only when ThrowOnInvalidPropertyName is true; otherwise
					// an unknown name passes without any report.
					string msg = "Invalid property name: " + propertyName;

					if (ThrowOnInvalidPropertyName)
					{
						throw new ArgumentException(msg);
					}
				}
			}

			/// <summary>
			/// Returns whether an exception is thrown
			/// when an invalid property name is passed to the VerifyPropertyName method.
			/// The default value is false, but subclasses used by unit tests might
			/// override this property's getter to return true.
			/// </summary>
			[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
			protected virtual bool ThrowOnInvalidPropertyName
			{
				get;
				private set;
			}

      #endregion //Methods INotifyPropertyChanged Members

      #region Methods IDisposable Members

      /// <summary>
      /// Runs the shared disposal path and suppresses finalization; this class declares no
      /// finalizer.
      /// </summary>
      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Only marks the instance as disposed, because this class holds nothing to release, and
      /// repeated calls return early. Overrides release their own resources first and then call
      /// this.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
			if (_disposed) return;

         _disposed = true;
      }

      /// <summary>
      /// The export, print and notification methods call this first, so they fail at once after
      /// Dispose.
      /// </summary>
      protected virtual void CheckIfObjectIsDisposed()
      {
         if (_disposed)
         {
            throw new ObjectDisposedException(GetType().ToString());
         }
      }

      #endregion // Methods IDisposable Members
   }
}
