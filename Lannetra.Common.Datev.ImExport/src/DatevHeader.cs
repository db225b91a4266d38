/*
 * Holds the header fields that come before DATEV data rows and checks each value as it is
 * assigned. Most setters reject bad input by first storing a code in errorID and then throwing.
 * Error_2 marks a missing string, Error_1 a value outside its length or numeric range, and
 * Error_version a data category that passes the range check but is refused. A rejected value
 * leaves the previous one in place, because the backing field is assigned only after all checks.
 * Several text fields turn null into an empty string, two of them cut long input silently, and the
 * date fields and AbrechnungsNummer accept any value.
 */
using System;
using System.Text;
using Lannetra.Common.Datev.ImExport.Interop;

namespace Lannetra.Common.Datev.ImExport
{
    /// <summary>
    /// Represents DATEV Header that precedes data rows.
    /// </summary>
    public class DatevHeader : IDatevHeader
    {
        // seems to be named wrongly!
        // small footnote next to file format v1.2:
        // *)  <änderungsversionsnummer> wird noch falsch angezeigt, im export wird jedoch die richtige <änderungsversionsnummer> ausgegebenn
        private int _versionsNummer;

        /// <summary>
        /// Set just before a setter throws and never cleared, so after a caught exception it tells
        /// the kind of failure, and it keeps the last failure even after later successful
        /// assignments.
        /// </summary>
        public DatevError errorID; // just as info for the user interface

        public string DatentragerNummer
        {
            get
            {
                return _datentragerNummer;
            }
            // Accepts 1 to 3 characters. Both null and an empty string raise ArgumentNullException
            // with Error_2, while "1234" raises ArgumentOutOfRangeException with Error_1.
            set
            {
                if (value == null)
                {
                    errorID = DatevError.Error_2;
                    throw new ArgumentNullException("_datentragerNummer", "DatenträgerNummer can't be null!");
                }
                if (value.Length == 0)
                {
                    errorID = DatevError.Error_2;
                    throw new ArgumentNullException("_datentragerNummer", "DatenträgerNummer can't be empty!");
                }
                if (value.Length > 3)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_datentragerNummer", value, "Datenträger-Nummer value is out of range. Should have a maximum of 3 characters!");
                }

                _datentragerNummer = value;
            }
        }

