using System;
using System.Runtime.InteropServices;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;

namespace Lannetra.Common.Sepa.DirectDebit
{
    /// <summary>
    /// Zu lieferende Briefvarianten
    /// </summary>
    [Guid("9D4502A7-B90B-4078-8326-046D5F506346"), ComVisible(true)]
    public enum InfoLetterType
    {
        /// <summary>
        /// Infobrief Basislastschrift mit Rechnungen
        /// </summary>
        InfoLetterCoreInvoices = 0,
        /// <summary>
        /// Infobrief Basislastschrift ohne Rechnungen
        /// </summary>
        InfoLetterCoreWithoutInvoices = 1,
        /// <summary>
        /// Infobrief Firmenlastschrift
        /// </summary>
        InfoLetterB2B = 2
    }

    /// <summary>
    /// Declared as IUnknown-only, so clients bind through the vtable. Changing the member order or
    /// signatures breaks existing callers.
    /// </summary>
    [Guid("1477F2F1-0B43-49D9-87FE-DD3512410BEF"), ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDirectDebit
    {
        /// <summary>
        /// Shows the mandate edit dialog
        /// </summary>
        /// <param name="mandateItem">mandate data, will be returned, if changed</param>
        /// <param name="contactItem">contact data</param>
        /// <param name="mandateList">mandates of the contact</param>
        /// <param name="parentWindowHandle">Window handle for the dialogs</param>
        /// <returns>dialogresult</returns>
        int ShowDialog(ref IMandateItem mandateItem, IContactItem contactItem, IMandateList mandateList, int parentWindowHandle, string context, string applicationShortName);

        /// <summary>
        /// Shows the mandate wizard
        /// </summary>
        /// <param name="parentWindowHandle">Window handle for the dialogs</param>
        void ShowWizard(int parentWindowHandle, string context, string applicationShortName);


        /// <summary>
        /// Shows the print wizard
        /// </summary>
        /// <param name="parentWindowHandle">Window handle for the dialogs</param>
        void ShowPrintWizard(int parentWindowHandle, string context, string applicationShortName);

        /// <summary>
        /// checks wether or not a mandate can be deleted
        /// </summary>
        /// <returns>true or false</returns>
        bool CanMandateDelete(ref IMandateItem mandateItem);

        /// <summary>
        /// Check if mandate is valid for payment
        /// </summary>
        bool IsMandateValidForPayment(IMandateItem mandateItem);

        /// <summary>
        /// return correct sequence type
        /// </summary>
        SequenceType GetMandatesSequenceType(IMandateItem mandateItem);

        /// <summary>
        /// return the mandate's signed date
        /// </summary>
        DateTime GetMandatesSignedDate(IMandateItem mandateItem);

        /// <summary>
        /// returns the number of the mandate valid for payment with latest ValidUntil date
        /// </summary>
        string GetPreferredMandateNumber(IMandateList mandateList);

        /// <summary>
        /// marks the mandate as used
        /// </summary>
        void SetMandateUsed(ref IMandateItem mandateItem);

        /// <summary>
        /// create open xml letters for mandate list
        /// </summary>
        /// <param name="outputPath">folder to store output</param>
        void PrintToOpenXml(IMandateList mandateList, IContactList contactList, string outputPath, string context, string applicationShortName);

        /// <summary>
        /// checks if conversion to Iban/Bic is necessary
        /// </summary>
        IbanBicConversionState IsAlreadyConvertedToIbanBic(string companyGuid, string context, string applicationShortName, int parentWindowHandle, bool showUserMessage);

        /// <summary>
        /// get creditor identifier for current company
        /// </summary>
        string GetCreditorIdentifier(string context, string applicationShortName);
    }

    [Guid("6E191EBC-2CB3-48C3-89E8-C8813480C013"), ComVisible(true)]
    public enum IbanBicConversionState
    {
        /// <summary>
        /// Returned only if the error path does not throw; callers should treat it as unknown.
        /// </summary>
        FailedToDetermineState = -1,
        AlreadyConverted = 0,
        /// <summary>
        /// The user either was not asked, or confirmed the prompt.
        /// </summary>
        ConversionIsRequired = 1,
        RequiredConversionCanceled = 2
    }
}
