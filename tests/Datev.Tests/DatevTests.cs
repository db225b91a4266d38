/*
 * Tests the DATEV import and export COM classes end to end. Most tests build records through
 * DatevExportCom, save them to a temporary file, check the raw cp1252 text row by row, then read
 * the same file back through DatevImportCom and compare the values. Hand-written files test the
 * import side on its own, and further tests cover field validation and generated file names.
 * Export and ReadAll both call Initialize(2) before anything else, and ReadAll keeps pulling
 * records until the getter returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lannetra.Common.Datev.ImExport.Interop;
using Xunit;

namespace Datev.Tests
{
    // The DATEV jobs as the host program calls them: the LannetraDatev.* COM classes, files in cp1252.
    public class DatevTests
    {
        /// <summary>
        /// Used both to write hand-made files and to read exported ones, so a single byte such as
        /// 0xFC is compared as ü on both sides.
        /// </summary>
        private static readonly Encoding Ansi = Encoding.GetEncoding(1252);

        /// <summary>
        /// Only the data category and format version vary. The period covers all of 2024, and that
        /// period is what dates without a year and out-of-period Belegdatum values are judged
        /// against on import.
        /// </summary>
        private static IDatevHeader Header(int category, int formatVersion = 1)
        {
            return new DatevHeaderCom
            {
                Versionsnummer = 300, DatenKategorie = category, FormatVersion = formatVersion, BeraterNummer = 1001, MandantenNummer = 1,
                WJBeginn = new DateTime(2024, 1, 1), SachkontenLange = 4, DatumVon = new DateTime(2024, 1, 1), DatumBis = new DateTime(2024, 12, 31)
            };
        }

        /// <summary>
        /// Gives the caller a fresh exporter initialised with 2, saves it to a new temporary file
        /// and returns the path. Any exception from the callback or from Save reaches the test,
        /// which the validation test relies on.
        /// </summary>
        private static string Export(Action<DatevExportCom> add)
        {
            var export = new DatevExportCom();
            export.Initialize(2);
            add(export);
            var path = Path.GetTempFileName();
            export.Save(path);
            return path;
        }

        /// <summary>
        /// Lets import be tested on text the exporter did not produce.
        /// </summary>
        private static string Write(params string[] lines)
        {
            var path = Path.GetTempFileName();
            File.WriteAllLines(path, lines, Ansi);
            return path;
        }

        /// <summary>
        /// Counts fields separated by semicolons, ignoring semicolons inside double quotes, because
        /// exported text fields can contain them. A doubled quote toggles the flag twice and leaves
        /// it unchanged. Example: a;"b;c";d counts 3, and an empty line counts 1.
        /// </summary>
        private static int Fields(string line)
        {
            bool quoted = false;
            int n = 1;
            foreach (var c in line)
            {
                if (c == '"') quoted = !quoted;
                else if (c == ';' && !quoted) n++;
            }
            return n;
        }

        /// <summary>
        /// The for condition both assigns and tests, so reading stops at the first null. The class
        /// constraint is what allows that null test, and a file without records gives an empty
        /// list.
        /// </summary>
        private static List<T> ReadAll<T>(string path, Func<DatevImportCom, T> get) where T : class
        {
            var import = new DatevImportCom();
            import.Initialize(2, path);
            var result = new List<T>();
            for (T record; (record = get(import)) != null;)
                result.Add(record);
            return result;
        }

        [Fact]
        public void BookingBatch_ExportsCp1252WithTitleRow_AndImportsTheSameValues()
        {
            var path = Export(e =>
            {
                e.AddHeader(Header(21, 2));
                // One text holds a semicolon, quotes and umlauts, so a single row checks quoting,
                // quote escaping and the cp1252 encoding together.
                var b = new DatevBookingRecordCom { Umsatz = 119, KontoNummer = 1200, Gegenkonto = 8400, BelegDatum = new DateTime(2024, 3, 5), BuchungsText = "Porto; \"Größe\"" };
                b.BeleginfoArt = "Kunde"; b.AddBeleginformationArt();
                b.BeleginfoInhalt = "Müller"; b.AddBeleginformationInhalt();
                e.AddBooking(b);
            });
            var lines = File.ReadAllLines(path, Ansi);
            // Row 0 is the EXTF header, row 1 the column titles and row 2 the first record.
            Assert.StartsWith("\"EXTF\";300;21;\"Buchungsstapel\";2;", lines[0]);
            Assert.StartsWith("Umsatz (ohne Soll/Haben-Kz);Soll/Haben-Kennzeichen;", lines[1]);
            // Titles contain no quoted semicolons, so a plain Split can count them; the record row
            // needs Fields because its text is quoted.
            Assert.Equal(93, lines[1].Split(';').Length);
            Assert.Equal(93, Fields(lines[2]));
            Assert.Contains((byte)0xFC, File.ReadAllBytes(path)); // ü in cp1252
            // one Beleginfo pair, then 7 empty ones (J2)
            Assert.Contains("\"Kunde\";\"Müller\";\"\";\"\";", lines[2]);
            // A single match shows the Beleginfo type is written once and not copied into the
            // seven empty pairs.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(lines[2], "Kunde").Cast<object>());

            // Bookings are read without GetHeader first (J3).
            var read = ReadAll(path, i => i.GetBooking()).Single();
            Assert.Equal(119, read.Umsatz);
            Assert.Equal(new DateTime(2024, 3, 5), read.BelegDatum);
            Assert.Equal("Porto; \"Größe\"", read.BuchungsText);
            read.GetBeleginformationArt(); read.GetBeleginformationInhalt();
            Assert.Equal("Kunde/Müller", read.BeleginfoArt + "/" + read.BeleginfoInhalt);
        }

        [Fact]
        public void PersonalAccount_WithOneBank_ExportsAndImports()
        {
            var path = Export(e =>
            {
                e.AddHeader(Header(16, 2));
                var a = new DatevPersonalAccountRecordCom { KontoNummer = 10000, NameUnternehmen = "Meier GmbH", Ort = "Berlin", NummerFremdsystem = "K-4711" };
                a.Iban = "DE02120300000000202051"; a.AddBank(); // fewer than 10 banks (J1)
                a.IndivFeld = "Stammkunde"; a.AddIndivFeld();
                e.AddAccount(a);
            });
            var lines = File.ReadAllLines(path, Ansi);
            // A personal-account record always spans 220 fields, however few banks and individual
            // fields are filled.
            Assert.Equal(220, Fields(lines[2]));
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(lines[2], "Stammkunde").Cast<object>());

            var read = ReadAll(path, i => i.GetAccount()).Single();
            Assert.Equal("Meier GmbH/Berlin", read.NameUnternehmen + "/" + read.Ort);
            Assert.Equal("K-4711", read.NummerFremdsystem); // last field, quoted (J4)
            // Each GetBank call moves the next stored bank into Iban. After the only bank, the
            // second call leaves Iban null or empty, which the ?? comparison accepts.
            read.GetBank();
            Assert.Equal("DE02120300000000202051", read.Iban);
            read.GetBank();
            Assert.Equal("", read.Iban ?? "");
        }

        [Fact]
        public void GlLabels_ExportAndImport()
        {
            var path = Export(e =>
            {
                e.AddHeader(Header(20));
                e.AddImpersonalAccount(new DatevImpersonalAccountRecordCom { Konto = 8400, KontenBeschriftung = "Erlöse 19 % USt" });
            });
            // The label row is the account number, the quoted label and a trailing empty field.
            Assert.Equal("8400;\"Erlöse 19 % USt\";", File.ReadAllLines(path, Ansi)[2]);
            var read = ReadAll(path, i => i.GetImpersonalAccount()).Single();
            Assert.Equal("8400 Erlöse 19 % USt", read.Konto + " " + read.KontenBeschriftung);
        }

        [Fact]
        public void Import_HandMadeFiles_HeaderAndRecords()
        {
            // The record row is padded with semicolons to its full width. Its Belegdatum 3112 has
            // no year and is read as 31 December 2024, from the header's period.
            var bookings = Write("\"EXTF\";300;21;\"Buchungsstapel\";2;;;;;;1001;1;20240101;4;20240101;20241231;;;;;;",
                "50,50;H;;;;;1000;4930;;3112;;;;\"Porto; Briefe\"" + new string(';', 79)); // data in line 2 keeps its quotes (J5)
            // This importer reads only the header; ReadAll opens a second importer on the same
            // file for the records.
            var import = new DatevImportCom();
            import.Initialize(2, bookings);
            Assert.Equal(21, import.GetHeader().DatenKategorie);
            var b = ReadAll(bookings, i => i.GetBooking()).Single();
            Assert.Equal("Porto; Briefe", b.BuchungsText);
            Assert.Equal(new DateTime(2024, 12, 31), b.BelegDatum);

            // A category 20 file with one title row and one label whose quoted text is the last
            // field.
            var labels = Write("\"EXTF\";300;20;\"Kontenbeschriftungen\";1;;;;;;1001;1;20240101;4", "Konto;Kontenbeschriftung", "1200;\"Bank\"");
            Assert.Equal("Bank", ReadAll(labels, i => i.GetImpersonalAccount()).Single().KontenBeschriftung); // quoted last field (J4)
        }

        [Fact]
        public void Validation_RefusesMissingMandatoryFieldsAndBadHeaders()
        {
            // The booking lacks KontoNummer, and the exception message names the missing Konto
            // field.
            var noKonto = Assert.Throws<ArgumentOutOfRangeException>(() => Export(e =>
            {
                e.AddHeader(Header(21, 2));
                e.AddBooking(new DatevBookingRecordCom { Umsatz = 10, Gegenkonto = 8400, BelegDatum = new DateTime(2024, 3, 5) });
            }));
            Assert.StartsWith("Konto field is not present", noKonto.Message);
            // Formatversion 2 is allowed for categories 21 and 16 only.
            Assert.Throws<ArgumentOutOfRangeException>(() => Export(e => e.AddHeader(Header(20, 2))));
            // An unknown category is refused as soon as the property is set, before any export.
            Assert.Throws<ArgumentOutOfRangeException>(() => new DatevHeaderCom { DatenKategorie = 44 });
            // The booking amount takes cents below one and refuses eleven digits.
            Assert.Equal(0.5, new DatevBookingRecordCom { BuchungsBetrag = 0.5 }.BuchungsBetrag);
            // 10000000000 has eleven digits before the decimal point.
            Assert.Throws<ArgumentOutOfRangeException>(() => new DatevBookingRecordCom { BuchungsBetrag = 10000000000 });
            // A Belegdatum outside the header's period is refused on import.
            var outside = Write("\"EXTF\";300;21;\"Buchungsstapel\";2;;;;;;1001;1;20240101;4;20240101;20240331;;;;;;",
                "50,50;H;;;;;1000;4930;;3112" + new string(';', 83));
            // The header period ends 31 March 2024, while Belegdatum 3112 resolves to 31 December,
            // so reading the booking fails.
            Assert.ThrowsAny<ArgumentException>(() => ReadAll(outside, i => i.GetBooking()));
            // A Stück count past the integer range is refused on import, not read as 0.
            var tooMany = Write("\"EXTF\";300;21;\"Buchungsstapel\";2;;;;;;1001;1;20240101;4;20240101;20241231;;;;;;",
                "50,50;H;;;;;1000;4930;;3112" + new string(';', 78) + "99999999999" + new string(';', 5));
            // The eleven-digit value lands in the Stück column, past the int range; the exception
            // message must name the field as Stueck.
            Assert.Contains("Stueck", Assert.ThrowsAny<Exception>(() => ReadAll(tooMany, i => i.GetBooking())).Message);
        }

        [Fact]
        public void GenerateFilename_PerCategory()
        {
            var export = new DatevExportCom();
            export.Initialize(2);
            // Known categories give a prefix plus an eight-digit date and a six-digit time; an
            // unknown category gives an empty name rather than an exception.
            Assert.Matches(@"^EXTF_GP_Stamm_\d{8}_\d{6}\.csv$", export.GenerateFilename(16));
            Assert.StartsWith("EXTF_SKBeschrift_", export.GenerateFilename(20));
            Assert.StartsWith("EXTF_Buchungsstapel_", export.GenerateFilename(21));
            Assert.Equal("", export.GenerateFilename(5));
        }
    }
}