        public int BeraterNummer
        {
            get
            {
                return _beraternummer;
            }
            // Valid range is 1 to 9,999,999. The upper check runs first, so 10,000,000 fails on
            // the digit limit, and 0 or any negative number fails on the lower bound.
            set
            {
                if (value >= 10000000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_beraternummer", value, "Beraternummer value is out of range. Should have a maximum of 7 digits!");
                }

                if (value < 1)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_beraternummer", value, "Beraternummer value is out of range. Should have a value greater than 0!");
                }

                _beraternummer = value;
            }
        }

        public string BeraterName
        {
            get
            {
                return _beratername;
            }
            // Takes 1 to 9 characters; a 10-character name throws with Error_1 rather than being
            // shortened.
            set
            {
                if (value == null)
                {
                    errorID = DatevError.Error_2;
                    throw new ArgumentNullException("_beratername", "Beratername can't be empty!");
                }
                if (value.Length == 0)
                {
                    errorID = DatevError.Error_2;
                    throw new ArgumentNullException("_beratername", "Beratername value can't be empty!");
                }
                if (value.Length > 9)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_beratername", value, "Beratername value is out of range. Should have a maximum of 9 characters!");
                }

                _beratername = value;
            }
        }

        /// <summary>
        /// Client number. Max 5 digits.
        /// </summary>
        public int MandantenNummer
        {
            get
            {
                return _mandantennummer;
            }
            // Valid range is 1 to 99,999; for example, 100000 has six digits and is rejected.
            set
            {
                if (value >= 100000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_mandantennummer", value, "Mandantennummer value is out of range. Should have a maximum of 5 digits!");
                }
                if (value < 1)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_mandantennummer", value, "Mandantennummer value is out of range. Should have a value greater than 0!");
                }

                _mandantennummer = value;
            }
        }
                
        // Has a default value of 0. Can't go wrong here, no error testing according to official spec.
        public int AbrechnungsNummer
        {
            get
            {
                return _abrechnungsnummer;
            }
            set
            {
                _abrechnungsnummer = value;
            }
        }

        // Has a default value of datetime(1, 1, 1). Can't go wrong here, no error testing according to official spec.
        public DateTime DatumVon
        {
            get
            {
                return _datumVon;
            }
            set
            {
                _datumVon = value;
            }
        }

        // Has a default value of datetime(1, 1, 1). Can't go wrong here, no error testing according to official spec.
        public DateTime DatumBis
        {
            get
            {
                return _datumBis;
            }
            set
            {
                _datumBis = value;
            }
        }


        public int PrimanotaSeite
        {
            get
            {
                return _primanotaSeite;
            }
            // Accepts 1 to 999: 999 passes, 1000 has four digits and fails, and 0 fails the lower
            // bound.
            set
            {
                if (value >= 1000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_primanotaSeite", value, "PrimanotaSeite value is out of range. Should have a maximum of 3 digits!");
                }
                if (value < 1)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_primanotaSeite", value, "PrimanotaSeite value is out of range. Should have a value greater than 0!");
                }

                _primanotaSeite = value;
            }
        }

        public string Password
        {
            get
            {
                return _passwort;
            }
            // Takes 1 to 4 characters. An empty string is treated like null and raises
            // ArgumentNullException with Error_2.
            set
            {
                if (value == null)
                {
                    errorID = DatevError.Error_2;
                    throw new ArgumentNullException("_passwort", "Passwort can't be empty!");
                }
                if (value.Length == 0)
                {
                    errorID = DatevError.Error_2;
                    throw new ArgumentNullException("_passwort", "Passwort can't be empty!");
                }
                if (value.Length > 4)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_passwort", value, "Passwort value is out of range. Should have a maximum of 4 characters!");
                }
                _passwort = value;
            }
        }

        /// <summary>
        /// This value is named wrongly. Recommended values are ("Versions"- / "Änderungsversions")-nummer = 150
        /// !!! Attention: Document version v1.2 wrongly names the value in <Versionsummer> which controlls 
        /// DATEV file structure as Versionsnummer but Änderungsversionsummer!
        /// Don't confuse the given value as being Änderungsversionsummer*!
        /// The value just has a maximum of 3 digits, only that one.
        /// </summary>
        public int Versionsnummer
        {
            get
            {
                return _versionsNummer;
            }
            // Unlike the other numeric header fields, 0 is allowed here, so the range is 0 to 999,
            // and 0 is also the default of _versionsNummer.
            set
            {
                if (value >= 1000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_versionsNummer", value, "Versionsummer value is out of range. Should have a maximum of 3 digits!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_versionsNummer", value, "Versionsummer value is out of range. Should have a value greater or equal to 0!");
                }

                _versionsNummer = value;
            }
        }

        /// <summary>
        /// We only can perform a basic test here.
        /// </summary>
        public int DatenKategorie
        {
            get
            {
                return _datenkategorie;
            }
            // The first test limits values to six categories, then 44, 46 and 48 are refused with
            // Error_version, so only 16, 20 and 21 can ever be stored. For example, 46 passes the
            // first test and fails the third one, and 17 fails the first.
            set
            {
                if (value != 16 && value != 20 && value != 21 && value != 44 && value != 46 && value != 48)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_datenkategorie", value, "Datenkategorie value is out of range. Should be 16/20/21/44/46/48!");
                }

                if (value == 44) // "Textschlüssel"
                {
                    errorID = DatevError.Error_version;
                    throw new ArgumentOutOfRangeException("_datenkategorie", value, "Datenkategorie type \"Textschlüssel\" is not available!");
                }
                if (value == 46) // "Zahlungsbedingungen" 
                {
                    errorID = DatevError.Error_version;
                    throw new ArgumentOutOfRangeException("_datenkategorie", value, "Datenkategorie type \"Zahlungsbedingungen\" is not available!");
                }
                if (value == 48) // "Diverse Adressen"
                {
                    errorID = DatevError.Error_version;
                    throw new ArgumentOutOfRangeException("_datenkategorie", value, "Datenkategorie type \"Diverse Adressen\" is not available!");
                }

                _datenkategorie = value;
            }
        }

        public int FormatVersion
        {
            get
            {
                return _formatversion;
            }
            // Only 1 or 2 is accepted; the default of 0 stays until a valid value is assigned.
            set
            {
                if (value != 1 && value != 2)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_formatversion", value, "Formatvesion value is out of range. Should be 1 or 2 (for Buchungsstappel if Versionsnummer is 200)!");
                }
                _formatversion = value;
            }
        }

        public string Importiert
        {
            get
            {
                return _importiert;
            }
            // Null becomes an empty string; other text up to 17 characters is kept, and longer
            // text throws with Error_1.
            set
            {
                if (value == null)
                {
                    // Only null is mapped here; an explicit empty string passes the length check
                    // and is stored unchanged.
                    _importiert = string.Empty;
                }
                else
                {
                    if (value.Length > 17)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException("_importiert", value, "Importiert value is out of range. Should have a maximum of 17 characters!");
                    }
                    _importiert = value;
                }
            }
        }

        public string ExportiertVon
        {
            get
            {
                return _exportiertVon;
            }
            // Null or empty becomes an empty string. Text over 25 characters is cut to its first
            // 25 without any error, so a 30-character value keeps characters 0 to 24.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _exportiertVon = string.Empty;
                }
                else
                {
                    if (value.Length > 25)
                    {
                        _exportiertVon = value.Substring(0, 25);
                    }
                    else
                    {
                        _exportiertVon = value;
                    }
                }
            }
        }

        public string ImportiertVon
        {
            get
            {
                return _importiertVon;
            }
            // Same handling as ExportiertVon but with a limit of 10, so a 12-character value keeps
            // its first 10 characters and errorID is not touched.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _importiertVon = string.Empty;
                }
                else
                {
                    if (value.Length > 10)
                    {
                        _importiertVon = value.Substring(0, 10);
                    }
                    else
                    {
                        _importiertVon = value;
                    }
                }
            }
        }
        
        // Has a default value of datetime(1, 1, 1). Can't go wrong here, no error testing according to official spec.
        public DateTime WJBeginn
        {
            get
            {
                return _wjBeginn;
            }
            set
            {
                _wjBeginn = value;
            }
        }

        public int SachkontenLange
        {
            get
            {
                return _sachkontenlange;
            }
            // Range is 4 to 8 inclusive; the default of 4 in _sachkontenlange already lies inside
            // it.
            set
            {
                if (value < 4 || value > 8)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_sachkontenlange", value, "Sachkontenlange value is out of range. Should be between 4 and 8!");
                }
                _sachkontenlange = value;
            }
        }


        public string Bezeichnung
        {
            get
            {
                return _bezeichnung;
            }
            // Null becomes an empty string; more than 30 characters throws with Error_1 instead of
            // being cut.
            set
            {
                if (value == null)
                {
                    _bezeichnung = string.Empty;
                }
                else
                {
                    if (value.Length > 30)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException("_bezeichnung", value, "Bezeichnung value is out of range. Should have a maximum of 30 characters!");
                    }
                    _bezeichnung = value;
                }
            }
        }

        public string DiktatKurzel
        {
            get
            {
                return _diktatkurzel;
            }
            // Null becomes an empty string; at most 2 characters, and longer values throw with
            // Error_1.
            set
            {
                if (value == null)
                {
                    _diktatkurzel = string.Empty;
                }
                else
                {
                    if (value.Length > 2)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException("_diktatkurzel", value, "Diktatkürzel value is out of range. Should have a maximum of 2 characters!");
                    }
                    _diktatkurzel = value;
                }
            }
        }

        public int BuchungsTyp
        {
            get
            {
                return _buchungstyp;
            }
            // Accepts only 0, 1 or 2; the starting value is 1 from _buchungstyp.
            set
            {
                if (value != 0 && value != 1 && value != 2)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_buchungstyp", value, "Buchungstyp value is out of range. Should be 0 (Usual value), 1 (Finanzbuchhaltung) or 2 (Jahresabschluss)!");
                }
                _buchungstyp = value;
            }
        }
        
        public int Rechnungslegungszweck
        {
            get
            {
                return _rechnungslegungszweck;
            }
            // Accepts only 0, 11, 12, 30, 40, 50 or 64; for example, 10 fails every comparison and
            // throws with Error_1, while 0 is also the default.
            set
            {
                if (value != 0
                        && value != 50
                        && value != 30
                        && value != 64
                        && value != 40
                        && value != 11
                        && value != 12)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_rechnungslegungszweck", value, "Rechnungslegungszweck value is out of range. Should be empty/0/50/30/64/40/11/12!");
                }
                _rechnungslegungszweck = value;
            }
        }

        public string WKZ
        {
            get
            {
                return _wkz;
            }
            // Null becomes an empty string; at most 3 characters, and longer values throw with
            // Error_1.
            set
            {
                if (value == null)
                {
                    _wkz = string.Empty;
                }
                else
                {
                    if (value.Length > 3)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException("_wkz", value, "WKZ value is out of range. Should have a maximum of 3 characters!");
                    }
                    _wkz = value;
                }
            }
        }


        /// <summary>
        /// These fields change only through the setters above. BeraterNummer, MandantenNummer and
        /// PrimanotaSeite all reject 0, so a 0 in their fields means the property was never
        /// assigned.
        /// </summary>
        private int _beraternummer = 0;
        private int _mandantennummer = 0;
        private int _abrechnungsnummer = 0;
        private DateTime _datumVon = new DateTime(1, 1, 1);
        private DateTime _datumBis = new DateTime(1, 1, 1);
        private int _primanotaSeite = 0;
        /// <summary>
        /// Password, BeraterName and DatentragerNummer start as empty strings, which their setters
        /// reject, so an empty value means the property was never set.
        /// </summary>
        private string _passwort = string.Empty;
        private string _beratername = string.Empty;
        private string _datentragerNummer = string.Empty;
        /// <summary>
        /// 0 lies outside the values the DatenKategorie and FormatVersion setters accept, so both
        /// stay 0 until assigned.
        /// </summary>
        private int _datenkategorie = 0;
        private int _formatversion = 0;
        private DateTime _wjBeginn = new DateTime(1, 1, 1);
        private int _sachkontenlange = 4;
        private string _bezeichnung = string.Empty;
        private string _diktatkurzel = string.Empty;
        private string _importiert = string.Empty;
        private string _exportiertVon = string.Empty;
        private string _importiertVon = string.Empty;
        private int _buchungstyp = 1;
        private int _rechnungslegungszweck = 0;
        private string _wkz = string.Empty;

        /// <summary>
        /// Public field with no validation, starting as Ascii.
        /// </summary>
        public DatevFormat FormatType = DatevFormat.Ascii;
    }
}
