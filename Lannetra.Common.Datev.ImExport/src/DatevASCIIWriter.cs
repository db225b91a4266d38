/*
 * Writes DATEV export data as semicolon-separated text in the ANSI code page of the de-DE culture.
 * WriteHeader emits two lines: a metadata line and a column-name line chosen by the data category.
 * WriteBooking, WriteAccount and WriteImpersonalAccount each emit one record line. Every write
 * method builds its line field by field on one shared TextWriter and flushes only at the end. A
 * failed check therefore sets errorID and throws ArgumentOutOfRangeException after the earlier
 * fields of that line are already buffered. Default values (0, the zero DateTime, in one place -1)
 * mark a value as absent, and the helper methods turn them into empty fields.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Lannetra.Common.Datev.ImExport.Interop;
using Lannetra.Common.Datev.ImExport.Utils;

namespace Lannetra.Common.Datev.ImExport
{
    /// <summary>
    /// Takes only stream storage from DatevWriterBase; all output goes through its own TextWriter
    /// over that same stream.
    /// </summary>
    internal class DatevASCIIWriter:DatevWriterBase
    {
        #region Private members
        
        /// <summary>
        /// Single writer for every line; it is created once in the constructor, flushed after each
        /// header or record, and never closed in this class.
        /// </summary>
        private TextWriter _streamWriter;
        
        /// <summary>
        /// Holds the last failure kind (Error_mandatory or Error_version) and is assigned just
        /// before each throw. Nothing in this class resets it, so after one failed call it keeps
        /// that value through later successful calls.
        /// </summary>
        public DatevError errorID; // this variable determines if the conversion is correct or not
        
        /// <summary>
        /// Number format for every amount and rate. The fixed-point "F" pattern used here inserts
        /// no group separators, so 1234.5 becomes "1234,50" and the dot grouping set below has no
        /// visible effect in this class.
        /// </summary>
        private NumberFormatInfo _provider = new NumberFormatInfo();
        // create a date object
        private DateTime _standardDate = new DateTime(1, 1, 1);
        // create a double object
        private double _standardDouble = 0;
        // create a int object
        private int _standardInt = 0;

        #endregion

        /// <summary>
        /// Picks the encoding from the de-DE culture's ANSI code page and sets the decimal comma
        /// once, so all write methods share the same text encoding and number format.
        /// </summary>
        public DatevASCIIWriter(Stream stream)
            : base(stream)
        {
            // Used only to look up the code page; numbers are formatted with _provider, not with
            // this culture.
            CultureInfo cInfo = new CultureInfo("de-DE"); // culture required by DATEV

            // encode the output using western encoding mode
            Int32 codePage = cInfo.TextInfo.ANSICodePage;
            Encoding eEncodingType;
            eEncodingType = Encoding.GetEncoding(codePage);
            // The StreamWriter sits on the same stream the base class stores; bytes reach that
            // stream only on Flush or when the writer's buffer fills.
            _streamWriter = new StreamWriter(stream, eEncodingType);

            // Decimal comma for every amount, rate and percentage written below.
            _provider.NumberDecimalSeparator = ",";
            _provider.NumberGroupSeparator = ".";
            _provider.NumberGroupSizes = new Int32[] { 3 };
        }

        /// <summary>
        /// Writes the metadata line in this order: EXTF marker, version, category number and its
        /// quoted description, format version, local export timestamp to the millisecond (17
        /// digits), Importiert, "HL", exporter and importer names, adviser and client numbers,
        /// fiscal year start and account length. A tail that depends on the category follows. The
        /// second line is the category's column list. Any rejected field throws before Flush,
        /// leaving part of the line buffered.
        /// </summary>
        public override void WriteHeader(IDatevHeader header)
        {
            _streamWriter.Write("\"EXTF\";");

            _streamWriter.Write(header.Versionsnummer + ";");

            _streamWriter.Write(header.DatenKategorie + ";");
            // Casting an integer to an enum never fails, so this check only catches a value equal
            // to DatevCategory.None; any other number goes on to GetDescription.
            DatevCategory datevFormat = (DatevCategory) header.DatenKategorie;
            if (datevFormat != DatevCategory.None)
            {
                _streamWriter.Write(AddQuotesAndSemicolon(datevFormat.GetDescription()));
            }
            else
            {
                errorID = DatevError.Error_mandatory;
                throw new ArgumentOutOfRangeException("_datenkategorie", header.DatenKategorie, "Datenkategorie field is not present or has a invalid value. Export will be canceled!");
            }

            // Runs after the version number was already written at the start of the line, so an
            // unsupported Versionsnummer is detected only here and throws with that field already
            // in the buffer.
            WriteHeaderVersionNumber(header);

            // write start export date
            _streamWriter.Write(DateTime.Now.ToString("yyyyMMddHHmmssfff") + ";");
            // Written as the raw value plus separator, without quotes and without a range check.
            _streamWriter.Write(header.Importiert + ";");

            // "HL" - mandatory
            _streamWriter.Write("\"HL\";");

            // exportiert_von
            _streamWriter.Write(AddQuotesAndSemicolon(header.ExportiertVon));

            //importiert_von - ; mandatory (the receiving service)
            _streamWriter.Write(AddQuotesAndSemicolon(header.ImportiertVon));

            // berater_nr - 7 digits; mandatory
            if (header.BeraterNummer > 0 && header.BeraterNummer < 10000000)
            {
                // Accepted range is 1 to 9999999, at most seven digits; 0 or a negative number
                // counts as missing and throws.
                _streamWriter.Write(header.BeraterNummer + ";");
            }
            else
            {
                errorID = DatevError.Error_mandatory;
                throw new ArgumentOutOfRangeException("_beraterNummer", header.BeraterNummer, "Berater field is not present. Export will be canceled!");
            }

            // mandant_nr - 5 digits; mandatory
            if (header.MandantenNummer > 0 && header.MandantenNummer < 100000)
            {
                // Same pattern as the adviser number with range 1 to 99999: 12345 is written as
                // "12345;", while 123456 throws.
                _streamWriter.Write(header.MandantenNummer + ";");
            }
            else
            {
                errorID = DatevError.Error_mandatory;
                throw new ArgumentOutOfRangeException("_mandantNummer", header.MandantenNummer, "Mandant field is not present. Export will be canceled!");
            }

            // WJ_Beginn
            if (header.WJBeginn.CompareTo(_standardDate) != 0)
            {
                // Fiscal year start as eight digits with the year first; the unset marker throws
                // instead.
                _streamWriter.Write(header.WJBeginn.ToString("yyyyMMdd") + ";");
            }
            else
            {
                errorID = DatevError.Error_mandatory;
                throw new ArgumentOutOfRangeException("_WJBeginn", header.WJBeginn, "WJ-Beginn field is not present. Export will be canceled!");
            }

            // sachkonten length
            _streamWriter.Write(header.SachkontenLange + ";");

            // Category 21 is the only one that carries a date range, label, dictation code,
            // booking type, accounting purpose and currency code. Every other category gets a
            // fixed tail of empty and zero fields instead.
            if (header.DatenKategorie == 21)
            {
                // from date
                if (header.DatumVon.CompareTo(_standardDate) != 0)
                {
                    _streamWriter.Write(header.DatumVon.ToString("yyyyMMdd") + ";");
                }
                else
                {
                    errorID = DatevError.Error_mandatory;
                    throw new ArgumentOutOfRangeException("_datumVon", header.DatumVon, "DatumVon field is not present. Export will be canceled!");
                }

                // to date
                if (header.DatumBis.CompareTo(_standardDate) != 0)
                {
                    _streamWriter.Write(header.DatumBis.ToString("yyyyMMdd") + ";");
                }
                else
                {
                    errorID = DatevError.Error_mandatory;
                    throw new ArgumentOutOfRangeException("_datumBis", header.DatumBis, "DatumBis field is not present. Export will be canceled!");
                }

                _streamWriter.Write(AddQuotesAndSemicolon(header.Bezeichnung));
                _streamWriter.Write(AddQuotesAndSemicolon(header.DiktatKurzel));
                _streamWriter.Write(header.BuchungsTyp + ";");
                _streamWriter.Write(header.Rechnungslegungszweck + ";");
                // The leading separator leaves one empty field before the quoted currency code,
                // and four separators follow it before WriteLine ends the metadata line.
                _streamWriter.WriteLine(";\"" + header.WKZ + "\";;;;");
            }
            else
            {
                // Filler for the same tail positions: like the category 21 branch it writes 11
                // separators before ending the line, so the field count matches.
                _streamWriter.WriteLine(";;\"\";\"\";;0;;\"\";;0;;");
            }

            // writes the data for the columns header based on DatenKategorie
            if (datevFormat != DatevCategory.None)
            {
                // Second header line: the column names that belong to the category.
                _streamWriter.WriteLine(datevFormat.GetColumn());
            }
            else
            {
                errorID = DatevError.Error_mandatory;
                throw new ArgumentOutOfRangeException("Datenkategorie", header.DatenKategorie, "Datenkategorie field is different than allowed values. Export will be canceled!");
            }

            // Header text reaches the stream here, and only after every check has passed.
            _streamWriter.Flush();
        }

        /// <summary>
        /// Checks FormatVersion against Versionsnummer and writes it. Version 141 rejects format 2.
        /// Version 200 allows format 2 only for category 21, and version 300 allows it for
        /// categories 21 and 16. Any other format value is written unchecked. For example, version
        /// 300 with category 16 and format 2 writes "2;", while version 200 with the same values
        /// throws with Error_version. An unknown Versionsnummer throws with Error_mandatory.
        /// </summary>
        private void WriteHeaderVersionNumber(IDatevHeader header)
        {
            // With no header nothing is written, not even the separator.
            if (header == null)
            {
                return;
            }

            const string formatVersionParameter = "_formatversion";
            const string versionsNumberParameter = "_versionsNummer";

            switch (header.Versionsnummer)
            {
                case 141:
                {
                    if (header.FormatVersion == 2)
                    {
                        errorID = DatevError.Error_version;
                        throw new ArgumentOutOfRangeException(formatVersionParameter, header.FormatVersion, "Formatversion field is invalid for this Versionsnummer. Import file is invalid, import will be canceled!");
                    }

                    _streamWriter.Write(header.FormatVersion + ";");
                    break;
                }
                case 200:
                {
                    if (header.FormatVersion == 2 &&
                        header.DatenKategorie != 21)
                    {
                        errorID = DatevError.Error_version;
                        throw new ArgumentOutOfRangeException(formatVersionParameter, header.FormatVersion, "Formatversion field is invalid for this Versionsnummer. Import file is invalid, import will be canceled!");
                    }

                    _streamWriter.Write(header.FormatVersion + ";");
                    break;
                }
                case 300:
                {
                    if (header.FormatVersion == 2 && header.DatenKategorie != 21 && header.DatenKategorie != 16)
                    {
                        errorID = DatevError.Error_version;
                        throw new ArgumentOutOfRangeException(formatVersionParameter, header.FormatVersion, "Formatversion field is invalid for this Versionsnummer. Import file is invalid, import will be canceled!");
                    }

                    _streamWriter.Write(header.FormatVersion + ";");
                    break;
                }
                default:
                    {
                        errorID = DatevError.Error_mandatory;
                        throw new ArgumentOutOfRangeException(versionsNumberParameter, header.Versionsnummer, "Versionsnummer field is not present or has an invalid value. Export will be canceled!");
                    }
            }
        }

        /// <summary>
        /// Writes one booking line in fixed column order. Only the amount, account, contra account
        /// and document date are checked. The other fields go through the helpers, where a zero
        /// number or unset date becomes an empty field and text is quoted. The line ends with the
        /// due date and no trailing separator. A failed check throws before Flush, with the earlier
        /// fields still buffered.
        /// </summary>
        public override void WriteBooking(IDatevBookingRecord booking)
        {
            // umsatz - 14 signs; mandatory
            if (booking.Umsatz > 0 && booking.Umsatz < 10000000000)
            {
                // Accepts amounts above 0 and below 10000000000; zero and negative amounts throw.
                // Output has two decimals and a comma, so 1234.5 becomes "1234,50;", while 0.004
                // passes the check but prints as "0,00;".
                _streamWriter.Write(booking.Umsatz.ToString("F", _provider) + ";");
            }
            else
            {
                errorID = DatevError.Error_mandatory;
                throw new ArgumentOutOfRangeException("_umsatz", booking.Umsatz, "Umsatz field is not present. Export will be canceled!");
            }

            // _sollHabenKennzeichen - 1 character
            if (!string.IsNullOrEmpty(booking.Kennzeichen))
            {
                _streamWriter.Write(AddQuotesAndSemicolon(booking.Kennzeichen));
            }
            else
            {
                // An empty or null Kennzeichen is written as "S".
                _streamWriter.Write(AddQuotesAndSemicolon("S"));
            }

            // _WKZUmsatz
            _streamWriter.Write(AddQuotesAndSemicolon(booking.WKZUmsatz));

            // _kurs
            if (booking.Waehrungskurs.CompareTo(_standardDouble) != 0)
            {
                // Six decimals, so a rate of 1.08 is written as "1,080000;"; a rate of exactly 0
                // gives an empty field instead.
                _streamWriter.Write(booking.Waehrungskurs.ToString("F6", _provider) + ";");
            }
            else
            {
                _streamWriter.Write(";");
            }

            // _baseCurrencyAmount
            _streamWriter.Write(AddSemicolon(booking.BasisUmsatz));

            // _baseCurrencyCode
            _streamWriter.Write(AddQuotesAndSemicolon(booking.WKZBasiswahrung));

            // _konto - mandatory
            if (booking.KontoNummer > 0 && booking.KontoNummer < 1000000000)
            {
                // Accepted range is 1 to 999999999 (up to nine digits); the contra account below
                // uses the same bounds.
                _streamWriter.Write(booking.KontoNummer + ";");
            }
            else
            {
                errorID = DatevError.Error_mandatory;
                throw new ArgumentOutOfRangeException("_konto", booking.KontoNummer, "Konto field is not present. Export will be canceled!");
            }

            // _gegenkonto - mandatory
            if (booking.Gegenkonto > 0 && booking.Gegenkonto < 1000000000)
            {
                _streamWriter.Write(booking.Gegenkonto + ";");
            }
            else
            {
                errorID = DatevError.Error_mandatory;
                throw new ArgumentOutOfRangeException("_gegenkonto", booking.Gegenkonto, "Gegenkonto field is not present. Export will be canceled!");
            }

            // _BUSchluessel
            _streamWriter.Write(AddQuotesAndSemicolon(booking.BuchungsSchlussel));

            // _belegdatum - 4 characters - mandatory ddMM
            if (booking.BelegDatum.CompareTo(_standardDate) != 0)
            {
                // Only day and month are written and the year is dropped, so day 5 of month 3
                // becomes "0503;" in any year.
                _streamWriter.Write(booking.BelegDatum.ToString("ddMM") + ";");
            }
            else
            {
                errorID = DatevError.Error_mandatory;
                throw new ArgumentOutOfRangeException("_belegDatum", booking.BelegDatum, "Belegdatum field is not present. Export will be canceled!");
            }

            // _belegfeld_1
            _streamWriter.Write(AddQuotesAndSemicolon(booking.Belegfeld1));

            // _belegfeld_2
            _streamWriter.Write(AddQuotesAndSemicolon(booking.Belegfeld2));

            // _skonto
            _streamWriter.Write(AddSemicolon(booking.Skonto));

            // _buchungsText
            _streamWriter.Write(AddQuotesAndSemicolon(booking.BuchungsText));

            // _postenSperre
            _streamWriter.Write(AddSemicolon(booking.PostenSperre));

            // _adressNummer
            _streamWriter.Write(AddQuotesAndSemicolon(booking.AdressNummer));

            // _paterKonto
            _streamWriter.Write(AddSemicolon(booking.PartnerBank));

            // _sachverhalt
            _streamWriter.Write(AddSemicolon(booking.Sachverhalt));

            // _zinsbeachrung
            _streamWriter.Write(AddSemicolon(booking.Zinssperre));

            // _belegLink
            _streamWriter.Write(AddQuotesAndSemicolon(booking.BelegLink));

            // Eight pairs of quoted fields, 16 columns in all. In each pair the record's Get
            // method is called first and the property is read afterwards, so the record decides
            // which value each pair receives.
            for (int i = 0; i < 8; i++)
            {
                booking.GetBeleginformationArt();
                _streamWriter.Write(AddQuotesAndSemicolon(booking.BeleginfoArt));

                booking.GetBeleginformationInhalt();
                _streamWriter.Write(AddQuotesAndSemicolon(booking.BeleginfoInhalt));
            }

            // _kost_1
            _streamWriter.Write(AddQuotesAndSemicolon(booking.Kost1Text));

            // _kost_2
            _streamWriter.Write(AddQuotesAndSemicolon(booking.Kost2Text));

            // _kostMenge
            _streamWriter.Write(AddSemicolon(booking.KostMenge));

            // _euLand
            _streamWriter.Write(AddQuotesAndSemicolon(booking.EULand));

            // _euSteuersatz
            _streamWriter.Write(AddSemicolon(booking.EUSteuersatz));

            // _versteuerungsArt
            _streamWriter.Write(AddQuotesAndSemicolon(booking.VersteuerungsArt));

            // _sachverhaltLL
            _streamWriter.Write(AddSemicolon(booking.SachverhaltLL));

            // _funktionsErganzungLL
            _streamWriter.Write(AddSemicolon(booking.FunktionsErganzungLL));

            // _hauptFunktionsTypBU49
            _streamWriter.Write(AddSemicolon(booking.HauptFunktionsTypBU49));

            // _hauptFunktionsNummerBU49
            _streamWriter.Write(AddSemicolon(booking.HauptFunktionsNummerBU49));

            // _funktionsErganzungBU49
            _streamWriter.Write(AddSemicolon(booking.FunktionsErganzungBU49));

            // Twenty pairs of quoted fields, 40 columns, using the same call-then-read order as
            // the block above.
            for (int i = 0; i < 20; i++)
            {
                booking.GetZusatzinformationArt();
                _streamWriter.Write(AddQuotesAndSemicolon(booking.ZusatzinfoArt));

                booking.GetZusatzinformationInhalt();
                _streamWriter.Write(AddQuotesAndSemicolon(booking.ZusatzinfoInhalt));
            }

            // _stueck
            _streamWriter.Write(AddSemicolon(booking.Stuck));

            // _gewicht
            _streamWriter.Write(AddSemicolon(booking.Gewicht));

            // _zahlweise
            _streamWriter.Write(AddSemicolon(booking.Zahlweise));

            // _forderungsart
            _streamWriter.Write(AddQuotesAndSemicolon(booking.Forderungsart));

            // _veranlagungsjahr
            _streamWriter.Write(AddSemicolon(booking.Veranlagungsjahr));

            // _zugeordneteFälligkeit
            if (booking.ZugeordneteFaelligkeit.CompareTo(_standardDate) != 0)
            {
                // Last field in full ddMMyyyy form with no trailing separator; WriteLine ends the
                // record.
                _streamWriter.WriteLine(booking.ZugeordneteFaelligkeit.ToString("ddMMyyyy"));
            }
            else
            {
                // An unset due date leaves the last field empty but still ends the line.
                _streamWriter.WriteLine("");
            }

            // Each booking is pushed to the stream as soon as its line is complete.
            _streamWriter.Flush();
        }

        /// <summary>
        /// Writes one account line, and only KontoNummer is checked. Other numbers go out raw with
        /// a separator, texts are quoted, and optional dates use ddMMyyyy or stay empty. Two bank
        /// blocks of five banks each appear, one after the contact fields and one after the RA
        /// address block. The line ends with NummerFremdsystem in quotes and no trailing separator.
        /// </summary>
        public override void WriteAccount(IDatevPersonalAccountRecord account)
        {
            // _kontoNummer - mandatory
            if (account.KontoNummer > 0 && account.KontoNummer < 1000000000)
            {
                // Accepted range is 1 to 999999999; 0 or a negative number throws with
                // Error_mandatory.
                _streamWriter.Write(account.KontoNummer + ";");
            }
            else
            {
                errorID = DatevError.Error_mandatory;
                throw new ArgumentOutOfRangeException("_kontoNummer", account.KontoNummer, "Kontonummer field is not present. Export will be canceled!");
            }

            // _nameUnternehmen;
            _streamWriter.Write(AddQuotesAndSemicolon(account.NameUnternehmen));

            // _unternehmensGegenstand;
            _streamWriter.Write(AddQuotesAndSemicolon(account.UnternehmensGegenstand));

            // _namePerson;
            _streamWriter.Write(AddQuotesAndSemicolon(account.NamePerson));

            // _vornamePerson;
            _streamWriter.Write(AddQuotesAndSemicolon(account.VornamePerson));

            // _nameKeineAngabe;
            _streamWriter.Write(AddQuotesAndSemicolon(account.NameKeineAngabe));

            // _AdressatTyp;
            _streamWriter.Write(AddQuotesAndSemicolon(account.AdressatTyp));
            
            // _kurzBezeichnung;
            _streamWriter.Write(AddQuotesAndSemicolon(account.KurzBezeichnung));

            // _EULand - 2 letters
            _streamWriter.Write(AddQuotesAndSemicolon(account.EULand));
            
            // _EUUStID - 13
            _streamWriter.Write(AddQuotesAndSemicolon(account.EUUStID));

            // _anrede;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Anrede));

            // _titel;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Titel));

            // _adelsTitel;
            _streamWriter.Write(AddQuotesAndSemicolon(account.AdelsTitel));

            // _namensVorsatz;
            _streamWriter.Write(AddQuotesAndSemicolon(account.NamensVorsatz));

            // _adressArt;
            _streamWriter.Write(AddQuotesAndSemicolon(account.AdressArt));

            // _strasse;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Strasse));

            // _postfach;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Postfach));

            // _postleitzahl;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Postleitzahl));

            // _ort;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Ort));

            // _land;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Land));

            // _versandZusatz;
            _streamWriter.Write(AddQuotesAndSemicolon(account.VersandZusatz));

            // _adressZusatz;
            _streamWriter.Write(AddQuotesAndSemicolon(account.AdressZusatz));

            // _abweichendeAnrede;
            _streamWriter.Write(AddQuotesAndSemicolon(account.AbweichendeAnrede));

            // _bazeichnung1;
            _streamWriter.Write(AddQuotesAndSemicolon(account.AbwZustellBezeichnung1));

            // _bazeichnung2;
            _streamWriter.Write(AddQuotesAndSemicolon(account.AbwZustellBezeichnung2));

            // _KennzKorrespondenzAdresse
            _streamWriter.Write(account.KennzKorrespondenzAdresse + ";");

            // _adresseGultigVon
            _streamWriter.Write(AddSemicolonToDateField(account.AdresseGultigVon));

            // _adresseGultigBis
            _streamWriter.Write(AddSemicolonToDateField(account.AdresseGultigBis));

            // _telefon;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Telefon));

            // _telefonBemerkung;
            _streamWriter.Write(AddQuotesAndSemicolon(account.TelefonBemerkung));

            // _telefonGL;
            _streamWriter.Write(AddQuotesAndSemicolon(account.TelefonGL));

            // _telefonGLBemerkung;
            _streamWriter.Write(AddQuotesAndSemicolon(account.TelefonGLBemerkung));

            // _email;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Email));

            // _emailBemerkung;
            _streamWriter.Write(AddQuotesAndSemicolon(account.EmailBemerkung));

            // _internet;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Internet));

            // _internetBemerkung;
            _streamWriter.Write(AddQuotesAndSemicolon(account.InternetBemerkung));

            // _fax;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Fax));

            // _faxBemerkung;
            _streamWriter.Write(AddQuotesAndSemicolon(account.FaxBemerkung));

            // _sonstige;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Sonstige));

            // _sonstigeBemerkung;
            _streamWriter.Write(AddQuotesAndSemicolon(account.SonstigeBemerkung));

            // First bank block: 5 banks of 11 fields each, 55 columns.
            WriteAccountBankInfo(account);

            // _partnerBank;
            _streamWriter.Write(AddQuotesAndSemicolon(account.PartnerBank));

            // _briefanrede;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Briefanrede));

            // _grussformel;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Grussformel));

            // _kundenNummer;
            _streamWriter.Write(AddQuotesAndSemicolon(account.KundenNummer));

            // _steuerNummer;
            _streamWriter.Write(AddQuotesAndSemicolon(account.SteuerNummer));

            // _sprache;
            _streamWriter.Write(account.Sprache + ";");

            // _ansprechPartner;
            _streamWriter.Write(AddQuotesAndSemicolon(account.AnsprechPartner));

            // _vertreter;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Vertreter));

            // _sachbearbeiter;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Sachbearbeiter));

            // _diverseKonto
            _streamWriter.Write(account.DiverseKonto + ";");

            // _ausgabeZiel
            _streamWriter.Write(account.Ausgabeziel + ";");

            // _wahrungsSteuerung;
            if (account.WahrungsSteuerung.CompareTo(-1) != 0)
            {
                // A value of -1 means no value and gives an empty quoted field. Any other value, 0
                // included, is quoted, so 0 is written as 0 inside quotes.
                _streamWriter.Write("\"" + account.WahrungsSteuerung + "\";");
            }
            else
            {
                _streamWriter.Write("\"\";");
            }

            // _kreditLimitDebitor;
            if (account.KreditLimitDebitor.CompareTo(_standardDouble) != 0)
            {
                // Unlike AddSemicolon(double), a zero limit is written as "0;" rather than an
                // empty field. Other values get two decimals, so 5000 becomes "5000,00;".
                _streamWriter.Write(account.KreditLimitDebitor.ToString("F", _provider) + ";");
            }
            else
            {
                _streamWriter.Write("0;");
            }

            // _zahlungsBedingung;
            _streamWriter.Write(account.ZahlungsBedingung + ";");

            // _falligkeit
            _streamWriter.Write(account.Falligkeit + ";");

            // _skontoProzent
            _streamWriter.Write(account.SkontoProzent.ToString("F", _provider) + ";");

            // _kreditorenZiel1
            _streamWriter.Write(account.KreditorenZiel1 + ";");

            // _kreditorenSkonto1
            _streamWriter.Write(account.KreditorenSkonto1.ToString("F", _provider) + ";");

            // _kreditorenZiel2
            _streamWriter.Write(account.KreditorenZiel2 + ";");

            // _kreditorenSkonto2
            _streamWriter.Write(account.KreditorenSkonto2.ToString("F", _provider) + ";");

            // _kreditorenZiel3
            _streamWriter.Write(account.KreditorenZiel3 + ";");

            // _kreditorenZiel4
            _streamWriter.Write(account.KreditorenZiel4 + ";");

            // _kreditorenSkonto4
            _streamWriter.Write(account.KreditorenSkonto4.ToString("F", _provider) + ";");

            // _kreditorenZiel5
            _streamWriter.Write(account.KreditorenZiel5 + ";");

            // _kreditorenSkonto5
            _streamWriter.Write(account.KreditorenSkonto5.ToString("F", _provider) + ";");

            // _mahnung
            _streamWriter.Write(account.Mahnung + ";");

            // _kontoauszug
            _streamWriter.Write(account.Kontoauszug + ";");

            // _mahnText1;
            _streamWriter.Write(account.Mahntext1 + ";");

            // _mahnText2;
            _streamWriter.Write(account.Mahntext2 + ";");

            // _mahnText3
            _streamWriter.Write(account.Mahntext3 + ";");

            // _kontoauszugsText
            _streamWriter.Write(account.KontoauszugsText + ";");

            // _mahnlimitBetrag
            _streamWriter.Write(account.MahnlimitBetrag.ToString("F", _provider) + ";");

            // _mahnlimitInProzentVonaposten;
            _streamWriter.Write(account.MahnlimitProzent.ToString("F", _provider) + ";");

            // _zinsBerechnung
            _streamWriter.Write(account.ZinsBerechnung + ";");

            // _mahnzinssatz1_1
            _streamWriter.Write(account.MahnZinssatz1.ToString("F", _provider) + ";");

            // _mahnzinssatz2
            _streamWriter.Write(account.MahnZinssatz2.ToString("F", _provider) + ";");

            // _mahnzinssatz3
            _streamWriter.Write(account.MahnZinssatz3.ToString("F", _provider) + ";");

            // _lastschrift;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Lastschrift));

            // _verfahren;
            _streamWriter.Write(AddQuotesAndSemicolon(account.Verfahren));

            // _mandantenBank
            _streamWriter.Write(account.MandantenBank + ";");

            // _zahlungsTrager;
            _streamWriter.Write(AddQuotesAndSemicolon(account.ZahlungsTrager));

            // Fifteen quoted free fields; GetIndividualFeld is called before each read of
            // IndivFeld.
            for (int i = 0; i < 15; i++)
            {
                account.GetIndividualFeld();
                _streamWriter.Write(AddQuotesAndSemicolon(account.IndivFeld));
            }

            // Second address block made of the RA-suffixed fields, all quoted and followed by
            // their validity dates.
            _streamWriter.Write(AddQuotesAndSemicolon(account.AbweichendeAnredeRA));

            _streamWriter.Write(AddQuotesAndSemicolon(account.AdressArtRA));

            _streamWriter.Write(AddQuotesAndSemicolon(account.StrasseRA));

            _streamWriter.Write(AddQuotesAndSemicolon(account.PostfachRA));

            _streamWriter.Write(AddQuotesAndSemicolon(account.PostleitzahlRA));

            _streamWriter.Write(AddQuotesAndSemicolon(account.OrtRA));

            _streamWriter.Write(AddQuotesAndSemicolon(account.LandRA));

            _streamWriter.Write(AddQuotesAndSemicolon(account.VersandZusatzRA));

            _streamWriter.Write(AddQuotesAndSemicolon(account.AdressZusatzRA));

            _streamWriter.Write(AddQuotesAndSemicolon(account.AbwZustellBezeichnung1RA));

            _streamWriter.Write(AddQuotesAndSemicolon(account.AbwZustellBezeichnung2RA));

            // _adresseGultigVonRA
            _streamWriter.Write(AddSemicolonToDateField(account.AdresseGultigVonRA));

            // _adresseGultigBisRA
            _streamWriter.Write(AddSemicolonToDateField(account.AdresseGultigBisRA));

            // Second bank block. GetBank is called five more times, so the values written depend
            // on how the record answers those later calls.
            WriteAccountBankInfo(account);

            // The final field is quoted directly rather than through AddQuotesAndSemicolon, so no
            // separator follows it before the line ends.
            _streamWriter.WriteLine("\"" + account.NummerFremdsystem + "\"");

            _streamWriter.Flush();
        }

        /// <summary>
        /// Writes five bank entries of 11 columns each: nine quoted texts, then the validity start
        /// and end as ddMMyyyy or empty. GetBank is called at the start of each round, before that
        /// round's properties are read.
        /// </summary>
        private void WriteAccountBankInfo(IDatevPersonalAccountRecord account)
        {
            for (int i = 0; i < 5; i++)
            {
                account.GetBank();
                _streamWriter.Write(AddQuotesAndSemicolon(account.Bankleitzahl));

                _streamWriter.Write(AddQuotesAndSemicolon(account.BankBezeichnung));

                _streamWriter.Write(AddQuotesAndSemicolon(account.BankKontonummer));

                _streamWriter.Write(AddQuotesAndSemicolon(account.LanderKennzeichen));

                _streamWriter.Write(AddQuotesAndSemicolon(account.Iban));

                _streamWriter.Write(AddQuotesAndSemicolon(account.IbanKorrekt));

                _streamWriter.Write(AddQuotesAndSemicolon(account.SwiftCode));

                _streamWriter.Write(AddQuotesAndSemicolon(account.AbwKontoinhaber));

                _streamWriter.Write(AddQuotesAndSemicolon(account.KennzHauptbankverb));

                _streamWriter.Write(AddSemicolonToDateField(account.BankverbGultigVon));

                _streamWriter.Write(AddSemicolonToDateField(account.BankverbGultigBis));
            }
        }

        /// <summary>
        /// Writes a two-field line: the account number, accepted from 1 to 99999999 (eight digits,
        /// one fewer than the booking and personal account limits), and its quoted label.
        /// </summary>
        public override void WriteImpersonalAccount(IDatevImpersonalAccountRecord impersonalAccount)
        {
            // _konto - mandatory
            if (impersonalAccount.Konto > 0 && impersonalAccount.Konto < 100000000)
            {
                _streamWriter.Write(impersonalAccount.Konto + ";");
            }
            else
            {
                errorID = DatevError.Error_mandatory;
                throw new ArgumentOutOfRangeException("_konto", impersonalAccount.Konto, "Konto field is not present. Export will be canceled!");
            }

            // Kontenbeschriftung
            _streamWriter.WriteLine(AddQuotesAndSemicolon(impersonalAccount.KontenBeschriftung));

            _streamWriter.Flush();
        }

        #region Helpers for write file

        /// <summary>
        /// Quotes a text field and appends the separator, doubling inner quotes so they stay part
        /// of the value. Null and empty both give "";, and Ab"c becomes "Ab""c";.
        /// </summary>
        private static string AddQuotesAndSemicolon(string element)
        {
            if (element != null)
            {
                element = element.Replace("\"", "\"\"");
                element = "\"" + element + "\";";
            }
            else
            {
                element = "\"\";";
            }

            return element;
        }

        /// <summary>
        /// Zero counts as absent and gives an empty quoted field; other values are quoted, so 42
        /// becomes "42";.
        /// </summary>
        private string AddQuotesAndSemicolon(int element)
        {
            if (element == _standardInt)
            {
                return "\"\";";
            }

            return AddQuotesAndSemicolon(element.ToString(_provider));
        }

        /// <summary>
        /// Zero gives an empty field and other values the plain number, so 7 becomes 7;.
        /// </summary>
        private string AddSemicolon(int element)
        {
            if (element == _standardInt)
            {
                return ";";
            }

            return element.ToString(_provider) + ";";
        }

        /// <summary>
        /// Only exact 0 gives an empty field; anything else gets two decimals and a comma. So 12.5
        /// becomes 12,50; and 0.001 becomes 0,00;.
        /// </summary>
        private string AddSemicolon(double element)
        {
            if (element == _standardDouble)
            {
                return ";";
            }

            return element.ToString("F", _provider) + ";";
        }

        /// <summary>
        /// Same rule as the int overload: the int marker widens to long, so only 0 counts as
        /// absent.
        /// </summary>
        private string AddQuotesAndSemicolon(long element)
        {
            if (element == _standardInt)
            {
                return "\"\";";
            }

            return AddQuotesAndSemicolon(element.ToString(_provider));
        }

        /// <summary>
        /// Writes an optional date in the given pattern, ddMMyyyy unless another is passed, or just
        /// the separator when the date equals the unset marker.
        /// </summary>
        private string AddSemicolonToDateField(DateTime dateValue, String dateFormat = "ddMMyyyy")
        {
            if (dateValue.CompareTo(_standardDate) != 0)
            {
                return dateValue.ToString(dateFormat, _provider) + ";";
            }

            return ";";
        }

        #endregion
    }
}
