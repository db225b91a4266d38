// Host verbs of the direct-debit plug-in DirectDebit (002) with its dialogs and wizards (018), called as the host
// programs call the COM class: with a window of the host as owner and context "Standard". The session's companies
// and the provider's data come from the settings file named by TALLATIX_SESSION, e.g. a copy of
// tests/SepaViews.Tests/Data (the dialogs write into its SepaData.xml).
using System;
using System.Linq;
using System.Windows.Forms;
using Lannetra.Common.Sepa.DataExchangeContainer;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit;
using Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer;

namespace Host
{
    public static partial class Verbs
    {
        /// <summary>SepaMandateDialog app mandateNumber|new contactId: edits a stored mandate (or a new one for the
        /// contact) in the mandate dialog and stores it after OK, as the host does.</summary>
        public static int SepaMandateDialog(string[] args)
        {
            return RunDirectDebit(args[0], (directDebit, hostWindow, businessLogic) =>
            {
                var contacts = businessLogic.DataAccess.LoadContactData();
                IMandateItem mandate = args[1] == "new"
                    ? new MandateItem { ItemEditState = ItemEditState.ADD, ContactId = int.Parse(args[2]), CanDelete = true }
                    : businessLogic.DataAccess.LoadMandateData(args[1]);
                var contact = Enumerable.Range(0, contacts.Count).Select(contacts.Item).First(item => item.Id == mandate.ContactId);
                int result = directDebit.ShowDialog(ref mandate, contact, businessLogic.DataAccess.LoadContactMandateData(contact.Id),
                    hostWindow.Handle.ToInt32(), SepaContext, args[0]);
                Console.WriteLine("DialogResult {0}: Mandat {1} {2} {3}, erstellt {4:d}, unterschrieben {5:d}, gültig bis {6:d}, widerrufen {7:d}, {8}",
                    (DialogResult)result, mandate.Number, mandate.Type, mandate.State, mandate.Created, mandate.Reception, mandate.ValidUntil, mandate.Revoked, mandate.ItemEditState);
                if (result == (int)DialogResult.OK)
                {
                    var list = new MandateList();
                    list.Add(mandate);
                    businessLogic.DataAccess.SaveMandateData(list, true);
                }
            });
        }

        /// <summary>SepaMandateWizard app: the set-up wizard over a host window.</summary>
        public static int SepaMandateWizard(string[] args)
        {
            return RunDirectDebit(args[0], (directDebit, hostWindow, businessLogic) =>
            {
                directDebit.ShowWizard(hostWindow.Handle.ToInt32(), SepaContext, args[0]);
                PrintMandates(businessLogic);
                Console.WriteLine("Gläubiger-ID " + directDebit.GetCreditorIdentifier(SepaContext, args[0]));
            });
        }

        /// <summary>SepaPrintWizard app: the serial letter wizard over a host window.</summary>
        public static int SepaPrintWizard(string[] args)
        {
            return RunDirectDebit(args[0], (directDebit, hostWindow, businessLogic) => directDebit.ShowPrintWizard(hostWindow.Handle.ToInt32(), SepaContext, args[0]));
        }

        /// <summary>SepaPrintToOpenXml app outputFolder: the mandate letters (first B2B and first basic mandate) of all
        /// valid mandates.</summary>
        public static int SepaPrintToOpenXml(string[] args)
        {
            return RunDirectDebit(args[0], (directDebit, hostWindow, businessLogic) =>
            {
                var all = businessLogic.DataAccess.LoadAllMandateData();
                var valid = new MandateList();
                foreach (var mandate in Enumerable.Range(0, all.Count).Select(all.Item).Where(directDebit.IsMandateValidForPayment))
                {
                    valid.Add(mandate);
                }

                directDebit.PrintToOpenXml(valid, businessLogic.DataAccess.LoadContactData(), args[1], SepaContext, args[0]);
                Console.WriteLine(string.Join(Environment.NewLine, System.IO.Directory.GetFiles(args[1], "*.docx")));
            });
        }

        /// <summary>SepaRules app [companyGuid [message]]: the mandate rules of every stored mandate, each contact's
        /// preferred mandate, the creditor identifier and the IBAN/BIC conversion state of the company.</summary>
        public static int SepaRules(string[] args)
        {
            return RunDirectDebit(args[0], (directDebit, hostWindow, businessLogic) =>
            {
                var contacts = businessLogic.DataAccess.LoadContactData();
                foreach (var contact in Enumerable.Range(0, contacts.Count).Select(contacts.Item))
                {
                    var mandates = businessLogic.DataAccess.LoadContactMandateData(contact.Id);
                    foreach (var mandate in Enumerable.Range(0, mandates.Count).Select(mandates.Item))
                    {
                        var item = mandate;
                        Console.WriteLine("{0} {1}: löschbar {2}, zahlbar {3}, {4}, unterschrieben {5:d}", contact.Number, item.Number,
                            directDebit.CanMandateDelete(ref item), directDebit.IsMandateValidForPayment(item), directDebit.GetMandatesSequenceType(item),
                            directDebit.GetMandatesSignedDate(item));
                        directDebit.SetMandateUsed(ref item);
                        Console.WriteLine("  nach Verwendung: {0}, erste Verwendung {1:d}, gültig bis {2:d}, {3}", directDebit.GetMandatesSequenceType(item),
                            item.FirstUse, item.ValidUntil, item.ItemEditState);
                    }

                    Console.WriteLine("{0}: bevorzugtes Mandat '{1}'", contact.Number, directDebit.GetPreferredMandateNumber(businessLogic.DataAccess.LoadContactMandateData(contact.Id)));
                }

                Console.WriteLine("Gläubiger-ID '{0}'", directDebit.GetCreditorIdentifier(SepaContext, args[0]));
                if (args.Length > 1)
                {
                    Console.WriteLine("IBAN/BIC: " + directDebit.IsAlreadyConvertedToIbanBic(args[1], SepaContext, args[0], hostWindow.Handle.ToInt32(), args.Length > 2));
                }
            });
        }

        private static int RunDirectDebit(string applicationShortName, Action<IDirectDebit, Form, IBusinessLogic> job)
        {
            using (var hostWindow = new Form { Text = "Host " + applicationShortName, StartPosition = FormStartPosition.CenterScreen })
            {
                hostWindow.Show();
                return RunSepa(applicationShortName, businessLogic => job(new DirectDebit(), hostWindow, businessLogic));
            }
        }

        private static void PrintMandates(IBusinessLogic businessLogic)
        {
            var mandates = businessLogic.DataAccess.LoadAllMandateData();
            foreach (var mandate in Enumerable.Range(0, mandates.Count).Select(mandates.Item))
            {
                Console.WriteLine("Mandat {0} Kontakt {1} {2} {3}, gültig bis {4:d}", mandate.Number, mandate.ContactId, mandate.Type, mandate.State, mandate.ValidUntil);
            }
        }
    }
}
