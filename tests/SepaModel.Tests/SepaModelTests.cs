/*
 * Exercises the SEPA direct debit model on a copied session and company data file. It covers
 * loading and saving contacts, mandates and the creditor identifier through BusinessLogic, and the
 * company conversion check. It also covers the mandate rules and number suggestions, which need no
 * data access, and the Word letter export. The static constructor sets up the temp root and
 * session once and sets TALLATIX_SESSION before any test builds a BusinessLogic. The instance
 * constructor recopies SepaData.xml before each test, so saves from one test do not carry over
 * into another.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Lannetra.Common.Sepa.CompanyInfo.DataProvider;
using Lannetra.Common.Sepa.DataExchangeContainer;
using Lannetra.Common.Sepa.DataExchangeContainer.Interfaces;
using Lannetra.Common.Sepa.DirectDebit.Model.BusinessLayer;
using Lannetra.Common.Sepa.DirectDebit.Model.ExportPrint;
using Tallatix.Common.Exceptions;
using Xunit;

namespace SepaModel.Tests
{
    /// <summary>
    /// The model as 002/018 call it, on the session of Data/Session.xml (company Musterfirma, provider for LFO).
    /// </summary>
    public class SepaModelTests
    {
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "SepaModel" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Test data ships in a Data folder next to the test assembly.
        /// </summary>
        private static readonly string Source = Path.Combine(Path.GetDirectoryName(typeof(SepaModelTests).Assembly.Location), "Data");

        static SepaModelTests()
        {
            // The company subfolder holds its SepaData.xml; the session file sits in the root.
            Directory.CreateDirectory(Path.Combine(Root, "Musterfirma"));
            File.Copy(Path.Combine(Source, "Session.xml"), Path.Combine(Root, "Session.xml"));
            Environment.SetEnvironmentVariable("TALLATIX_SESSION", Path.Combine(Root, "Session.xml"));
        }

        public SepaModelTests()
        {
            // Overwrite is true because every test, on its new instance, replaces the file an
            // earlier test may have changed.
            File.Copy(Path.Combine(Source, "Musterfirma", "SepaData.xml"), Path.Combine(Root, "Musterfirma", "SepaData.xml"), true);
        }

        [Fact]
        public void ReadsContactsAndMandatesAndSavesMandates()
        {
            using (var businessLogic = new BusinessLogic("Standard", "LFO"))
            {
                Assert.Equal("Tallatix Faktura", businessLogic.ApplicationName);
                // The shipped data has four contacts, and contact 3's first mandate is K1002-1.
                Assert.Equal(4, businessLogic.DataAccess.LoadContactData().Count);
                Assert.Equal("K1002-1", businessLogic.DataAccess.LoadContactMandateData(3).Item(0).Number);

                var list = new MandateList();
                // One added and one modified mandate go into a single save; each item's
                // ItemEditState tells SaveMandateData how to treat it.
                list.Add(new MandateItem { ContactId = 4, Number = "K1003-1", ItemEditState = ItemEditState.ADD });
                var changed = businessLogic.DataAccess.LoadMandateData("K1000-1");
                changed.State = MandateState.REVOKED;
                changed.ItemEditState = ItemEditState.MODIFY;
                list.Add(changed);
                businessLogic.DataAccess.SaveMandateData(list, true);

                // Three mandates ship with the data; one was added and K1000-1 only modified,
                // giving four.
                Assert.Equal(4, businessLogic.DataAccess.LoadAllMandateData().Count);
                Assert.True(businessLogic.DataAccess.MandateNumberExist("K1003-1"));
                Assert.Equal(MandateState.REVOKED, businessLogic.DataAccess.LoadMandateData("K1000-1").State);

                // Saving the same list again, with K1003-1 still marked ADD, raises a
                // UserException that names the application.
                var error = Assert.Throws<UserException>(() => businessLogic.DataAccess.SaveMandateData(list, true));
                Assert.Equal("Fehler beim Speichern der Mandat-Daten von 'Tallatix Faktura'", error.Message);
            }

            // Only LFO has a SEPA data provider in this session, so building the model for FK
            // throws.
            var noProvider = Assert.Throws<UserException>(() => new BusinessLogic("Standard", "FK"));
            Assert.Contains("Es wurde kein Sepa-DatenProvider für 'Tallatix Faktura' gefunden.", noProvider.Message);
        }

        [Fact]
        public void ChecksLoadsAndSavesTheCreditorIdentifier()
        {
            using (var businessLogic = new BusinessLogic("Standard", "LFO"))
            {
                string message;
                // The identifier stored in the shipped data, DE98ZZZ09999999999, passes the check.
                Assert.True(businessLogic.CommonValidations.IsCreditorIdentifierValid(businessLogic.DataAccess.LoadCreditorIdentifier(), out message));
                Assert.True(businessLogic.CommonValidations.IsCreditorIdentifierValid("DE32ABC00000123456", out message));
                // Changing only the check digits from 98 to 97 fails the check-digit test.
                Assert.False(businessLogic.CommonValidations.IsCreditorIdentifierValid("DE97ZZZ09999999999", out message));
                Assert.Equal("Die Prüfziffer der Gläubiger-Identifikationsnummer ist falsch.", message);
                // This identifier has 17 characters and is refused for its length, with a message
                // of its own.
                Assert.False(businessLogic.CommonValidations.IsCreditorIdentifierValid("DE98ZZZ0999999999", out message));
                Assert.Equal("Die Gläubiger-Identifikationsnummer muss 18 Zeichen lang sein.", message);
                // Changing only the country code to AT, or the last digit to X, is also refused.
                Assert.False(businessLogic.CommonValidations.IsCreditorIdentifierValid("AT98ZZZ09999999999", out message));
                Assert.False(businessLogic.CommonValidations.IsCreditorIdentifierValid("DE98ZZZ0999999999X", out message));

                // Loading right after saving shows that the identifier is kept in the company
                // data.
                businessLogic.DataAccess.SaveCreditorIdentifier("DE32ABC00000123456");
                Assert.Equal("DE32ABC00000123456", businessLogic.DataAccess.LoadCreditorIdentifier());
            }
        }

        [Fact]
        public void TellsWhetherTheCompanyIsConvertedToIbanBic()
        {
            using (var businessLogic = new BusinessLogic("Standard", "LFO"))
            {
                const string Company = "7d3c1a52-0000-4000-8000-000000000001";
                // The validation reads this store in the company folder, as the changing answers
                // below show.
                var store = new SepaCompanyInfoDataProvider(Path.Combine(Root, "Musterfirma"));
                // The company is unknown to the store at first, so it counts as not converted.
                Assert.False(businessLogic.CommonValidations.IsAlreadyConvertedToIbanBic(Company));
                // Two of three records converted is not enough; only three of three makes the
                // company count as converted.
                store.Save(new SepaCompanyInfo(Company) { LastChecked = DateTime.Now, SepaRecords = 2, TotalRecords = 3 });
                Assert.False(businessLogic.CommonValidations.IsAlreadyConvertedToIbanBic(Company));
                store.Save(new SepaCompanyInfo(Company) { LastChecked = DateTime.Now, SepaRecords = 3, TotalRecords = 3 });
                Assert.True(businessLogic.CommonValidations.IsAlreadyConvertedToIbanBic(Company));
            }
        }

        [Fact]
        public void AppliesTheMandateRules()
        {
            var today = DateTime.Today;
            // valid runs until today, was created nine days ago and may be deleted.
            IMandateItem valid = new MandateItem { State = MandateState.VALID, ValidUntil = today, Created = today.AddDays(-9), CanDelete = true };
            IMandateItem lapsed = new MandateItem { State = MandateState.VALID, ValidUntil = today.AddDays(-1) };
            IMandateItem revoked = new MandateItem { State = MandateState.REVOKED, ValidUntil = today.AddYears(1), Reception = today.AddDays(-5) };
            IMandateItem single = new MandateItem { Recurrent = (int)MandatePeriodicity.Single };

            // A VALID mandate pays while ValidUntil is today or later. It does not pay when it
            // expired yesterday, when it is revoked, or when ValidUntil is unset.
            Assert.True(MandateBusinessRules.IsMandateValidForPayment(valid));
            Assert.False(MandateBusinessRules.IsMandateValidForPayment(lapsed));
            Assert.False(MandateBusinessRules.IsMandateValidForPayment(revoked));
            Assert.False(MandateBusinessRules.IsMandateValidForPayment(new MandateItem { State = MandateState.VALID }));
            // valid has only Created, so Created becomes its signed date; revoked has only
            // Reception, so Reception becomes its signed date.
            Assert.Equal(today.AddDays(-9), MandateBusinessRules.GetMandatesSignedDate(valid));
            Assert.Equal(today.AddDays(-5), MandateBusinessRules.GetMandatesSignedDate(revoked));
            // A single mandate is one-off (OOFF); valid, not used yet, is a first debit (FRST).
            Assert.Equal(SequenceType.sqOOFF, MandateBusinessRules.GetMandatesSequenceType(single));
            Assert.Equal(SequenceType.sqFRST, MandateBusinessRules.GetMandatesSequenceType(valid));
            Assert.True(MandateBusinessRules.CanMandateDelete(ref valid));

            // After SetMandateUsed, FirstUse is today, ValidUntil is today plus 36 months and the
            // item is marked modified. From then on the sequence is RCUR and the mandate may no
            // longer be deleted.
            MandateBusinessRules.SetMandateUsed(ref valid);
            Assert.Equal(today, valid.FirstUse);
            Assert.Equal(today.AddMonths(36), valid.ValidUntil);
            Assert.Equal(ItemEditState.MODIFY, valid.ItemEditState);
            Assert.Equal(SequenceType.sqRCUR, MandateBusinessRules.GetMandatesSequenceType(valid));
            Assert.False(MandateBusinessRules.CanMandateDelete(ref valid));
            // 30 December 1899 counts as an ignorable date.
            Assert.True(MandateBusinessRules.IsIgnorableDate(new DateTime(1899, 12, 30)));
        }

        [Fact]
        public void SuggestsAndValidatesMandateNumbers()
        {
            // From the contact number K 1000_a the underscore is dropped and the space kept,
            // giving K 1000a. With -1 and -3 taken, the suggestion fills the gap with -2.
            var contact = new SepaDataProvider.Contact { Id = 7, Number = "K 1000_a" };
            var used = new List<IMandateItem> { new MandateItem { Number = "K 1000a-1" }, new MandateItem { Number = "K 1000a-3" } };
            Assert.Equal("K 1000a-2", MandateBusinessRules.SuggestMandateNumber(contact, used));
            // Without a contact number, the contact id 7 becomes the prefix, and -1 is free.
            Assert.Equal("7-1", MandateBusinessRules.SuggestMandateNumber(new SepaDataProvider.Contact { Id = 7 }, used));
            // A slash is accepted; an underscore, an empty string and a string of 36 characters
            // are refused.
            Assert.True(MandateBusinessRules.ValidateMandateNumber("K1000-1/2024"));
            Assert.False(MandateBusinessRules.ValidateMandateNumber("K1000_1"));
            Assert.False(MandateBusinessRules.ValidateMandateNumber(""));
            Assert.False(MandateBusinessRules.ValidateMandateNumber(new string('1', 36)));
        }

        [Fact]
        public void WritesTheWordLettersFromTheTemplates()
        {
            // A trailing separator is added because the exported file's path must start with the
            // folder followed directly by the file name.
            var output = Path.Combine(Root, "out") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(output);
            Collection<TemplateDataSource> sources;
            using (var businessLogic = new BusinessLogic("Standard", "LFO"))
            {
                var contacts = businessLogic.DataAccess.LoadContactData();
                var mandates = businessLogic.DataAccess.LoadAllMandateData();
                // Builds one data source per mandate, joined to its contact by ContactId, with a
                // fixed amount, interval and conversion date that the letters must show.
                sources = new Collection<TemplateDataSource>(Enumerable.Range(0, mandates.Count).Select(i => new TemplateDataSource
                {
                    MandateItem = mandates.Item(i),
                    ContactItem = Enumerable.Range(0, contacts.Count).Select(contacts.Item).First(c => c.Id == mandates.Item(i).ContactId),
                    CompanyInfoData = businessLogic.DataAccess.LoadCompanyInfo(),
                    CreditorIdentifier = businessLogic.DataAccess.LoadCreditorIdentifier(),
                    Amount = 1234.5,
                    Interval = "monatlich",
                    ConversionDate = new DateTime(2027, 2, 1)
                }).ToList());
            }

            // sources[1] is mandate K1002-1 of Holzbau Krüger KG, exported as a single B2B letter.
            var single = Text(Exporter.ExportToWordLetterSingleTemplate(sources[1], DocumentTemplate.B2BExternal, output, "LFO"));
            Assert.Contains("Holzbau Krüger KG", single);
            Assert.Contains("Mandatsreferenz: K1002-1 (Kundennummer K1002)", single);
            Assert.Contains("IBAN: DE02500105170137075030   BIC: INGDDEFFXXX", single);
            Assert.Contains("Ich ermächtige Musterfirma GmbH Büro Nord,", single);
            Assert.Contains("Lastschrift (Abbuchungsauftrag)", single);
            Assert.DoesNotContain("[", single);

            // The collection template writes one serial document with one letter per source; the
            // three letters are counted by their salutation.
            var path = Exporter.ExportToWordLetterCollectionTemplate(sources, DocumentTemplate.Basic1Internal, output, "LFO");
            Assert.StartsWith(output + "SEPA-Infobrief1_", path);
            var serial = Text(path);
            Assert.Equal(3, serial.Split(new[] { "Sehr geehrte Damen und Herren," }, StringSplitOptions.None).Length - 1);
            // Dates and amounts come out in German format: 1 Feb 2027 becomes 01.02.2027, and
            // 1234.5 becomes 1.234,50 EUR.
            Assert.Contains("ab dem 01.02.2027", serial);
            Assert.Contains("Betrag: 1.234,50 EUR, Turnus: monatlich", serial);
            Assert.Contains("Mandatsreferenz: K1001-1", serial);
            Assert.Contains("Gläubiger-Identifikationsnummer: DE98ZZZ09999999999", serial);
            Assert.DoesNotContain("[", serial);
        }

        /// <summary>
        /// Opens the document read-only and joins the inner text of every body paragraph with
        /// newlines.
        /// </summary>
        private static string Text(string docx)
        {
            using (var document = WordprocessingDocument.Open(docx, false))
            {
                return string.Join("\n", document.MainDocumentPart.Document.Body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Select(p => p.InnerText));
            }
        }
    }
}
