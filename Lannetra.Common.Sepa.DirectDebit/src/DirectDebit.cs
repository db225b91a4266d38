/*
 * Exposes a COM-visible entry point that a host program uses to open mandate dialogs and wizards,
 * query mandate business rules, write OpenXML mandate letters and read creditor data. Each call
 * that needs data builds a BusinessLogic from the caller's context and application short name and
 * disposes it before returning, so nothing is kept between calls except the logger. Rule queries
 * are forwarded to the static MandateBusinessRules. On an exception, each method logs it, shows it
 * to the user and then throws a fixed failure HRESULT, so a COM caller gets an error code rather
 * than a .NET exception. The one exception is the no-association case in PrintToOpenXml, which
 * ends normally.
 */
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer;
using Lannetra.Common.Sepa.DirectDebit.View;
using Tallatix.Common.Exceptions.Presentation;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Diagnostics;
using Lannetra.Common.Sepa.DirectDebit.Model.ExportPrint;
using Lannetra.Common.Sepa.DirectDebit.View.MandateAdminUI;
using Lannetra.Common.Sepa.DirectDebit.View.MandateAdminViewModel;
using Lannetra.Common.Sepa.DirectDebit.View.WizardUI;
using Lannetra.Common.Sepa.DirectDebit.View.PrintWizardUI;
using Lannetra.Common.Sepa.DirectDebit.View.MessageBoxes;

namespace Lannetra.Common.Sepa.DirectDebit
{
    /// <summary>
    /// ClassInterfaceType.None means COM generates no class interface, so clients reach the object
    /// only through IDirectDebit. The fixed Guid keeps the class identity stable for registration.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("061B94E0-4C89-46B4-AF01-92C601B23CF5"), ComVisible(true)]
    public class DirectDebit : IDirectDebit
    {
        #region Static prperties
        /// <summary>
        /// Shared by all instances. Every catch block writes the exception here, with its message
        /// and stack trace, before anything is shown to the user.
        /// </summary>
        private static readonly Hmg.Core.Diagnostics.Logging.Logger Log = Hmg.Core.Diagnostics.Logging.LogManager.GetCurrentClassLogger();
        #endregion

        #region Public methods

        public int ShowDialog(ref IMandateItem mandateItem, IContactItem contactItem, IMandateList mandateList, int parentWindowHandle, string context, string applicationShortName)
        {
            // These checks run before the try block, so a bad argument throws
            // ArgumentNullException straight to the caller without being logged or shown. A zero
            // window handle is rejected the same way as a null argument.
            if (mandateItem == null)
                throw new ArgumentNullException("mandateItem");
            if (contactItem == null)
                throw new ArgumentNullException("contactItem");
            if (parentWindowHandle == 0)
                throw new ArgumentNullException("parentWindowHandle");
            if (String.IsNullOrEmpty(context))
                throw new ArgumentNullException("context");
            if (String.IsNullOrEmpty(applicationShortName))
                throw new ArgumentNullException("applicationShortName");

            // Returned cast to int, so the COM caller gets the numeric DialogResult. The form's
            // result overwrites it whenever the dialog closes normally.
            DialogResult dialogResult = DialogResult.Cancel;
            try
            {
                // The three usings are disposed in reverse order (form, then view model, then
                // business logic) once the modal dialog closes. The business logic therefore stays
                // open for as long as the view model and form exist.
                using (IBusinessLogic businessLogic = new BusinessLogic(context, applicationShortName))
                using (var viewModel = new EditDialogViewModel(ref mandateItem, contactItem, mandateList, businessLogic))
                using (var form = new EditDialog(viewModel))
                {
                    form.StartPosition = FormStartPosition.CenterParent;
                    // Wrapping the raw handle makes the caller's window the owner, which
                    // CenterParent needs in order to place the dialog over it.
                    dialogResult = form.ShowDialog(new Win32WindowHandle(new IntPtr(parentWindowHandle)));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "DirectDebit->ShowDialog: An error occured!\nMessage: {0}\nStackTrace: {1}", ex.Message, ex.StackTrace);
                ExceptionDialogs.ShowExceptionToCustomer(ex, new Win32WindowHandle(new IntPtr(parentWindowHandle)));
                // ThrowExceptionForHR with a failure code always throws. Passing -1 as error info
                // makes it ignore any IErrorInfo set on the thread, so the caller gets only this
                // code and the original exception stays in the log.
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004005), new IntPtr(-1));
            }

