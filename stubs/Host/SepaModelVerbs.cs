// Host verbs of the SEPA model (003) and the company info store (010), called as the host programs call them.
// The session's companies and data come from the settings file named by TALLATIX_SESSION (see the
// Tallatix.BusinessComponents stand-in), e.g. tests/SepaModel.Tests/Data/Session.xml.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Lannetra.Common.Sepa.CompanyInfo.DataProvider;
using Lannetra.Common.Sepa.DataExchangeContainer;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer;
using Lannetra.Common.Sepa.DirectDebit.Model.ExportPrint;

namespace Host
{
    public static partial class Verbs
    {
        private const string SepaContext = "Standard";

        /// <summary>SepaCompanyInfo folder companyGuid [sepaRecords totalRecords]: reads (and with counts stores) a company's statistics.</summary>
        public static int SepaCompanyInfo(string[] args)
        {
            var store = new SepaCompanyInfoDataProviderCom { DatabasePath = args[0] };
            if (args.Length > 3)
            {
                var info = store.GetById(args[1], true);
                info.LastChecked = DateTime.Now;
                info.SepaRecords = int.Parse(args[2]);
                info.TotalRecords = int.Parse(args[3]);
                store.Save(info);
            }

            var stored = store.GetById(args[1], false);
            Console.WriteLine(stored == null ? "nicht gespeichert" : string.Format("{0}: geprüft {1}, {2} von {3} mit IBAN/BIC", stored.Id, stored.LastChecked, stored.SepaRecords, stored.TotalRecords));
            return 0;
        }

        /// <summary>SepaMandates app: the provider's contacts and mandates with the mandate rules.</summary>
        public static int SepaMandates(string[] args)
        {
            return RunSepa(args[0], businessLogic =>
            {
                var contacts = businessLogic.DataAccess.LoadContactData();
                var mandates = businessLogic.DataAccess.LoadAllMandateData();
                for (int i = 0; i < contacts.Count; i++)
                {
                    var contact = contacts.Item(i);
                    Console.WriteLine("Kontakt {0} {1} {2} {3} {4}", contact.Id, contact.Number, contact.CompanyName, contact.LastName, contact.Iban);
                }

                for (int i = 0; i < mandates.Count; i++)
                {
                    var mandate = mandates.Item(i);
                    Console.WriteLine("Mandat {0} Kontakt {1} {2} {3}: zahlbar {4}, {5}, unterschrieben {6:d}, löschbar {7}",
                        mandate.Number, mandate.ContactId, mandate.Type, mandate.State, MandateBusinessRules.IsMandateValidForPayment(mandate),
                        MandateBusinessRules.GetMandatesSequenceType(mandate), MandateBusinessRules.GetMandatesSignedDate(mandate),
                        MandateBusinessRules.CanMandateDelete(ref mandate));
                }
            });
        }

        /// <summary>SepaNewMandate app contactId: saves a new mandate with the suggested number for the contact.</summary>
        public static int SepaNewMandate(string[] args)
        {
            return RunSepa(args[0], businessLogic =>
            {
                var contacts = businessLogic.DataAccess.LoadContactData();
                var contact = Enumerable.Range(0, contacts.Count).Select(contacts.Item).First(item => item.Id == int.Parse(args[1]));
                var all = businessLogic.DataAccess.LoadAllMandateData();
                var mandate = new MandateItem
                {
                    ItemEditState = ItemEditState.ADD,
                    CanDelete = true,
                    Number = MandateBusinessRules.SuggestMandateNumber(contact, Enumerable.Range(0, all.Count).Select(all.Item).ToList()),
                    ContactId = contact.Id,
                    Created = DateTime.Today
                };
                var list = new MandateList();
                list.Add(mandate);
                businessLogic.DataAccess.SaveMandateData(list, true);
                Console.WriteLine("Mandat {0} gespeichert", mandate.Number);
            });
        }

        /// <summary>SepaCreditorId app [newId]: checks and stores a creditor identifier, prints the stored one.</summary>
        public static int SepaCreditorId(string[] args)
        {
            return RunSepa(args[0], businessLogic =>
            {
                string message;
                if (args.Length > 1)
                {
                    if (businessLogic.CommonValidations.IsCreditorIdentifierValid(args[1], out message))
                        businessLogic.DataAccess.SaveCreditorIdentifier(args[1]);
                    else
                        Console.WriteLine("abgelehnt: " + message);
                }

                var stored = businessLogic.DataAccess.LoadCreditorIdentifier();
                Console.WriteLine("Gläubiger-ID {0}: gültig {1}", stored, businessLogic.CommonValidations.IsCreditorIdentifierValid(stored, out message));
            });
        }

        /// <summary>SepaLetter app template outputFolder [serial]: a Word letter for the first mandate, or a serial letter for all.</summary>
        public static int SepaLetter(string[] args)
        {
            return RunSepa(args[0], businessLogic =>
            {
                var contacts = businessLogic.DataAccess.LoadContactData();
                var mandates = businessLogic.DataAccess.LoadAllMandateData();
                var sources = new Collection<TemplateDataSource>();
                for (int i = 0; i < mandates.Count; i++)
                {
                    sources.Add(new TemplateDataSource
                    {
                        MandateItem = mandates.Item(i),
                        ContactItem = Enumerable.Range(0, contacts.Count).Select(contacts.Item).First(contact => contact.Id == mandates.Item(i).ContactId),
                        CompanyInfoData = businessLogic.DataAccess.LoadCompanyInfo(),
                        CreditorIdentifier = businessLogic.DataAccess.LoadCreditorIdentifier(),
                        Amount = 49.9,
                        Interval = "monatlich",
                        ConversionDate = DateTime.Today.AddDays(14)
                    });
                }

                var template = (DocumentTemplate)Enum.Parse(typeof(DocumentTemplate), args[1]);
                Console.WriteLine(args.Length > 3
                    ? Exporter.ExportToWordLetterCollectionTemplate(sources, template, args[2], args[0])
                    : Exporter.ExportToWordLetterSingleTemplate(sources[0], template, args[2], args[0]));
            });
        }

        private static int RunSepa(string applicationShortName, Action<IBusinessLogic> job)
        {
            try
            {
                using (IBusinessLogic businessLogic = new BusinessLogic(SepaContext, applicationShortName))
                {
                    job(businessLogic);
                }

                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}: {1}{2}", ex.GetType().Name, ex.Message, ex.InnerException == null ? string.Empty : " (" + ex.InnerException.Message + ")");
                return 1;
            }
        }
    }
}
