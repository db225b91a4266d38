/*
 * Turns semicolon-separated text lines into header, booking, personal-account and
 * impersonal-account objects, one line per call. The data-line readers depend on state that
 * ReadNextHeader leaves behind. It validates the version combination, stores VersionNumber and,
 * for booking headers, fills the BookingDateFrom/BookingDateTo window. The booking and account
 * readers branch on that version and check dates against that window. Each reader splits its line
 * with ParseCsvRow and maps columns by enum position through the SafeConvert helpers. Those
 * helpers return a default for a blank column, or run a callback that sets errorID and throws when
 * the column is mandatory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Lannetra.Common.Datev.ImExport.Processing
{
    /// <summary>
    ///     Reads DateEV ASCII Export File
    /// </summary>
    internal class DatevASCIIReader : DatevReaderBase
    {
        private string _dataPath;
        private readonly NumberFormatInfo _provider = new NumberFormatInfo();
        /// <summary>
        /// Placeholder returned for blank optional dates and written as the default for account
        /// date properties; it is the earliest date DateTime can hold.
        /// </summary>
        private readonly DateTime _standardDate = new DateTime(1, 1, 1);
        /// <summary>
        /// Zero written into the numeric bank properties when an account line has no second run of
        /// bank blocks.
        /// </summary>
        private readonly int _standardInt = 0;
        /// <summary>
        /// Start of the document-date window. It is filled by ReadNextHeader only when the header's
        /// category is bookings, and StringToBookingDate and StringDDMMToDate read it.
        /// </summary>
        private DateTime _bookingDateFrom;
        private DateTime _bookingDateTo;
        /// <summary>
        /// Copy of the last header's Versionsnummer. Booking and account parsing compare it with
        /// DatevVersionFormat values, so a header line has to be read before any data line for
        /// those branches to work.
        /// </summary>
        private int _versionNumber;
        /// <summary>
        /// Reason code set just before this class throws for a blank mandatory field, a disallowed
        /// version combination or a date outside the window. Nothing here resets it. Conversion
        /// failures wrapped by SafeConvert and date format errors from StringToDate leave it
        /// unchanged.
        /// </summary>
        public DatevError errorID;

        /// <summary>
        /// The path is handed to DatevReaderBase; the constructor's own work is configuring the
        /// number format used by every numeric column.
        /// </summary>
        public DatevASCIIReader(string dataPath) : base(dataPath)
        {
            _dataPath = dataPath;
            // Only the separators and a group size of three are changed on the fresh
            // NumberFormatInfo; all other settings keep their culture-independent defaults.
            _provider.NumberDecimalSeparator = ",";
            _provider.NumberGroupSeparator = ".";
            _provider.NumberGroupSizes = new[] {3};
        }

        /// <summary>
        /// Assigned by ReadNextHeader from Versionsnummer. It is also publicly settable, and
        /// changing it alters which columns and date formats later booking and account lines use.
        /// </summary>
        public int VersionNumber
        {
            get { return _versionNumber; }
            set { _versionNumber = value; }
        }

        /// <summary>
        /// Lower bound of the document-date window; ReadNextHeader assigns it from the WJBeginn
        /// column.
        /// </summary>
        public DateTime BookingDateFrom
        {
            get { return _bookingDateFrom; }
            set { _bookingDateFrom = value; }
        }

        /// <summary>
        /// Upper bound of the document-date window; ReadNextHeader assigns it from the DatumBis
        /// column.
        /// </summary>
        public DateTime BookingDateTo
        {
            get { return _bookingDateTo; }
            set { _bookingDateTo = value; }
        }

        /// <summary>
        ///     Read the header route/line
        /// </summary>
        /// <returns>Header object</returns>
        public override DatevHeader ReadNextHeader(string line)
        {
            var newHeader = new DatevHeader();

            // Columns are matched by the position of each DatevHeaderFields member. A line with
            // fewer columns than a requested position throws from the list indexer before any
            // default can apply.
            var words = ParseCsvRow(line);
            //DatevHeaderFields.Versionsnummer
            newHeader.Versionsnummer = SafeConvertToInt32<DatevHeaderFields>(words, (int) DatevHeaderFields.Versionsnummer,
                field =>
                {
                    // The callback ignores its field argument and runs only for a blank or
                    // whitespace column. It records the reason in errorID before throwing, so the
                    // caller can report why the import stopped.
                    errorID = DatevError.Error_mandatory;
                    throw new ArgumentOutOfRangeException("_versionNummer", words[(int) DatevHeaderFields.Versionsnummer],
                        "Versionsnummer field is not present. Import file is invalid, import will be canceled!");
                });
            // Stored before the version checks below, so a rejected header still leaves its number
            // in VersionNumber.
            VersionNumber = newHeader.Versionsnummer;
            //DatevHeaderFields.DatenKategorie
            newHeader.DatenKategorie = SafeConvertToInt32<DatevHeaderFields>(words, (int) DatevHeaderFields.DatenKategorie,
                field =>
                {
                    errorID = DatevError.Error_mandatory;
                    throw new ArgumentOutOfRangeException("_datenkategorie", words[(int) DatevHeaderFields.DatenKategorie],
                        "Datenkategorie field is not present. Import file is invalid, import will be canceled!");
                });
            //DatevHeaderFields.FormatVersion
            newHeader.FormatVersion = SafeConvertToInt32<DatevHeaderFields>(words, (int) DatevHeaderFields.FormatVersion,
                field =>
                {
                    errorID = DatevError.Error_mandatory;
                    throw new ArgumentOutOfRangeException("_formatversion", words[(int) DatevHeaderFields.FormatVersion],
                        "Formatversion field is not present. Import file is invalid, import will be canceled!");
                });
            // FormatVersion 2 is allowed only for certain categories. DatevVersionFormat1 never
            // allows it, DatevVersionFormat2 allows it only for bookings, and DatevVersionFormat3
            // allows it for bookings or personal accounts. Any other FormatVersion passes. An
            // unknown Versionsnummer is rejected with Error_mandatory, not Error_version.
            switch (newHeader.Versionsnummer)
            {
                case (int) DatevVersionFormat.DatevVersionFormat1:
                    if (newHeader.FormatVersion == 2)
                    {
                        errorID = DatevError.Error_version;
                        throw new ArgumentOutOfRangeException("_formatversion", words[(int) DatevHeaderFields.FormatVersion],
                            "Formatversion field is invalid for this Versionsnummer. Import file is invalid, import will be canceled!");
                    }
                    break;
                case (int) DatevVersionFormat.DatevVersionFormat2:
                    if (newHeader.FormatVersion == 2 && newHeader.DatenKategorie != (int) DatevCategory.Bookings)
                    {
                        errorID = DatevError.Error_version;
                        throw new ArgumentOutOfRangeException("_formatversion", words[(int) DatevHeaderFields.FormatVersion],
                            "Formatversion field is invalid for this Versionsnummer. Import file is invalid, import will be canceled!");
                    }
                    break;
                case (int) DatevVersionFormat.DatevVersionFormat3:
                    if (newHeader.FormatVersion == 2 && newHeader.DatenKategorie != (int) DatevCategory.Bookings &&
                        newHeader.DatenKategorie != (int) DatevCategory.PersonalAccounts)
                    {
                        errorID = DatevError.Error_version;
                        throw new ArgumentOutOfRangeException("_formatversion", words[(int) DatevHeaderFields.FormatVersion],
                            "Formatversion field is invalid for this Versionsnummer. Import file is invalid, import will be canceled!");
                    }
                    break;
                default:
                {
                    errorID = DatevError.Error_mandatory;
                    throw new ArgumentOutOfRangeException("_versionsNummer", newHeader.Versionsnummer,
                        "Versionsnummer field is not present or has a invalid value. Import will be canceled!");
                }
            }

            // Optional text columns fall back to an empty string when blank or whitespace-only;
            // other text is kept as read, including surrounding spaces.
            newHeader.Importiert = SafeConvertToString<DatevHeaderFields>(words, (int) DatevHeaderFields.Importiert, string.Empty);
            newHeader.ExportiertVon = SafeConvertToString<DatevHeaderFields>(words, (int) DatevHeaderFields.Exportiertvon, string.Empty);
            newHeader.ImportiertVon = SafeConvertToString<DatevHeaderFields>(words, (int) DatevHeaderFields.Importiertvon, string.Empty);
            //DatevHeaderFields.Beraternummer
            newHeader.BeraterNummer = SafeConvertToInt32<DatevHeaderFields>(words, (int) DatevHeaderFields.Beraternummer,
                field =>
                {
                    errorID = DatevError.Error_mandatory;
                    throw new ArgumentOutOfRangeException("_beraterNummer", words[(int) DatevHeaderFields.Beraternummer],
                        "Berater field is not present. Import file is invalid, import will be canceled!");
                });
            //DatevHeaderFields.Mandantennummer
            newHeader.MandantenNummer = SafeConvertToInt32<DatevHeaderFields>(words, (int) DatevHeaderFields.Mandantennummer,
                field =>
                {
                    errorID = DatevError.Error_mandatory;
                    throw new ArgumentOutOfRangeException("_mandantenNummer", words[(int) DatevHeaderFields.Mandantennummer],
                        "Mandant field is not present. Import file is invalid, import will be canceled!");
                });
            // Mandatory date: even an empty column is passed to ParseExact, and the resulting
            // FormatException is rethrown with the field name. WJBeginn must therefore match
            // yyyyMMdd exactly, and errorID is not set on this failure.
            newHeader.WJBeginn = StringToDate(words[(int) DatevHeaderFields.WJBeginn], "yyyyMMdd", "WJ-Beginn", true);
            //DatevHeaderFields.Skontolänge
            newHeader.SachkontenLange = SafeConvertToInt32<DatevHeaderFields>(words, (int) DatevHeaderFields.Skontolänge,
                field =>
                {
                    errorID = DatevError.Error_mandatory;
                    throw new ArgumentOutOfRangeException("_sachkontenlange", words[(int) DatevHeaderFields.Skontolänge],
                        "Sachkontenlange field is not present. Import file is invalid, import will be canceled!");
                });
            // The date range and batch details are read only for booking headers. For other
            // categories BookingDateFrom and BookingDateTo keep whatever an earlier header or a
            // caller set.
            if (newHeader.DatenKategorie == (int) DatevCategory.Bookings)
            {
                newHeader.DatumVon = StringToDate(words[(int) DatevHeaderFields.DatumVon], "yyyyMMdd", "DatumVon", true);
                // The window's lower bound is taken from WJBeginn, not from DatumVon. The upper
                // bound on the following lines comes from DatumBis. Both bounds feed the
                // document-date checks in StringToBookingDate and StringDDMMToDate.
                BookingDateFrom = newHeader.WJBeginn;
                newHeader.DatumBis = StringToDate(words[(int) DatevHeaderFields.DatumBis], "yyyyMMdd", "DatumBis", true);
                BookingDateTo = newHeader.DatumBis;
                newHeader.Bezeichnung = SafeConvertToString<DatevHeaderFields>(words, (int) DatevHeaderFields.Batchbezeichnung, string.Empty);
                newHeader.DiktatKurzel = SafeConvertToString<DatevHeaderFields>(words, (int) DatevHeaderFields.Diktatkürzel, string.Empty);
                // BuchungsTyp falls back to 1 when blank, while the other numeric header columns
                // here fall back to 0.
                newHeader.BuchungsTyp = SafeConvertToInt32<DatevHeaderFields>(words, (int) DatevHeaderFields.Buchungstyp, 1);
                newHeader.Rechnungslegungszweck = SafeConvertToInt32<DatevHeaderFields>(words, (int) DatevHeaderFields.Rechnungslegungszweck, 0);
                newHeader.WKZ = SafeConvertToString<DatevHeaderFields>(words, (int) DatevHeaderFields.WKZ, string.Empty);
            }

            return newHeader;
        }

        /// <summary>
        /// Splits on semicolons that fall outside quotes. A semicolon ends a field only when the
        /// text gathered so far holds an even number of double quotes; otherwise it is kept as part
        /// of the field. For example "a;b";5 gives two fields, a;b and 5, after Unquote. An empty
        /// line yields one empty field, and a trailing semicolon yields a final empty field.
        /// </summary>
        public static List<string> ParseCsvRow(string line)
        {
            var output = new List<string>();
            var temp = "";

            foreach (var car in line)
            {
                if (car == ';')
                {
                    // An escaped quote inside a quoted field adds two quote characters, so it
                    // leaves the parity unchanged and does not end the field on its own.
                    if ((temp.Where(c => c == '"')).ToList().Count%2 == 0)
                    {
                        output.Add(Unquote(temp));
                        temp = "";
                    }
                    else
                    {
                        temp += car;
                    }
                }
                else
                {
                    temp += car;
                }
            }
            // The last field has no semicolon after it and is unquoted the same way.
            output.Add(Unquote(temp));
            return output.ToList();
        }

        /// <summary>
        /// Strips one surrounding pair of quotes, then turns each doubled quote into a single one,
        /// so "say ""hi""" becomes say "hi". The length check stops a lone quote character from
        /// counting as both opening and closing. The doubled-quote replacement also runs on fields
        /// that were never quoted.
        /// </summary>
        private static string Unquote(string temp)
        {
            //replace leading and trailing quotes
            if (temp.Length > 1 && temp.StartsWith("\"", StringComparison.Ordinal) && temp.EndsWith("\"", StringComparison.Ordinal))
            {
                temp = temp.Substring(1, temp.Length - 2);
            }
            return temp.Replace("\"\"", "\"");
        }

        /// <summary>
        ///     Read next route/line
        /// </summary>
        /// <returns>Booking object</returns>
        public override DatevBookingRecord ReadNextBooking(string line)
        {
            var newBooking = new DatevBookingRecord();

            // Positions come from DatevBookingRecordFields. Every column read below, optional or
            // not, must exist in the line, or the list indexer throws before a default can be
            // used.
            var words = ParseCsvRow(line);
            //DatevBookingRecordFields.Umsatz
            newBooking.Umsatz = SafeConvertToDouble<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Umsatz,
                field =>
                {
                    // A blank amount sets Error_mandatory and throws here. A non-numeric amount
                    // instead raises the generic Exception from SafeConvert and leaves errorID
                    // unchanged.
                    errorID = DatevError.Error_mandatory;
                    throw new ArgumentOutOfRangeException("_umsatz", words[(int) DatevBookingRecordFields.Umsatz],
                        "Umsatz field is not present. Import file is invalid, import will be canceled!");
                });
            // The currency, rate and base-amount columns are optional. A blank rate or base amount
            // becomes 0.0, but non-numeric text in them still throws.
            newBooking.Kennzeichen = SafeConvertToString<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Kennzeichen,
                string.Empty);
            newBooking.WKZUmsatz = SafeConvertToString<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.WKZUmsatz,
                string.Empty);
            newBooking.Waehrungskurs = SafeConvertToDouble<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Wkurs,
                0.0);
            newBooking.BasisUmsatz = SafeConvertToDouble<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.BasisUmsatz,
                0.0);
            newBooking.WKZBasiswahrung = SafeConvertToString<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.WKZBasisumsatz,
                string.Empty);
            //DatevBookingRecordFields.Kontonr
            newBooking.KontoNummer = SafeConvertToInt32<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Kontonr,
                field =>
                {
                    errorID = DatevError.Error_mandatory;
                    throw new ArgumentOutOfRangeException("_kontoNummer", words[(int) DatevBookingRecordFields.Kontonr],
                        "Kontonummer field is not present. Import file is invalid, import will be canceled!");
                });
            //DatevBookingRecordFields.Gegenkonto
            newBooking.Gegenkonto = SafeConvertToInt32<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Gegenkonto,
                field =>
                {
                    errorID = DatevError.Error_mandatory;
                    throw new ArgumentOutOfRangeException("_gegenkonto", words[(int) DatevBookingRecordFields.Gegenkonto],
                        "Gegenkonto field is not present. Import file is invalid, import will be canceled!");
                });
            newBooking.BuchungsSchlussel = SafeConvertToInt32<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.BUSchlussel,
                0);
            //DatevBookingRecordFields.BelegDatum
            if (!String.IsNullOrEmpty(words[(int) DatevBookingRecordFields.BelegDatum]))
            {
                // The document date holds only day and month; StringToBookingDate adds a year from
                // the header window and enforces the range.
                newBooking.BelegDatum = StringToBookingDate(words[(int) DatevBookingRecordFields.BelegDatum]);
            }
            else
            {
                // A column that is present but empty is rejected here with Error_mandatory.
                // StringToBookingDate would otherwise have reported it as Error_invalidDate.
                errorID = DatevError.Error_mandatory;
                throw new ArgumentOutOfRangeException("_belegDatum", words[(int) DatevBookingRecordFields.BelegDatum],
                    "Belegdatum field is not present. Import file is invalid, import will be canceled!");
            }
            newBooking.Belegfeld1 = SafeConvertToString<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Belegfeld1,
                string.Empty);
            newBooking.Belegfeld2 = SafeConvertToString<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Belegfeld2,
                string.Empty);
            newBooking.Skonto = SafeConvertToDouble<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Skonto, 0.0);
            newBooking.BuchungsText = SafeConvertToString<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.BuchungsText,
                string.Empty);
            newBooking.PostenSperre = SafeConvertToInt32<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.PostenSperre,
                0);
            newBooking.AdressNummer = SafeConvertToString<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.AdressNummer,
                string.Empty);
            newBooking.PartnerBank = SafeConvertToInt32<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.PartnerBank, 0);
            newBooking.Sachverhalt = SafeConvertToInt32<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Sachverhalt, 0);
            newBooking.Zinssperre = SafeConvertToInt32<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Zinssperre, 0);
            newBooking.BelegLink = SafeConvertToString<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.BelegLink,
                string.Empty);

            // Eight Art/Inhalt pairs sit in alternating columns, so pass i reads Beleginfo_Art1 +
            // 2i and Beleginfo_Inhalt1 + 2i. For i = 3 each read lands six columns past its first
            // member. The single property is overwritten on every pass, and the matching Add call
            // follows directly after each assignment.
            for (var i = 0; i < 8; i++)
            {
                newBooking.BeleginfoArt = SafeConvertToString<DatevBookingRecordFields>(words,
                    (int) DatevBookingRecordFields.Beleginfo_Art1 + (2*i), string.Empty);
                newBooking.AddBeleginformationArt();
                newBooking.BeleginfoInhalt = SafeConvertToString<DatevBookingRecordFields>(words,
                    (int) DatevBookingRecordFields.Beleginfo_Inhalt1 + (2*i), string.Empty);
                newBooking.AddBeleginformationInhalt();
            }

            // Kost1 and Kost2 stay as text. Kost_Menge and EUSteuersatz go through the
            // comma-decimal provider and become 0.0 when blank.
            newBooking.Kost1Text = SafeConvertToString<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Kost1_Kostenstelle,
                string.Empty);
            newBooking.Kost2Text = SafeConvertToString<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Kost2_Kostenstelle,
                string.Empty);
            newBooking.KostMenge = SafeConvertToDouble<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Kost_Menge, 0.0);
            newBooking.EULand = SafeConvertToString<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.EULand,
                string.Empty);
            newBooking.EUSteuersatz = SafeConvertToDouble<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.EUSteuersatz,
                0.0);
            newBooking.VersteuerungsArt = SafeConvertToString<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.VSTUStLand,
                string.Empty);
            newBooking.SachverhaltLL = SafeConvertToInt32<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.SachverhaltLL,
                0);
            newBooking.FunktionsErganzungLL = SafeConvertToInt32<DatevBookingRecordFields>(words,
                (int) DatevBookingRecordFields.FunktionsErganzungLL, 0);
            newBooking.HauptFunktionsTypBU49 = SafeConvertToInt32<DatevBookingRecordFields>(words,
                (int) DatevBookingRecordFields.BU49_HauptfunktionstypID, 0);
            newBooking.HauptFunktionsNummerBU49 = SafeConvertToInt32<DatevBookingRecordFields>(words,
                (int) DatevBookingRecordFields.BU49_Hauptfunktionsnr, 0);
            newBooking.FunktionsErganzungBU49 = SafeConvertToInt32<DatevBookingRecordFields>(words,
                (int) DatevBookingRecordFields.BU49_HauptfunktionsergKZ, 0);

            // Twenty Zusatzinformation pairs use the same alternating two-column layout as the
            // Beleginfo loop; for i = 19 each read lands 38 columns past its first member.
            for (var i = 0; i < 20; i++)
            {
                newBooking.ZusatzinfoArt = SafeConvertToString<DatevBookingRecordFields>(words,
                    (int) DatevBookingRecordFields.ZusatzInfoArt1 + (2*i), string.Empty);
                newBooking.AddZusatzinformationArt();
                newBooking.ZusatzinfoInhalt = SafeConvertToString<DatevBookingRecordFields>(words,
                    (int) DatevBookingRecordFields.ZusatzInfoInhalt1 + (2*i), string.Empty);
                newBooking.AddZusatzinformationInhalt();
            }
            // Stueck is read as an integer, so a decimal comma there fails, while Gewicht accepts
            // decimals.
            newBooking.Stuck = SafeConvertToInt32<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Stueck, 0);
            newBooking.Gewicht = SafeConvertToDouble<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Gewicht, 0.0);

            // The version checks rely on the numeric order of DatevVersionFormat values. These
            // three columns are read for DatevVersionFormat2 and anything above it, and not read
            // at all for older files.
            if (VersionNumber >= (int) DatevVersionFormat.DatevVersionFormat2)
            {
                newBooking.Zahlweise = SafeConvertToInt32<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Zahlweise, 0);
                newBooking.Forderungsart = SafeConvertToString<DatevBookingRecordFields>(words, (int) DatevBookingRecordFields.Forderungsart, string.Empty);
                newBooking.Veranlagungsjahr = SafeConvertToInt32<DatevBookingRecordFields>(words,
                    (int) DatevBookingRecordFields.Veranlagungsjahr, 0);

                // DatevVersionFormat2 stores ZugeordneteFaelligkeit as day and month only, so the
                // year comes from the header window. Later versions carry a full date in ddMMyyyy
                // or dd.MM.yyyy. A blank column gives the placeholder date in both cases. An
                // unreadable day-month value also becomes the placeholder, whereas an unreadable
                // full date throws.
                if (VersionNumber == (int) DatevVersionFormat.DatevVersionFormat2)
                {
                    newBooking.ZugeordneteFaelligkeit = StringDDMMToDate(words[(int) DatevBookingRecordFields.ZugeordneteFaelligkeit],
                        "ZugeordneteFaelligkeit", false);
                }
                else
                {
                    newBooking.ZugeordneteFaelligkeit = StringToDate(words[(int) DatevBookingRecordFields.ZugeordneteFaelligkeit],
                        new[] {"ddMMyyyy", "dd.MM.yyyy"}, "ZugeordneteFaelligkeit", false);
                }
            }
            return newBooking;
        }

        /// <summary>
        /// Returns the default for a blank or whitespace column, while format and overflow errors
        /// still throw. Integer parsing allows surrounding spaces and a sign but no group
        /// separators, so ' 42 ' gives 42 and 1.000 fails.
        /// </summary>
        private int SafeConvertToInt32<T>(List<string> values, int field, int defaultValueIfEmpty = 0) where T : struct
        {
            bool isValueNullOrEmpty;
            var value = SafeConvert<T, int>(valueToConvert => Convert.ToInt32(valueToConvert, _provider), values, field,
                defaultValueIfEmpty, out isValueNullOrEmpty);
            return value;
        }

        /// <summary>
        /// Variant for mandatory columns. The callback runs only when the column is blank, and it
        /// receives the column position. If the callback returns instead of throwing, 0 is
        /// returned.
        /// </summary>
        private int SafeConvertToInt32<T>(List<string> values, int field, Action<int> ifValueIsNullOrEmptyAction) where T : struct
        {
            if (ifValueIsNullOrEmptyAction == null)
                throw new ArgumentNullException("ifValueIsNullOrEmptyAction");

            bool isValueNullOrEmpty;
            var value = SafeConvert<T, int>(valueToConvert => Convert.ToInt32(valueToConvert, _provider), values, field, 0,
                out isValueNullOrEmpty);
            if (isValueNullOrEmpty)
            {
                ifValueIsNullOrEmptyAction(field);
            }
            return value;
        }

        /// <summary>
        /// Long variant used for BankKontonummer, so values above Int32.MaxValue read without
        /// overflow; the int default is widened to long.
        /// </summary>
        private long SafeConvertToInt64<T>(List<string> values, int field, int defaultValueIfEmpty = 0) where T : struct
        {
            bool isValueNullOrEmpty;
            var value = SafeConvert<T, long>(valueToConvert => Convert.ToInt64(valueToConvert, _provider), values, field,
                defaultValueIfEmpty, out isValueNullOrEmpty);
            return value;
        }

        /// <summary>
        /// Mandatory long variant; it behaves like the Int32 callback overload with 0L as the value
        /// returned after a callback that does not throw.
        /// </summary>
        private long SafeConvertToInt64<T>(List<string> values, int field, Action<int> ifValueIsNullOrEmptyAction) where T : struct
        {
            if (ifValueIsNullOrEmptyAction == null)
                throw new ArgumentNullException("ifValueIsNullOrEmptyAction");

            bool isValueNullOrEmpty;
            var value = SafeConvert<T, long>(valueToConvert => Convert.ToInt64(valueToConvert, _provider), values, field, 0L,
                out isValueNullOrEmpty);
            if (isValueNullOrEmpty)
            {
                ifValueIsNullOrEmptyAction(field);
            }
            return value;
        }

        /// <summary>
        /// Doubles accept the provider's dot grouping and comma decimals as well as an exponent, so
        /// 1.234,5 reads as 1234.5.
        /// </summary>
        private double SafeConvertToDouble<T>(List<string> values, int field, double defaultValueIfEmpty = 0.0) where T : struct
        {
            bool isValueNullOrEmpty;
            var value = SafeConvert<T, double>(valueToConvert => Convert.ToDouble(valueToConvert, _provider), values, field,
                defaultValueIfEmpty, out isValueNullOrEmpty);
            return value;
        }

        /// <summary>
        /// Mandatory double variant: a blank column triggers the callback, and 0.0 is returned if
        /// the callback does not throw.
        /// </summary>
        private double SafeConvertToDouble<T>(List<string> values, int field, Action<int> ifValueIsNullOrEmptyAction)
            where T : struct
        {
            if (ifValueIsNullOrEmptyAction == null)
                throw new ArgumentNullException("ifValueIsNullOrEmptyAction");

            bool isValueNullOrEmpty;
            var value = SafeConvert<T, double>(valueToConvert => Convert.ToDouble(valueToConvert, _provider), values, field,
                0.0, out isValueNullOrEmpty);
            if (isValueNullOrEmpty)
            {
                ifValueIsNullOrEmptyAction(field);
            }
            return value;
        }

        /// <summary>
        /// The value from ParseCsvRow is already a string, so ToString returns it as it is. Only
        /// blank or whitespace-only values are replaced by the default.
        /// </summary>
        private string SafeConvertToString<T>(List<string> values, int field, string defaultValueIfEmpty = null) where T : struct
        {
            bool isValueNullOrEmpty;
            var value = SafeConvert<T, string>(valueToConvert => valueToConvert.ToString(), values, field, defaultValueIfEmpty,
                out isValueNullOrEmpty);
            return value;
        }

        /// <summary>
        /// Mandatory string variant: a blank column triggers the callback, and an empty string is
        /// returned if the callback does not throw.
        /// </summary>
        private string SafeConvertToString<T>(List<string> values, int field, Action<int> ifValueIsNullOrEmptyAction)
            where T : struct
        {
            if (ifValueIsNullOrEmptyAction == null)
                throw new ArgumentNullException("ifValueIsNullOrEmptyAction");

            bool isValueNullOrEmpty;
            var value = SafeConvert<T, string>(valueToConvert => valueToConvert.ToString(), values, field, "",
                out isValueNullOrEmpty);
            if (isValueNullOrEmpty)
            {
                ifValueIsNullOrEmptyAction(field);
            }
            return value;
        }

        /// <summary>
        /// Shared core of the typed helpers. T only supplies the enum whose member name labels
        /// error messages; the position itself indexes values directly. A blank or whitespace entry
        /// returns the default with the flag set. Convertible text returns the result with the flag
        /// cleared. Overflow and format failures are rethrown as a plain Exception naming the field
        /// and the raw text.
        /// </summary>
        private TReturn SafeConvert<T, TReturn>(Func<object, TReturn> convertAction, List<string> values, int field,
            TReturn defaultValueIfEmpty, out bool isValueNullOrEmpty) where T : struct
        {
            if (values == null)
                throw new ArgumentNullException("values");

            // The struct constraint cannot require an enum, so the check happens at run time and
            // fails on every call with a non-enum T.
            if (!typeof (T).IsEnum)
                throw new ArgumentException("T is not of type enum");

            // Enum.GetName returns null when no member has this value, which can happen for the
            // computed positions of the repeated groups; the error message then shows an empty
            // name.
            var enumromName = Enum.GetName(typeof (T), field);
            var convertedValue = default(TReturn);

            try
            {
                // An index past the end of the row throws ArgumentOutOfRangeException here. The
                // catches below do not handle it, so it reaches the caller without errorID being
                // set.
                var stringValueToConvert = values[field];
                if (string.IsNullOrWhiteSpace(values[field]))
                {
                    isValueNullOrEmpty = true;
                    return defaultValueIfEmpty;
                }
                convertedValue = convertAction(stringValueToConvert);
            }
            catch (OverflowException ex)
            {
                // A number outside the target range is refused like text that is not a number.
                string temp = string.Format("The {0} value '{1}' is out of range.", enumromName, values[field]);
                throw new Exception(temp, ex);
            }
            catch (FormatException ex)
            {
                // The original FormatException is kept as the inner exception, and errorID is not
                // touched on this path.
                string temp = string.Format("The {0} value '{1}' is not in a recognizable/valid format.", enumromName,
                    values[field]);
                throw new Exception(temp, ex);
            }
            // Reached after a successful conversion only.
            isValueNullOrEmpty = false;
            return convertedValue;
        }

        /// <summary>
        ///     Read next route/line
        /// </summary>
        /// <returns>Account object</returns>
        public override DatevPersonalAccountRecord ReadNextAccount(string line)
        {
            var newAccount = new DatevPersonalAccountRecord();
            var words = ParseCsvRow(line);
            // adressStatus and mahnSperreBis hold the Waehrungssteuer and Kreditlimit_debitor
            // columns read further down. offSetBankInfo is 0 for the first run of bank blocks,
            // which ReadAccountBankInfo reads right after the contact columns.
            var adressStatus = 0;
            var mahnSperreBis = 0.0;
            var offSetBankInfo = 0;

            //DatevPersonalAccountRecordFields.KontoNummer
            newAccount.KontoNummer = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.KontoNummer,
                field =>
                {
                    errorID = DatevError.Error_mandatory;
                    throw new ArgumentOutOfRangeException("_kontoNummer", words[(int) DatevPersonalAccountRecordFields.KontoNummer],
                        "Konto field is not present. Import file is invalid, import will be canceled!");
                });
            newAccount.NameUnternehmen = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Name, string.Empty);
            newAccount.UnternehmensGegenstand = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.NameErw, string.Empty);
            newAccount.NamePerson = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.NamePerson, string.Empty);
            newAccount.VornamePerson = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Vorname, string.Empty);
            newAccount.NameKeineAngabe = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.NameKeineAngabe, string.Empty);
            newAccount.AdressatTyp = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Adressatentyp, string.Empty);
            newAccount.KurzBezeichnung = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.KurzBezeichnung, string.Empty);
            newAccount.EULand = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.EULand, string.Empty);
            newAccount.EUUStID = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.EUUStID, string.Empty);
            newAccount.Anrede = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Anrede, string.Empty);
            newAccount.Titel = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Titel, string.Empty);
            newAccount.AdelsTitel = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Adelstitel, string.Empty);
            newAccount.NamensVorsatz = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.NamensVorsatz, string.Empty);
            newAccount.AdressArt = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Adressenart, string.Empty);
            newAccount.Strasse = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Strasse, string.Empty);
            newAccount.Postfach = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Postfach, string.Empty);
            newAccount.Postleitzahl = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Postleitzahl, string.Empty);
            newAccount.Ort = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Ort, string.Empty);
            newAccount.Land = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Land, string.Empty);
            newAccount.VersandZusatz = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Versandzusatz, string.Empty);
            newAccount.AdressZusatz = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Adresszusatz, string.Empty);
            newAccount.AbweichendeAnrede = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.AbweichendeAnrede, string.Empty);
            newAccount.AbwZustellBezeichnung1 = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.AbwZustellBezeichnung1, string.Empty);
            newAccount.AbwZustellBezeichnung2 = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.AbwZustellBezeichnung2, string.Empty);
            newAccount.KennzKorrespondenzAdresse = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Kennz_Korrespondenzadresse, 0);
            // Address validity dates are optional, and an empty column gives the placeholder date.
            // Anything else must match ddMMyyyy or dd.MM.yyyy, or a FormatException naming the
            // field is thrown. A whitespace-only column counts as not empty here and so fails
            // parsing.
            newAccount.AdresseGultigVon = !String.IsNullOrEmpty(words[(int) DatevPersonalAccountRecordFields.AdresseGultigVon])
                ? StringToDate(words[(int) DatevPersonalAccountRecordFields.AdresseGultigVon], new[] {"ddMMyyyy", "dd.MM.yyyy"},
                    "AdresseGultigVon")
                : _standardDate;
            newAccount.AdresseGultigBis = !String.IsNullOrEmpty(words[(int) DatevPersonalAccountRecordFields.AdresseGultigBis])
                ? StringToDate(words[(int) DatevPersonalAccountRecordFields.AdresseGultigBis], new[] {"ddMMyyyy", "dd.MM.yyyy"},
                    "AdresseGultigBis")
                : _standardDate;
            newAccount.Telefon = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Telefon, string.Empty);
            newAccount.TelefonBemerkung = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.TelBemerkung, string.Empty);
            newAccount.TelefonGL = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.TelefonGL, string.Empty);
            newAccount.TelefonGLBemerkung = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.TelGlBemerkung, string.Empty);
            newAccount.Email = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Email, string.Empty);
            newAccount.EmailBemerkung = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.EmailBemerk, string.Empty);
            newAccount.Internet = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Internet, string.Empty);
            newAccount.InternetBemerkung = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.InternetBemerk, string.Empty);
            newAccount.Fax = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Fax, string.Empty);
            newAccount.FaxBemerkung = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.FaxBemerk, string.Empty);
            newAccount.Sonstige = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Sonstige, string.Empty);
            newAccount.SonstigeBemerkung = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.SonstigeBemerk, string.Empty);

            //bank information
            ReadAccountBankInfo(newAccount, words, offSetBankInfo);

            newAccount.PartnerBank = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.PartnerBank, 0);
            newAccount.Briefanrede = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Briefanrede, string.Empty);
            newAccount.Grussformel = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Grussformel, string.Empty);
            newAccount.KundenNummer = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.KundenNr, string.Empty);
            newAccount.SteuerNummer = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Steuernummer, string.Empty);
            newAccount.Sprache = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Sprache, 0);
            newAccount.AnsprechPartner = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Ansprechpartner, string.Empty);
            newAccount.Vertreter = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Vertreter, string.Empty);
            newAccount.Sachbearbeiter = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Sachbearbeiter, string.Empty);
            newAccount.DiverseKonto = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Diversekonto, 0);
            newAccount.Ausgabeziel = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Ausgabeziel, 0);

            // A blank Waehrungssteuer column yields -1, which leaves WahrungsSteuerung unassigned;
            // an explicit -1 in the file has the same effect.
            adressStatus = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Waehrungssteuer, -1);
            if (adressStatus != -1)
            {
                newAccount.WahrungsSteuerung = adressStatus;
            }

            mahnSperreBis = SafeConvertToDouble<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Kreditlimit_debitor, 0.0);
            // A blank column and an explicit zero both leave KreditLimitDebitor unassigned.
            if (mahnSperreBis != 0.0)
            {
                newAccount.KreditLimitDebitor = mahnSperreBis;
            }

            // The payment and reminder columns that follow are optional. Integer codes default to
            // 0, and amounts and percentages default to 0.0 through the comma-decimal provider.
            newAccount.ZahlungsBedingung = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Zahlungsbedingung, 0);
            newAccount.Falligkeit = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Falligkeit, 0);
            newAccount.SkontoProzent = SafeConvertToDouble<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.SkontoProzent, 0.0);
            newAccount.KreditorenZiel1 = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.KreditorenZiel1, 0);
            newAccount.KreditorenSkonto1 = SafeConvertToDouble<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.KreditorenSkonto1, 0.0);
            newAccount.KreditorenZiel2 = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.KreditorenZiel2, 0);
            newAccount.KreditorenSkonto2 = SafeConvertToDouble<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.KreditorenSkonto2, 0.0);
            newAccount.KreditorenZiel3 = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.KreditorenZiel3, 0);
            newAccount.KreditorenZiel4 = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.KreditorenZiel4, 0);
            newAccount.KreditorenSkonto4 = SafeConvertToDouble<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.KreditorenSkonto4, 0.0);
            newAccount.KreditorenZiel5 = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.KreditorenZiel5, 0);
            newAccount.KreditorenSkonto5 = SafeConvertToDouble<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.KreditorenSkonto5, 0.0);
            newAccount.Mahnung = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words, (int) DatevPersonalAccountRecordFields.Mahnung,
                0);
            newAccount.Kontoauszug = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Kontoauszug, 0);
            newAccount.Mahntext1 = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Mahntext1, 0);
            newAccount.Mahntext2 = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Mahntext2, 0);
            newAccount.Mahntext3 = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Mahntext3, 0);
            newAccount.KontoauszugsText = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Kontoauszugstext, 0);
            newAccount.MahnlimitBetrag = SafeConvertToDouble<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.MahnlimitaBetrag, 0.0);
            newAccount.MahnlimitProzent = SafeConvertToDouble<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.MahnlimitProzent, 0.0);
            newAccount.ZinsBerechnung = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Zinsberechnung, 0);
            newAccount.MahnZinssatz1 = SafeConvertToDouble<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.MahnZinssatz1, 0.0);
            newAccount.MahnZinssatz2 = SafeConvertToDouble<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.MahnZinssatz2, 0.0);
            newAccount.MahnZinssatz3 = SafeConvertToDouble<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.MahnZinssatz3, 0.0);
            newAccount.Lastschrift = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Lastschrift, 0);
            newAccount.Verfahren = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Verfahren, 0);
            newAccount.MandantenBank = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Mandantenbank, 0);
            newAccount.ZahlungsTrager = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.Zahlungsträger, 0);

            // The fifteen Indiv_Feld columns are consecutive, a step of 1 unlike the paired info
            // groups. Each one is assigned and then followed by AddIndivFeld.
            for (var i = 0; i < 15; i++)
            {
                newAccount.IndivFeld = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                    (int) DatevPersonalAccountRecordFields.Indiv_Feld1 + i, string.Empty);
                newAccount.AddIndivFeld();
            }

            newAccount.AbweichendeAnredeRA = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.AnredeRA, string.Empty);
            newAccount.AdressArtRA = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.AdressenartRA, string.Empty);
            newAccount.StrasseRA = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.StraßeRA, string.Empty);
            newAccount.PostfachRA = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.PostfachRA, string.Empty);
            newAccount.PostleitzahlRA = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.PostleitzahlRA, string.Empty);
            newAccount.OrtRA = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.OrtRA, string.Empty);
            newAccount.LandRA = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.LandRA, string.Empty);
            newAccount.VersandZusatzRA = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.VersandzusatzRA, string.Empty);
            newAccount.AdressZusatzRA = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.AdresszusatzRA, string.Empty);
            newAccount.AbwZustellBezeichnung1RA = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.AbweichZustellbezRA_1, string.Empty);
            newAccount.AbwZustellBezeichnung2RA = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                (int) DatevPersonalAccountRecordFields.AbweichZustellbezRA_2, string.Empty);
            // Same optional-date handling as AdresseGultigVon, applied to the RA address columns.
            newAccount.AdresseGultigVonRA = !String.IsNullOrEmpty(words[(int) DatevPersonalAccountRecordFields.AdresseGueltigVonRA])
                ? StringToDate(words[(int) DatevPersonalAccountRecordFields.AdresseGueltigVonRA], new[] {"ddMMyyyy", "dd.MM.yyyy"},
                    "AdresseGultigVonRA")
                : _standardDate;
            newAccount.AdresseGultigBisRA = !String.IsNullOrEmpty(words[(int) DatevPersonalAccountRecordFields.AdresseGueltigBisRA])
                ? StringToDate(words[(int) DatevPersonalAccountRecordFields.AdresseGueltigBisRA], new[] {"ddMMyyyy", "dd.MM.yyyy"},
                    "AdresseGultigBisRA")
                : _standardDate;

            //Format DV 3.x
            if (VersionNumber >= (int) DatevVersionFormat.DatevVersionFormat3)
            {
                // From DatevVersionFormat3 on, a second run of five bank blocks is read with the
                // same 11-column stride, shifted by 124 positions.
                offSetBankInfo = 124;
                //bank information
                ReadAccountBankInfo(newAccount, words, offSetBankInfo);
                newAccount.NummerFremdsystem = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                    (int) DatevPersonalAccountRecordFields.IDFremdsystem, string.Empty);
            }
            else
            {
                // Older versions get five blank bank entries instead, so both branches make ten
                // AddBank calls per account in total. NummerFremdsystem is set empty on this
                // branch.
                AddAccountDefaultInfo(newAccount);
            }

            return newAccount;
        }

        /// <summary>
        /// Sets every bank property to 0, empty text or the placeholder date, then calls AddBank
        /// five times, the same count that ReadAccountBankInfo produces.
        /// </summary>
        private void AddAccountDefaultInfo(DatevPersonalAccountRecord accountRecord)
        {
            accountRecord.Bankleitzahl = _standardInt;
            accountRecord.BankBezeichnung = string.Empty;
            accountRecord.BankKontonummer = _standardInt;
            accountRecord.LanderKennzeichen = string.Empty;
            accountRecord.Iban = string.Empty;
            accountRecord.IbanKorrekt = _standardInt;
            accountRecord.SwiftCode = string.Empty;
            accountRecord.AbwKontoinhaber = string.Empty;
            accountRecord.KennzHauptbankverb = _standardInt;
            accountRecord.BankverbGultigVon = _standardDate;
            accountRecord.BankverbGultigBis = _standardDate;

            for (var i = 0; i < 5; i++)
            {
                accountRecord.AddBank();
            }

            accountRecord.NummerFremdsystem = string.Empty;
        }

        /// <summary>
        /// Reads five bank blocks, each 11 columns wide, so block i reads member + 11i +
        /// offSetBankInfo. For i = 2 with offset 124, Bankleitzahl is read 146 columns past its
        /// enum position. Validity dates may be empty, which gives the placeholder date, but must
        /// match ddMMyyyy or dd.MM.yyyy when filled. The properties are overwritten on each pass,
        /// and AddBank is called after each block.
        /// </summary>
        private void ReadAccountBankInfo(DatevPersonalAccountRecord accountRecord, List<string> words, int offSetBankInfo)
        {
            for (var i = 0; i < 5; i++)
            {
                accountRecord.Bankleitzahl = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                    (int) DatevPersonalAccountRecordFields.Bankleitzahl + (11*i) + offSetBankInfo, 0);
                accountRecord.BankBezeichnung = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                    (int) DatevPersonalAccountRecordFields.BankBezeichnung + (11*i) + offSetBankInfo, string.Empty);
                accountRecord.BankKontonummer = SafeConvertToInt64<DatevPersonalAccountRecordFields>(words,
                    (int) DatevPersonalAccountRecordFields.BankKontonummer + (11*i) + offSetBankInfo, 0);
                accountRecord.LanderKennzeichen = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                    (int) DatevPersonalAccountRecordFields.Landerkennzeichen + (11*i) + offSetBankInfo, string.Empty);
                accountRecord.Iban = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                    (int) DatevPersonalAccountRecordFields.IBAN + (11*i) + offSetBankInfo, string.Empty);
                accountRecord.IbanKorrekt = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                    (int) DatevPersonalAccountRecordFields.IBANKorrekt + (11*i) + offSetBankInfo, 0);
                accountRecord.SwiftCode = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                    (int) DatevPersonalAccountRecordFields.SwiftCode + (11*i) + offSetBankInfo, string.Empty);
                accountRecord.AbwKontoinhaber = SafeConvertToString<DatevPersonalAccountRecordFields>(words,
                    (int) DatevPersonalAccountRecordFields.AbwKontoinhaber + (11*i) + offSetBankInfo, string.Empty);
                accountRecord.KennzHauptbankverb = SafeConvertToInt32<DatevPersonalAccountRecordFields>(words,
                    (int) DatevPersonalAccountRecordFields.Kennzhauptbankverb + (11*i) + offSetBankInfo, 0);
                accountRecord.BankverbGultigVon =
                    StringToDate(words[(int) DatevPersonalAccountRecordFields.BankverbGultigVon + (11*i) + offSetBankInfo],
                        new[] {"ddMMyyyy", "dd.MM.yyyy"}, "BankverbGultigVon");
                accountRecord.BankverbGultigBis =
                    StringToDate(words[(int) DatevPersonalAccountRecordFields.BankverbGultigBis + (11*i) + offSetBankInfo],
                        new[] {"ddMMyyyy", "dd.MM.yyyy"}, "BankverbGultigBis");
                accountRecord.AddBank();
            }
        }

        /// <summary>
        ///     Read next route/line
        /// </summary>
        /// <returns>DatevAccountRecord object</returns>
        public override DatevImpersonalAccountRecord ReadNextImpersonalAccount(string line)
        {
            var newImpersonalAccount = new DatevImpersonalAccountRecord();

            var words = ParseCsvRow(line);
            // Only Konto is mandatory: a blank Konto sets Error_mandatory and throws, while a
            // blank label becomes empty text.
            newImpersonalAccount.Konto = SafeConvertToInt32<DatevImpersonalAccountFields>(words, (int) DatevImpersonalAccountFields.Konto,
                field =>
                {
                    errorID = DatevError.Error_mandatory;
                    throw new ArgumentOutOfRangeException("_konto", words[(int) DatevImpersonalAccountFields.Konto],
                        "Konto field is not present. Import file is invalid, import will be canceled!");
                });
            newImpersonalAccount.KontenBeschriftung = SafeConvertToString<DatevImpersonalAccountFields>(words,
                (int) DatevImpersonalAccountFields.Kontenbeschriftung, string.Empty);
            return newImpersonalAccount;
        }

        /// <summary>
        /// Single-format overload that wraps the format in an array for the main overload.
        /// </summary>
        private DateTime StringToDate(string stringDate, string formatDate, string fieldName, bool mandatoryField = false)
        {
            return StringToDate(stringDate, new[] {formatDate}, fieldName, mandatoryField);
        }

        /// <summary>
        /// A blank value that is not mandatory returns the placeholder without parsing, while a
        /// mandatory value is parsed even when blank and so fails. Parsing is exact against the
        /// given formats using the de-DE culture. A mismatch is rethrown as a FormatException that
        /// carries the value and the field name, and errorID is not set.
        /// </summary>
        private DateTime StringToDate(string stringDate, string[] formatDate, string fieldName, bool mandatoryField = false)
        {
            var parsedDate = _standardDate;

            if (!String.IsNullOrEmpty(stringDate) || mandatoryField)
            {
                try
                {
                    parsedDate = DateTime.ParseExact(stringDate, formatDate, new CultureInfo("de-DE"),
                        DateTimeStyles.None);
                }
                catch (FormatException ex)
                {
                    var temp = string.Format(CultureInfo.CurrentCulture,
                        "The value '{0}' is not in a recognizable/valid date format. Field: {1}", stringDate, fieldName);
                    throw new FormatException(temp, ex);
                }
            }

            return parsedDate;
        }

        private static DateTime? StringToDateNullable(string stringDate, string formatDate)
        {
            return StringToDateNullable(stringDate, new[] {formatDate});
        }

        /// <summary>
        /// Returns null instead of throwing when the value matches none of the formats, which lets
        /// callers try a second year before giving up.
        /// </summary>
        private static DateTime? StringToDateNullable(string stringDate, string[] formatDate)
        {
            DateTime parsedDate;
            return DateTime.TryParseExact(stringDate, formatDate, new CultureInfo("de-DE"), DateTimeStyles.None, out parsedDate)
                ? (DateTime?) parsedDate
                : null;
        }

        /// <summary>
        /// Builds a full date from a day-month value plus a year from the header window. A value
        /// shorter than four characters gets one leading zero, so 501 becomes 0501. It must then
        /// form ddMMyyyy with the BookingDateFrom year, or failing that the BookingDateTo year,
        /// otherwise Error_invalidDate is thrown.
        /// </summary>
        private DateTime StringToBookingDate(string stringDate)
        {
            // Only one zero is added, so a one- or two-character value still cannot reach the four
            // digits that ddMM needs and fails below.
            if (!String.IsNullOrEmpty(stringDate) && stringDate.Length < 4)
            {
                stringDate = "0" + stringDate;
            }
            // Trying the second year as well matters when the day and month only exist in that
            // year, such as 2902 in a window whose later year is a leap year.
            var parsedDate = StringToDateNullable(stringDate + BookingDateFrom.Year, "ddMMyyyy");
            if (parsedDate == null)
            {
                parsedDate = StringToDateNullable(stringDate + BookingDateTo.Year, "ddMMyyyy");
                if (parsedDate == null)
                {
                    errorID = DatevError.Error_invalidDate;
                    throw new ArgumentOutOfRangeException("_belegdatum", stringDate,
                        "Belegdatum field is not present or invalid. Import file is invalid, import will be canceled!");
                }
            }

            // When the window lies in one calendar year, the date must lie between BookingDateFrom
            // and BookingDateTo inclusive. Both bounds carry midnight as their time, since they
            // come from ParseExact with a date-only format.
            if (BookingDateFrom.Year == BookingDateTo.Year)
            {
                if (parsedDate.Value.CompareTo(BookingDateFrom) >= 0 && parsedDate.Value.CompareTo(BookingDateTo) <= 0)
                {
                    return parsedDate.Value;
                }
                errorID = DatevError.Error_invalidDate;
                throw new ArgumentOutOfRangeException("_belegdatum", stringDate,
                    "Belegdatum field is not present or invalid. Import file is invalid, import will be canceled!");
            }
            // When the window spans a year end, a date on or after BookingDateFrom is accepted as
            // it stands. An earlier date is moved one year later and must then be on or before the
            // upper bound. Take a window from 1 July of year Y to 30 June of Y+1: 1508 is 15
            // August Y and is accepted, while 1503 is 15 March Y, moved to 15 March Y+1 and
            // accepted.
            if (parsedDate.Value.CompareTo(BookingDateFrom) >= 0)
            {
                return parsedDate.Value;
            }
            parsedDate = parsedDate.Value.AddYears(1);
            if (parsedDate.Value.CompareTo(_bookingDateTo) <= 0)
            {
                return parsedDate.Value;
            }
            errorID = DatevError.Error_invalidDate;
            throw new ArgumentOutOfRangeException("_belegdatum", stringDate,
                "Belegdatum field is not present or invalid. Import file is invalid, import will be canceled!");
        }

        /// <summary>
        /// Day-month reader used for the DatevVersionFormat2 due date. It differs from
        /// StringToBookingDate in four ways: a blank value that is not mandatory returns the
        /// placeholder, and only a three-character value is padded. A value that fits neither year
        /// returns the placeholder unless the field is mandatory. A window within one calendar year
        /// returns the parsed date without a range check.
        /// </summary>
        private DateTime StringDDMMToDate(string stringDate, string fieldName, bool mandatoryField = false)
        {
            if (String.IsNullOrEmpty(stringDate) && !mandatoryField)
            {
                return _standardDate;
            }
            if (stringDate.Length == 3)
            {
                stringDate = "0" + stringDate;
            }
            var parsedDate = StringToDateNullable(stringDate + BookingDateFrom.Year, "ddMMyyyy");
            if (parsedDate == null)
            {
                parsedDate = StringToDateNullable(stringDate + BookingDateTo.Year, "ddMMyyyy");
                // With mandatory false, as ReadNextBooking passes it, an unreadable value becomes
                // the placeholder instead of stopping the import.
                if (parsedDate == null && mandatoryField)
                {
                    errorID = DatevError.Error_invalidDate;
                    throw new ArgumentOutOfRangeException(fieldName, stringDate,
                        "Date field is not present or invalid. Import file is invalid, import will be canceled!");
                }
                return _standardDate;
            }
            if (BookingDateFrom.Year == BookingDateTo.Year)
            {
                return parsedDate.Value;
            }
            // A window spanning a year end uses the same year-shift rule as StringToBookingDate. A
            // date that still falls outside the window throws even when the field is not
            // mandatory.
            if (parsedDate.Value.CompareTo(BookingDateFrom) >= 0)
            {
                return parsedDate.Value;
            }
            parsedDate = parsedDate.Value.AddYears(1);
            if (parsedDate.Value.CompareTo(BookingDateTo) <= 0)
            {
                return parsedDate.Value;
            }
            errorID = DatevError.Error_invalidDate;
            throw new ArgumentOutOfRangeException("stringDate", stringDate,
                "Date field is not present or invalid. Import file is invalid, import will be canceled!");
        }
    }
}