            return (int)dialogResult;
        }

        public void ShowWizard(int parentWindowHandle, string context, string applicationShortName)
        {
            if (parentWindowHandle == 0)
                throw new ArgumentNullException("parentWindowHandle");
            if (String.IsNullOrEmpty(context))
                throw new ArgumentNullException("context");
            if (String.IsNullOrEmpty(applicationShortName))
                throw new ArgumentNullException("applicationShortName");
            try
            {
                // Follows the same shape as ShowDialog, but the wizard's dialog result is
                // discarded, so only exceptions reach the caller.
                using (IBusinessLogic businessLogic = new BusinessLogic(context, applicationShortName))
                using (var sepaMandateWizardForm = new SepaMandateWizardForm(businessLogic))
                {
                    sepaMandateWizardForm.ShowDialog(new Win32WindowHandle(new IntPtr(parentWindowHandle)));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "DirectDebit->ShowWizard: An error occured!\nMessage: {0}\nStackTrace: {1}", ex.Message, ex.StackTrace);
                ExceptionDialogs.ShowExceptionToCustomer(ex, new Win32WindowHandle(new IntPtr(parentWindowHandle)));
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004005), new IntPtr(-1));
            }
        }

        public void ShowPrintWizard(int parentWindowHandle, string context, string applicationShortName)
        {
            if (parentWindowHandle == 0)
                throw new ArgumentNullException("parentWindowHandle");
            if (String.IsNullOrEmpty(context))
                throw new ArgumentNullException("context");
            if (String.IsNullOrEmpty(applicationShortName))
                throw new ArgumentNullException("applicationShortName");
            try
            {
                using (IBusinessLogic businessLogic = new BusinessLogic(context, applicationShortName))
                using (var printWizardForm = new PrintWizardForm(businessLogic))
                {
                    // The print wizard likewise returns nothing to the caller; it works on its own
                    // with the business logic it is given.
                    printWizardForm.ShowDialog(new Win32WindowHandle(new IntPtr(parentWindowHandle)));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "DirectDebit->ShowPrintWizard: An error occured!\nMessage: {0}\nStackTrace: {1}", ex.Message, ex.StackTrace);
                ExceptionDialogs.ShowExceptionToCustomer(ex, new Win32WindowHandle(new IntPtr(parentWindowHandle)));
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004005), new IntPtr(-1));
            }
        }

        public bool CanMandateDelete(ref IMandateItem mandateItem)
        {
            if (mandateItem == null)
                throw new ArgumentNullException("mandateItem");

            bool canMandateDelete = false;
            try
            {
                // The mandate is passed on by ref, so whatever reference MandateBusinessRules
                // leaves in the variable is what the COM caller gets back.
                canMandateDelete = MandateBusinessRules.CanMandateDelete(ref mandateItem);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "DirectDebit->CanMandateDelete: An error occured!\nMessage: {0}\nStackTrace: {1}", ex.Message, ex.StackTrace);
                ExceptionDialogs.ShowExceptionToCustomer(ex);
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004005), new IntPtr(-1));
            }
            
            return canMandateDelete;
        }

        public bool IsMandateValidForPayment(IMandateItem mandateItem)
        {
            if (mandateItem == null)
                throw new ArgumentNullException("mandateItem");

            bool isMandateValidForPayment = false;
            try
            {
                isMandateValidForPayment = MandateBusinessRules.IsMandateValidForPayment(mandateItem);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "DirectDebit->IsMandateValidForPayment: An error occured!\nMessage: {0}\nStackTrace: {1}", ex.Message, ex.StackTrace);
                ExceptionDialogs.ShowExceptionToCustomer(ex);
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004005), new IntPtr(-1));
            }

            return isMandateValidForPayment;
        }

        public SequenceType GetMandatesSequenceType(IMandateItem mandateItem)
        {
            // Unlike its neighbours, this method has no null check, so a null mandate goes
            // straight to MandateBusinessRules and any exception it raises takes the catch path.
            SequenceType sequenceType = SequenceType.sqRCUR;
            try
            {
                sequenceType = MandateBusinessRules.GetMandatesSequenceType(mandateItem);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "DirectDebit->GetMandatesSequenceType: An error occured!\nMessage: {0}\nStackTrace: {1}", ex.Message, ex.StackTrace);
                ExceptionDialogs.ShowExceptionToCustomer(ex);
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004005), new IntPtr(-1));
            }
            
            return sequenceType;
        }

        public DateTime GetMandatesSignedDate(IMandateItem mandateItem)
        {
            if (mandateItem == null)
                throw new ArgumentNullException("mandateItem");

            // Today's local date with no time part. The rules' result replaces it on success, and
            // the catch never returns it because it ends by throwing.
            DateTime date = DateTime.Now.Date;
            try
            {
                date = MandateBusinessRules.GetMandatesSignedDate(mandateItem);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "DirectDebit->GetMandatesSignedDate: An error occured!\nMessage: {0}\nStackTrace: {1}", ex.Message, ex.StackTrace);
                ExceptionDialogs.ShowExceptionToCustomer(ex);
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004005), new IntPtr(-1));
            }
            
            return date;
        }

        public String GetPreferredMandateNumber(IMandateList mandateList)
        {
            if (mandateList == null)
                throw new ArgumentNullException("mandateList");

            string number = String.Empty;
            try
            {
                // Acts as the floor for the maximum search: only a mandate whose ValidUntil is
                // strictly later can be picked. If no mandate qualifies, the empty number is
                // returned.
                DateTime validUntil = new DateTime(1970, 1, 1);
                for (int i = 0; i < mandateList.Count; i++)
                {
                    var mandateItem = mandateList.Item(i);
                    // Null entries in the list are skipped rather than treated as errors.
                    if (mandateItem == null)
                        continue;

                    // This goes through the public method rather than MandateBusinessRules
                    // directly. An error there is therefore logged and shown inside that call
                    // first, and the exception it then throws is caught again by this method's
                    // catch.
                    bool isValidForPayment = IsMandateValidForPayment(mandateItem);
                    if (!isValidForPayment)
                        continue;

                    // The comparison is strictly greater, so a tie keeps the earlier entry.
                    // Example with three valid mandates: index 0 ends latest, index 1 ends earlier
                    // and index 2 ends on the same day as index 0. Index 0 is taken, index 1 is
                    // not later, index 2 only ties, so index 0's number is returned.
                    if (DateTime.Compare(mandateItem.ValidUntil, validUntil) > 0)
                    {
                        validUntil = mandateItem.ValidUntil;
                        number = mandateItem.Number;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "DirectDebit->GetPreferredMandateNumber: An error occured!\nMessage: {0}\nStackTrace: {1}", ex.Message, ex.StackTrace);
                ExceptionDialogs.ShowExceptionToCustomer(ex);
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004005), new IntPtr(-1));
            }
            
            return number;
        }

        public void SetMandateUsed(ref IMandateItem mandateItem)
        {
            if (mandateItem == null)
                throw new ArgumentNullException("mandateItem");

            try
            {
                // Changes the rules make to the mandate reach the caller through the ref
                // parameter.
                MandateBusinessRules.SetMandateUsed(ref mandateItem);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "DirectDebit->SetMandateUsed: An error occured!\nMessage: {0}\nStackTrace: {1}", ex.Message, ex.StackTrace);
                ExceptionDialogs.ShowExceptionToCustomer(ex);
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004005), new IntPtr(-1));
            }    
        }

        public void PrintToOpenXml(IMandateList mandateList, IContactList contactList, string outputPath, string context, string applicationShortName)
        {
            // Only null is rejected here, not empty strings. An empty outputPath is passed on to
            // the exporter, and in the no-association path it is replaced by the default output
            // folder.
            if (mandateList == null)
            {
                throw new ArgumentNullException("mandateList");
            }
            if (contactList == null)
            {
                throw new ArgumentNullException("contactList");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (applicationShortName == null)
            {
                throw new ArgumentNullException("applicationShortName");
            }

            try
            {
                string creditorIdentifier = string.Empty;
                ICompanyInfoData companyInfo = null;
                // The business logic is used only to read the creditor identifier and company
                // info, and it is disposed before any document is built.
                using (var businessLogic = new BusinessLogic(context, applicationShortName))
                {
                    //gathering data sources
                    creditorIdentifier = businessLogic.DataAccess.LoadCreditorIdentifier();
                    companyInfo = businessLogic.DataAccess.LoadCompanyInfo();
                }

                //build lookup table for contact
                Dictionary<int, IContactItem> dictContactsById = new Dictionary<int, IContactItem>();
                for (int i = 0; i < contactList.Count; i++)
                {
                    IContactItem contactItem = contactList.Item(i);
                    // Uses indexer assignment, so a repeated contact Id keeps the last item
                    // instead of throwing.
                    dictContactsById[contactItem.Id] = contactItem;
                }

                //load templates
                Collection<TemplateDataSource> b2bTemplates = new Collection<TemplateDataSource>();
                Collection<TemplateDataSource> coreTemplates = new Collection<TemplateDataSource>();
                for (int i = 0; i < mandateList.Count; i++)
                {
                    IMandateItem mandateItem = mandateList.Item(i);
                    // A single mandate without a matching contact aborts the whole export before
                    // any letter is written. The exception lands in the general catch below.
                    if (!dictContactsById.ContainsKey(mandateItem.ContactId))
                        throw new InvalidOperationException("Contact not found for a mandate");

                    IContactItem contactItem = dictContactsById[mandateItem.ContactId];
                    TemplateDataSource dataSource;

                    // A null company info is replaced by an empty CompanyInfoData, so every data
                    // source carries an object.
                    dataSource = new TemplateDataSource()
                    {
                        ContactItem = contactItem,
                        CreditorIdentifier = creditorIdentifier,
                        MandateItem = mandateItem,
                        CompanyInfoData = companyInfo ?? new Lannetra.Common.Sepa.DataExchangeContainer.CompanyInfoData()
                    };

                    // Mandates are split by type so that each group can be exported with its own
                    // template.
                    switch (mandateItem.Type)
                    {
                        case MandateSepaType.B2B:
                            b2bTemplates.Add(dataSource);
                            break;
                        case MandateSepaType.Cor1:
                            coreTemplates.Add(dataSource);
                            break;
                        default:
                            // Only B2B and Cor1 are supported; any other type stops the export.
                            throw new InvalidOperationException("Export for this mandate type is not implemented");
                    }
                }

                //export when there are items found
                Win32Exception openError = null;
                if (b2bTemplates.Count > 0)
                {
                    // The exporter receives only the first collected B2B entry, together with the
                    // B2B template. An empty returned path means nothing is opened.
                    string outputDocument = Lannetra.Common.Sepa.DirectDebit.Model.ExportPrint.Exporter.ExportToWordLetterSingleTemplate(b2bTemplates[0], DocumentTemplate.B2BExternal, outputPath, applicationShortName);
                    if (!String.IsNullOrEmpty(outputDocument))
                    {
                        // Opening the document by shell association throws a Win32Exception when
                        // no program is registered for it; it is raised once the Core letter is written too.
                        try
                        {
                            // Type.GetType("Mono.Runtime") returns non-null only under Mono. There
                            // DesktopOpener is used; on .NET the file is started through its shell
                            // association.
                            if (Type.GetType("Mono.Runtime") != null)
                                DesktopOpener.Open(outputDocument);
                            else
                                Process.Start(outputDocument);
                        }
                        catch (Win32Exception ex)
                        {
                            // The failure is kept instead of thrown, so the Core letter below is
                            // still exported and opened.
                            openError = ex;
                        }
                    }
                }

                // Opening this document is not wrapped. A Win32Exception here goes straight to the
                // catch below, and any failure saved from the B2B letter is then not rethrown.
                if (coreTemplates.Count > 0)
                {
                    string outputDocument = Lannetra.Common.Sepa.DirectDebit.Model.ExportPrint.Exporter.ExportToWordLetterSingleTemplate(coreTemplates[0], DocumentTemplate.BasicExternal, outputPath, applicationShortName);
                    if (!String.IsNullOrEmpty(outputDocument))
                    {
                        if (Type.GetType("Mono.Runtime") != null)
                            DesktopOpener.Open(outputDocument);
                        else
                            Process.Start(outputDocument);
                    }
                }

                // Raised only after both groups have been handled, so the no-association handling
                // below runs once for the saved B2B failure.
                if (openError != null)
                    throw openError;
            }
            catch (Win32Exception ex)
            {
                // This catch must come before the general Exception catch, because C# requires the
                // more specific type first. It handles failures to open the exported documents.
                Log.Error(ex, "DirectDebit->PrintToOpenXml: An error occured by exporting to word with OpenXML!\nMessage: {0}\nStackTrace: {1}", ex.Message, ex.StackTrace);
                // With code 1155 the method ends normally: the user is shown the folder, Explorer
                // opens it on Windows, and the caller gets no error.
                if (ex.NativeErrorCode == 1155)
                {
                    //ERROR_NO_ASSOCIATION
                    string outputFolder = string.IsNullOrWhiteSpace(outputPath) ? Exporter.DefaultOutputFolder : outputPath;
                    using (var form = new MessageBoxFileInfo(outputFolder))
                    {
                        form.ShowDialog();
                    }
                    // Under Mono this point means the desktop has no opener; the message box names the folder.
                    if (Type.GetType("Mono.Runtime") == null)
                        Process.Start("explorer.exe", outputFolder);
                    return;
                }
                else
                {
                    // Any other native error code follows the common path of a customer dialog and
                    // a failure HRESULT.
                    ExceptionDialogs.ShowExceptionToCustomer(ex);
                    Marshal.ThrowExceptionForHR(unchecked((int)0x80004005), new IntPtr(-1));
                }
            }
            catch (Exception ex)
            {
                // Non-Win32 failures, such as a missing contact or an unsupported mandate type,
                // first show the raw message in a plain message box. They then follow the common
                // log, dialog and throw path.
                MessageBox.Show(String.Format(CultureInfo.InvariantCulture, "{0}", ex.Message));
                Log.Error(ex, "DirectDebit->PrintToOpenXml: An error occured!\nMessage: {0}\nStackTrace: {1}", ex.Message, ex.StackTrace);
                ExceptionDialogs.ShowExceptionToCustomer(ex);
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004005), new IntPtr(-1));
            }
        }

        public IbanBicConversionState IsAlreadyConvertedToIbanBic(string companyGuid, string context, string applicationShortName, int parentWindowHandle, bool showUserMessage)
        {
            if (String.IsNullOrEmpty(companyGuid))
                throw new ArgumentNullException("companyGuid");
            if (String.IsNullOrEmpty(context))
                throw new ArgumentNullException("context");
            if (String.IsNullOrEmpty(applicationShortName))
                throw new ArgumentNullException("applicationShortName");
            if (parentWindowHandle == 0)
                throw new ArgumentNullException("parentWindowHandle");

            try
            {
                using (var businessLogic = new BusinessLogic(context, applicationShortName))
                {
                    // There are three outcomes. If already converted, the result is
                    // AlreadyConverted. If not converted and no message is wanted, it is
                    // ConversionIsRequired. If not converted and the message is shown, the result
                    // is RequiredConversionCanceled when the user cancels and ConversionIsRequired
                    // for any other dialog result.
                    bool isAlreadyConvertedToIbanBic = businessLogic.CommonValidations.IsAlreadyConvertedToIbanBic(companyGuid);
                    if (!isAlreadyConvertedToIbanBic)
                    {
                        if (showUserMessage)
                        {
                            using (MessageBoxIbanBic dlg = new MessageBoxIbanBic())
                            {
                                // Here the caller's window owns the dialog, as with the other
                                // dialogs that receive a handle.
                                if (dlg.ShowDialog(new Win32WindowHandle(new IntPtr(parentWindowHandle))) == DialogResult.Cancel)
                                {
                                    return IbanBicConversionState.RequiredConversionCanceled;
                                }
                            }
                        }
                        return IbanBicConversionState.ConversionIsRequired;
                    }
                    else
                    {
                        return IbanBicConversionState.AlreadyConverted;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "DirectDebit->IsAlreadyConvertedToIbanBic: An error occured!\nMessage: {0}\nStackTrace: {1}", ex.Message, ex.StackTrace);
                ExceptionDialogs.ShowExceptionToCustomer(ex, new Win32WindowHandle(new IntPtr(parentWindowHandle)));
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004005), new IntPtr(-1));
            }

            return IbanBicConversionState.FailedToDetermineState;
        }

        public String GetCreditorIdentifier(string context, string applicationShortName)
        {
            // This method has no argument checks. A null or empty context reaches the
            // BusinessLogic constructor, and any failure there follows the catch path.
            string creditorIdentifier = String.Empty;
            try
            {
                using (var businessLogic = new BusinessLogic(context, applicationShortName))
                {
                    // The business logic is opened only for this one read and disposed straight
                    // after.
                    creditorIdentifier = businessLogic.DataAccess.LoadCreditorIdentifier();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "DirectDebit->GetCreditorIdentifier: An error occured!\nMessage: {0}\nStackTrace: {1}", ex.Message, ex.StackTrace);
                ExceptionDialogs.ShowExceptionToCustomer(ex);
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004005), new IntPtr(-1));
            }

            return creditorIdentifier;
        }

        #endregion
    }
}
