/*
 * Holds one personal account master record as a set of properties, where each setter checks its
 * input before it stores anything. Most text setters turn null into an empty string and then
 * either throw ArgumentOutOfRangeException or cut the text when it is too long. Number setters
 * check a range or a list of codes, and some of them round or truncate the stored value. Every
 * failed check first writes DatevError.Error_1 into the public errorID field, which the checking
 * setters share. Bank connections go through one staging BankInfo that AddBank commits and GetBank
 * reads back with a cursor that wraps after ten, custom fields use the same scheme with
 * AddIndivFeld, GetIndividualFeld and a cursor that wraps after fifteen, and billing address
 * properties forward to one BillingAddress object made in the constructor.
 */
namespace Lannetra.Common.Datev.ImExport
{
    using System;
    using System.Collections.Generic;

    using Lannetra.Common.Datev.ImExport.Interop;

    /// <summary>
    /// Represents the Datev Personal Account Record.
    /// </summary>
    public class DatevPersonalAccountRecord :
        IDatevPersonalAccountRecord
    {
        /// <summary>
        /// Set to Error_1 by every setter just before it throws, so a caller that catches the
        /// exception can still read a code from the record. It is never cleared on a successful
        /// set, so it reports that some field failed at some point, not that the latest one did.
        /// </summary>
        public DatevError errorID;

        /// <summary>
        /// Only the KontoNummer setter writes this field. Once a number has been accepted, the
        /// field stays within 1 to 999999999, and a failed later set leaves the earlier number in
        /// place.
        /// </summary>
        private int _kontoNummer;

        /// <summary>
        /// These strings have no initializer, so they start as null. The setters turn null into an
        /// empty string, but a getter read before any set still returns null. Code that reads these
        /// properties must therefore handle both null and empty.
        /// </summary>
        private string
            _nameUnternehmen,
            _unternehmensGegenstand,
            _namePerson,
            _vornamePerson,
            _nameKeineAngabe;

        /// <summary>
        /// "2" is also what the setter falls back to for null or empty input, so the record never
        /// holds an empty addressee type.
        /// </summary>
        private string _adressatTyp = "2";

        /// <summary>
        /// The setter keeps this at 15 characters or fewer. Longer input throws and leaves whatever
        /// was stored before.
        /// </summary>
        private string _kurzBezeichnung;

        /// <summary>
        /// The country code throws above 2 characters, while the ID is cut to 13. So, of these two,
        /// only the country code can make a set fail.
        /// </summary>
        private string
            _euLand,
            _euUStID;

        /// <summary>
        /// Their setters allow 30, 25, 15 and 14 characters, in declaration order. Each of them
        /// throws rather than cutting.
        /// </summary>
        private string
            _anrede,
            _titel,
            _adelsTitel,
            _namensVorsatz;

        /// <summary>
        /// Once set, _adressArt holds only "", "STR", "PF" or "GK". Street, postcode and city are
        /// cut to 36, 10 and 30 characters, while post box (10) and country (2) throw when the
        /// input is too long.
        /// </summary>
        private string
            _adressArt,
            _strasse,
            _postfach,
            _postleitzahl,
            _ort,
            _land;

        /// <summary>
        /// Limited to 50 and 36 characters. Both limits are enforced by throwing.
        /// </summary>
        private string
            _versandZusatz,
            _adressZusatz;

        /// <summary>
        /// Limited to 30, 50 and 36 characters in declaration order. Each limit is enforced by
        /// throwing, and a failed set keeps the old text.
        /// </summary>
        private string
            _abweichendeAnrede,
            _abwZustellBezeichnung1,
            _abwZustellBezeichnung2;

        /// <summary>
        /// The explicit 0 is the same as the default for int and lies inside the 0 to 9 range the
        /// setter allows.
        /// </summary>
        private int _kennzKorrespondenzAdresse = 0;

        /// <summary>
        /// new DateTime(1, 1, 1) equals DateTime.MinValue. The validity dates are never
        /// range-checked, so this value stays until someone assigns another.
        /// </summary>
        private DateTime _adresseGultigVon = new DateTime(1, 1, 1);
        /// <summary>
        /// Starts at the same value as the from-date, so a fresh record reports equal from and
        /// until dates.
        /// </summary>
        private DateTime _adresseGultigBis = new DateTime(1, 1, 1);

        /// <summary>
        /// Each contact value allows up to 60 characters and each remark up to 40. The email,
        /// internet, fax and other-contact pairs below use the same two limits.
        /// </summary>
        private string
            _telefon,
            _telefonBemerkung,
            _telefonGL,
            _telefonGLBemerkung;

        /// <summary>
        /// 60 characters for the address and 40 for its remark, both enforced by throwing.
        /// </summary>
        private string
            _email,
            _emailBemerkung;

        /// <summary>
        /// Same 60 and 40 character limits as the telephone pair.
        /// </summary>
        private string
            _internet,
            _internetBemerkung;

        /// <summary>
        /// Same 60 and 40 character limits as the telephone pair.
        /// </summary>
        private string
            _fax,
            _faxBemerkung;

        /// <summary>
        /// Same 60 and 40 character limits as the telephone pair.
        /// </summary>
        private string
            _sonstige,
            _sonstigeBemerkung;

        /// <summary>
        /// 0 is also the lowest value the PartnerBank setter accepts, so the default already lies
        /// in range.
        /// </summary>
        private int _partnerBank = 0;

        /// <summary>
        /// Allow 100 and 50 characters. The 100 for the letter greeting is the largest text limit
        /// in the class.
        /// </summary>
        private string
            _briefanrede,
            _grussformel;

        /// <summary>
        /// Limited to 15 and 20 characters. Because they are stored as text, leading zeros and
        /// letters are kept exactly as given.
        /// </summary>
        private string
            _kundenNummer,
            _steuerNummer;

        /// <summary>
        /// 0 is one of the six codes the Sprache setter accepts.
        /// </summary>
        private int _sprache = 0;

        /// <summary>
        /// Each allows at most 40 characters and throws above that.
        /// </summary>
        private string
            _ansprechPartner,
            _vertreter,
            _sachbearbeiter;

        /// <summary>
        /// -1 is a value the WahrungsSteuerung setter never accepts. While it stays -1, no value
        /// has been assigned. Both other fields here start at 0.
        /// </summary>
        private int
            _diverseKonto,
            _ausgabeziel,
            _wahrungsSteuerung = -1;

        /// <summary>
        /// After a successful set this holds a whole number from 0 to 9999999999, because the
        /// setter drops the fraction.
        /// </summary>
        private double _kreditLimitDebitor;

        /// <summary>
        /// Both accept 0 to 999 and hold 0 until set.
        /// </summary>
        private int
            _zahlungsBedingung,
            _falligkeit;

        /// <summary>
        /// Holds a percentage that the setter has rounded to two decimals.
        /// </summary>
        private double _skontoProzent;

        //Kreditoren
        private int _kreditorenZiel1;

        /// <summary>
        /// Skonto 1, 2, 4 and 5 are percentages below 100 rounded to two decimals, each sitting
        /// beside the target with the same number.
        /// </summary>
        private double _kreditorenSkonto1;

        private int _kreditorenZiel2;

        private double _kreditorenSkonto2;

        private int _kreditorenZiel3;

        private int _kreditorenZiel4;

        private double _kreditorenSkonto4;

        private int _kreditorenZiel5;

        private double _kreditorenSkonto5;

        /// <summary>
        /// Accepts 0 to 9.
        /// </summary>
        private int _mahnung;

        /// <summary>
        /// Starts at 0, which is among the five codes the setter accepts.
        /// </summary>
        private int _kontoauszug;

        /// <summary>
        /// Each accepts 0 to 9, the same range as Mahnung.
        /// </summary>
        private int
            _mahntext1,
            _mahntext2,
            _mahntext3,
            _kontoauszugsText;

        /// <summary>
        /// The amount must stay below 100000 and the percentage below 100. Both are rounded to two
        /// decimals when set.
        /// </summary>
        private double
            _mahnlimitBetrag,
            _mahnlimitProzent;

        /// <summary>
        /// Starts at 0, one of the four codes the setter accepts.
        /// </summary>
        private int _zinsBerechnung;

        /// <summary>
        /// Each must be below 100 and is rounded to two decimals.
        /// </summary>
        private double
            _mahnZinssatz1,
            _mahnZinssatz2,
            _mahnZinssatz3;

        /// <summary>
        /// Accepts 0 to 9.
        /// </summary>
        private int _lastschrift;

        /// <summary>
        /// The setters accept 0 or 1 for the first field, 0 to 9999 for the second and 0 to 9 for
        /// the third.
        /// </summary>
        private int
            _verfahren,
            _mandantenBank,
            _zahlungsTrager;

        /// <summary>
        /// The setter cuts this to 15 characters rather than rejecting longer input.
        /// </summary>
        private string _nummerFremdsystem;

        //Zahlungen
        private BankInfo _bankInfo;

        /// <summary>
        /// Committed bank entries, kept in AddBank order. GetBank reads them by position, so the
        /// order of the AddBank calls decides which entry each GetBank call returns.
        /// </summary>
        private IList<BankInfo> _bankList;

        /// <summary>
        /// Position of the entry the next GetBank call reads. The modulo in GetBank keeps it
        /// between 0 and 9.
        /// </summary>
        private int _bankPos;

        /// <summary>
        /// Staging value for custom fields, shared by the IndivFeld property, AddIndivFeld and
        /// GetIndividualFeld.
        /// </summary>
        private string _indivFeld;

        /// <summary>
        /// Entries in AddIndivFeld order. It can contain null when AddIndivFeld runs before
        /// IndivFeld was ever set.
        /// </summary>
        private IList<string> _indivFeldList;

        /// <summary>
        /// Read position for GetIndividualFeld, kept between 0 and 14 by the modulo there.
        /// </summary>
        private int _indivFeldPos;

        /// <summary>
        /// Created once in the constructor and never replaced, so every property ending in RA reads
        /// and writes this same instance for the life of the record.
        /// </summary>
        private BillingAddress _billingAddress;

        /// <summary>
        /// Every collection and helper object is created here, so the bank and billing address
        /// setters never see null. Both positions start at 0, so the first GetBank or
        /// GetIndividualFeld gives the first entry.
        /// </summary>
        public DatevPersonalAccountRecord()
        {
            // The list starts empty, so GetBank hands out fresh empty entries until AddBank has
            // run at least once.
            _bankList = new List<BankInfo>();
            // This staging entry is not in the list. It joins the list only when AddBank runs.
            _bankInfo = new BankInfo();
            _billingAddress = new BillingAddress();
            // Starts empty, so GetIndividualFeld yields empty strings until AddIndivFeld has
            // stored something.
            _indivFeldList = new List<string>();
        }

        #region Stammdaten

        /// <summary>
        /// Accepts 1 through 999999999, i.e. at most nine digits. 0 and negative numbers are
        /// rejected. The field starts at 0, so a record whose number was never set still reports 0.
        /// </summary>
        public int KontoNummer
        {
            get { return _kontoNummer; }

            set
            {
                // The upper check comes first, so a value such as 1000000000 is reported as too
                // many digits rather than as too small.
                if (value >= 1000000000)
                {
                    // errorID is written before the throw, so it is set even though the assignment
                    // further down never runs.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kontoNummer", value, "Kontonummer value is out of range. Should have a maximum of 9 digits!");
                }

                // Values such as 0 or -5 pass the upper check and fail here. 1 is the smallest
                // value that gets stored.
                if (value < 1)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kontoNummer", value, "Kontonummer value is out of range. Should have a value greater than 0!");
                }

                // Reached only for 1 to 999999999. For example, 123456789 is stored unchanged.
                _kontoNummer = value;
            }
        }

        /// <summary>
        /// Over-long input is cut to 50 characters instead of rejected. For example, a 60-character
        /// name keeps its first 50. Null becomes an empty string. Only NameUnternehmen, NamePerson,
        /// EUUStID, Strasse, Postleitzahl, Ort and NummerFremdsystem truncate this way. All other
        /// text setters throw ArgumentOutOfRangeException for the same situation.
        /// </summary>
        public string NameUnternehmen
        {
            get { return _nameUnternehmen; }

            set
            {
                // Null has to be caught first, because reading Length on null would throw
                // NullReferenceException instead of storing an empty string.
                if (value == null)
                {
                    _nameUnternehmen = string.Empty;
                }
                else
                {
                    // Exactly 50 characters are kept whole, since the test is greater-than and not
                    // greater-or-equal.
                    if (value.Length > 50)
                    {
                        // Substring(0, 50) keeps the characters at positions 0 to 49. Nothing
                        // records that text was dropped, and errorID is not touched.
                        _nameUnternehmen = value.Substring(0, 50);
                    }
                    else
                    {
                        _nameUnternehmen = value;
                    }
                }
            }
        }

        /// <summary>
        /// Null becomes an empty string. Anything longer than 50 characters throws without changing
        /// the stored value.
        /// </summary>
        public string UnternehmensGegenstand
        {
            get { return _unternehmensGegenstand; }

            set
            {
                if (value == null)
                {
                    _unternehmensGegenstand = string.Empty;
                }
                else
                {
                    // A 51-character value fails here, while 50 characters pass.
                    if (value.Length > 50)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_unternehmensGegenstand", value, "Unternehmensgegenstand value is out of range. Should have a maximum of 50 characters!");
                    }

                    // An empty string passes every check and is stored as is.
                    _unternehmensGegenstand = value;
                }
            }
        }

        /// <summary>
        /// Truncated to 30 characters rather than rejected, unlike the first name, which throws
        /// above 30.
        /// </summary>
        public string NamePerson
        {
            get { return _namePerson; }

            set
            {
                if (value == null)
                {
                    _namePerson = string.Empty;
                }
                else
                {
                    if (value.Length > 30)
                    {
                        // Cutting raises no exception and leaves errorID unchanged. For example, a
                        // 35-character name keeps its first 30.
                        _namePerson = value.Substring(0, 30);
                    }
                    else
                    {
                        _namePerson = value;
                    }
                }
            }
        }

        public string VornamePerson
        {
            get { return _vornamePerson; }

            set
            {
                if (value == null)
                {
                    _vornamePerson = string.Empty;
                }
                else
                {
                    // Same 30-character limit as NamePerson, but here over-long input throws and
                    // the stored first name stays as it was.
                    if (value.Length > 30)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_vornamePerson", value, "Vorname Person value is out of range. Should have a maximum of 30 characters!");
                    }

                    _vornamePerson = value;
                }
            }
        }

        public string NameKeineAngabe
        {
            get { return _nameKeineAngabe; }

            set
            {
                if (value == null)
                {
                    _nameKeineAngabe = string.Empty;
                }
                else
                {
                    // The limit is 50 characters. A longer value throws and leaves the earlier
                    // text.
                    if (value.Length > 50)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_nameKeineAngabe", value, "Name keine Angabe value is out of range. Should have a maximum of 50 characters!");
                    }

                    _nameKeineAngabe = value;
                }
            }
        }

        /// <summary>
        /// Only "0", "1" or "2" are stored. Null or an empty string resets to "2", while any other
        /// single character or longer string throws.
        /// </summary>
        public string AdressatTyp
        {
            get { return _adressatTyp; }

            set
            {
                // The comparison with string.Empty is ordinal, so a single space does not count as
                // empty. It passes the length check and then fails the code list.
                if (value == null || value == string.Empty)
                {
                    _adressatTyp = "2";
                }
                else
                {
                    // The length check runs first, so "12" is reported as too long and "9" as an
                    // invalid code.
                    if (value.Length > 1)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_adressatTyp",
                            value,
                            "Adressattyp value is out of range. Should have a maximum of 1 character: 0 (keine Angabe), 1 (Natürliche Person) or 2 (Unternehmen)!");
                    }

                    /* Make sure that _adressatTyp has a valid value */
                    if (value != "0" && value != "1" && value != "2")
                    {
                        // Reached for any one-character value other than "0", "1" or "2", for
                        // example "a" or " ".
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_adressatTyp",
                            value,
                            "Adressattyp value can be 0 (keine Angabe), 1 (Natürliche Person) or 2 (Unternehmen)!");
                    }

                    // Stored only after both checks pass, so a failed set keeps the previous code,
                    // which is "2" on a fresh record.
                    _adressatTyp = value;
                }
            }
        }

        public string KurzBezeichnung
        {
            get { return _kurzBezeichnung; }

            set
            {
                if (value == null)
                {
                    _kurzBezeichnung = string.Empty;
                }
                else
                {
                    // 15 characters pass and 16 throw.
                    if (value.Length > 15)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_kurzBezeichnung", value, "Kurzbezeichnung value is out of range. Should have a maximum of 15 characters!");
                    }

                    _kurzBezeichnung = value;
                }
            }
        }

        public string EULand
        {
            get { return _euLand; }

            set
            {
                if (value == null)
                {
                    _euLand = string.Empty;
                }
                else
                {
                    // A three-letter value such as "ABC" throws. Empty strings and one-letter
                    // values are accepted.
                    if (value.Length > 2)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_euLand", value, "EU-Land value is out of range. Should have a maximum of 2 characters!");
                    }

                    _euLand = value;
                }
            }
        }

        /// <summary>
        /// Cut to 13 characters. For example, a 15-character ID keeps characters 1 to 13.
        /// </summary>
        public string EUUStID
        {
            get { return _euUStID; }

            set
            {
                if (value == null)
                {
                    _euUStID = string.Empty;
                }
                else
                {
                    if (value.Length > 13)
                    {
                        // Nothing is thrown here, so errorID stays as it was.
                        _euUStID = value.Substring(0, 13);
                    }
                    else
                    {
                        _euUStID = value;
                    }
                }
            }
        }

        public string Anrede
        {
            get { return _anrede; }

            set
            {
                if (value == null)
                {
                    _anrede = string.Empty;
                }
                else
                {
                    // The limit is 30 characters, and a longer value throws.
                    if (value.Length > 30)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_anrede", value, "Anrede value is out of range. Should have a maximum of 30 characters!");
                    }

                    _anrede = value;
                }
            }
        }

        public string Titel
        {
            get { return _titel; }

            set
            {
                if (value == null)
                {
                    _titel = string.Empty;
                }
                else
                {
                    // The limit is 25 characters, and a longer value throws.
                    if (value.Length > 25)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_titel", value, "Titel value is out of range. Should have a maximum of 25 characters!");
                    }

                    _titel = value;
                }
            }
        }

        public string AdelsTitel
        {
            get { return _adelsTitel; }

            set
            {
                if (value == null)
                {
                    _adelsTitel = string.Empty;
                }
                else
                {
                    // The limit is 15 characters, and a longer value throws.
                    if (value.Length > 15)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_adelsTitel", value, "Adelstitel value is out of range. Should have a maximum of 15 characters!");
                    }

                    _adelsTitel = value;
                }
            }
        }

        public string NamensVorsatz
        {
            get { return _namensVorsatz; }

            set
            {
                if (value == null)
                {
                    _namensVorsatz = string.Empty;
                }
                else
                {
                    // The limit is 14 characters, and a longer value throws.
                    if (value.Length > 14)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_namensVorsatz", value, "Namensvorsatz value is out of range. Should have a maximum of 14 characters!");
                    }

                    _namensVorsatz = value;
                }
            }
        }

        /// <summary>
        /// Accepts an empty string, "STR", "PF" or "GK", compared case-sensitively, so "str"
        /// throws. Null is turned into an empty string before any check.
        /// </summary>
        public string AdressArt
        {
            get { return _adressArt; }

            set
            {
                // Null ends up as an empty string, which is also one of the accepted codes, so
                // null and "" give the same result.
                if (value == null)
                {
                    _adressArt = string.Empty;
                }
                else
                {
                    // The length check runs first, so "STRA" is reported as too long, while "ST"
                    // passes it and then fails the code list.
                    if (value.Length > 3)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_adressArt", value, "Adressart value is out of range. Should have a maximum of 3 character: none (keine Adressart), STR (Straße), PF (Postfach) or GK (Großkunde)!");
                    }

                    /* Make sure that _adressArt has a valid value */
                    if (value != "" && value != "STR" && value != "PF" && value != "GK")
                    {
                        // Reached for values of up to three characters that are not in the list,
                        // such as "str" or "XY".
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_adressArt", value, "Adressart value can be none (keine Adressart), STR (Straße), PF (Postfach) or GK (Großkunde)!!");
                    }

                    // Only "", "STR", "PF" or "GK" reach this assignment.
                    _adressArt = value;
                }
            }
        }

        /// <summary>
        /// Cut to 36 characters, the same limit AdressZusatz enforces by throwing.
        /// </summary>
        public string Strasse
        {
            get { return _strasse; }

            set
            {
                if (value == null)
                {
                    _strasse = string.Empty;
                }
                else
                {
                    if (value.Length > 36)
                    {
                        // No exception is thrown, so a 40-character street keeps its first 36
                        // characters silently.
                        _strasse = value.Substring(0, 36);
                    }
                    else
                    {
                        _strasse = value;
                    }
                }
            }
        }

        public string Postfach
        {
            get { return _postfach; }

            set
            {
                if (value == null)
                {
                    _postfach = string.Empty;
                }
                else
                {
                    // The limit is 10 characters. Unlike Postleitzahl, a longer value throws.
                    if (value.Length > 10)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_postfach", value, "Postfach value is out of range. Should have a maximum of 10 characters!");
                    }

                    _postfach = value;
                }
            }
        }

        /// <summary>
        /// Cut to 10 characters. Postfach has the same limit but throws instead.
        /// </summary>
        public string Postleitzahl
        {
            get { return _postleitzahl; }

            set
            {
                if (value == null)
                {
                    _postleitzahl = string.Empty;
                }
                else
                {
                    if (value.Length > 10)
                    {
                        // For example, a 12-character postcode keeps its first 10 characters
                        // without an error.
                        _postleitzahl = value.Substring(0, 10);
                    }
                    else
                    {
                        _postleitzahl = value;
                    }
                }
            }
        }

        /// <summary>
        /// Cut to 30 characters.
        /// </summary>
        public string Ort
        {
            get { return _ort; }

            set
            {
                if (value == null)
                {
                    _ort = string.Empty;
                }
                else
                {
                    if (value.Length > 30)
                    {
                        // For example, a 45-character city name keeps its first 30 characters.
                        _ort = value.Substring(0, 30);
                    }
                    else
                    {
                        _ort = value;
                    }
                }
            }
        }

        public string Land
        {
            get { return _land; }

            set
            {
                if (value == null)
                {
                    _land = string.Empty;
                }
                else
                {
                    // The limit is 2 characters, and a longer value throws.
                    if (value.Length > 2)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_land", value, "Land value is out of range. Should have a maximum of 2 characters!");
                    }

                    _land = value;
                }
            }
        }

        public string VersandZusatz
        {
            get { return _versandZusatz; }

            set
            {
                if (value == null)
                {
                    _versandZusatz = string.Empty;
                }
                else
                {
                    // The limit is 50 characters, and a longer value throws.
                    if (value.Length > 50)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_versandZusatz", value, "Versandzusatz value is out of range. Should have a maximum of 50 characters!");
                    }

                    _versandZusatz = value;
                }
            }
        }

        public string AdressZusatz
        {
            get { return _adressZusatz; }

            set
            {
                if (value == null)
                {
                    _adressZusatz = string.Empty;
                }
                else
                {
                    // The limit is 36 characters. Strasse has the same limit but cuts instead of
                    // throwing.
                    if (value.Length > 36)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_adressZusatz", value, "Adresszusatz value is out of range. Should have a maximum of 36 characters!");
                    }

                    _adressZusatz = value;
                }
            }
        }

        public string AbweichendeAnrede
        {
            get { return _abweichendeAnrede; }

            set
            {
                if (value == null)
                {
                    _abweichendeAnrede = string.Empty;
                }
                else
                {
                    // The limit is 30 characters, the same as Anrede.
                    if (value.Length > 30)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_abweichendeAnrede", value, "Abweichende Anrede value is out of range. Should have a maximum of 30 characters!");
                    }

                    _abweichendeAnrede = value;
                }
            }
        }

        public string AbwZustellBezeichnung1
        {
            get { return _abwZustellBezeichnung1; }

            set
            {
                if (value == null)
                {
                    _abwZustellBezeichnung1 = string.Empty;
                }
                else
                {
                    // The limit is 50 characters.
                    if (value.Length > 50)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_abwZustellBezeichnung1", value, "Abw. Zustellbezeichnung1 value is out of range. Should have a maximum of 50 characters!");
                    }

                    _abwZustellBezeichnung1 = value;
                }
            }
        }

        public string AbwZustellBezeichnung2
        {
            get { return _abwZustellBezeichnung2; }

            set
            {
                if (value == null)
                {
                    _abwZustellBezeichnung2 = string.Empty;
                }
                else
                {
                    // The limit is 36 characters, narrower than the 50 of the first line.
                    if (value.Length > 36)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_abwZustellBezeichnung2", value, "Abw. Zustellbezeichnung2 value is out of range. Should have a maximum of 36 characters!");
                    }

                    _abwZustellBezeichnung2 = value;
                }
            }
        }

        /// <summary>
        /// A single digit, 0 through 9. The default is 0.
        /// </summary>
        public int KennzKorrespondenzAdresse
        {
            get { return _kennzKorrespondenzAdresse; }

            set
            {
                // 10 is the first value rejected here.
                if (value > 9)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kennzKorrespondenzAdresse", value, "Kennz. Korrespondenzadresse value is out of range. Should have a maximum of 1 digits!");
                }

                // -1 and every other negative value fail here.
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kennzKorrespondenzAdresse", value, "Kennz. Korrespondenzadresse value is out of range. Should have a value greater or equal to 0!");
                }

                _kennzKorrespondenzAdresse = value;
            }
        }

        /// <summary>
        /// Not validated, and no order is enforced between the two dates. "Valid from" may be later
        /// than "valid until".
        /// </summary>
        public DateTime AdresseGultigVon
        {
            get { return _adresseGultigVon; }

            // Any DateTime is stored as given, including its Kind, with no check against the
            // until-date.
            set { _adresseGultigVon = value; }
        }

        public DateTime AdresseGultigBis
        {
            get { return _adresseGultigBis; }

            // Stored unchecked, like the from-date.
            set { _adresseGultigBis = value; }
        }

        public string Telefon
        {
            get { return _telefon; }

            set
            {
                if (value == null)
                {
                    _telefon = string.Empty;
                }
                else
                {
                    // 60 characters pass and 61 throw, leaving the old number.
                    if (value.Length > 60)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_telefon", value, "Telefon value is out of range. Should have a maximum of 60 characters!");
                    }

                    _telefon = value;
                }
            }
        }

        public string TelefonBemerkung
        {
            get { return _telefonBemerkung; }

            set
            {
                if (value == null)
                {
                    _telefonBemerkung = string.Empty;
                }
                else
                {
                    // Remarks allow 40 characters, fewer than the 60 of the value they describe.
                    if (value.Length > 40)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_telefonBemerkung", value, "Telefon Bemerkung value is out of range. Should have a maximum of 40 characters!");
                    }

                    _telefonBemerkung = value;
                }
            }
        }

        public string TelefonGL
        {
            get { return _telefonGL; }

            set
            {
                if (value == null)
                {
                    _telefonGL = string.Empty;
                }
                else
                {
                    // Same 60-character limit as Telefon.
                    if (value.Length > 60)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_telefonGL", value, "Telefon GL value is out of range. Should have a maximum of 60 characters!");
                    }

                    _telefonGL = value;
                }
            }
        }

        public string TelefonGLBemerkung
        {
            get { return _telefonGLBemerkung; }

            set
            {
                if (value == null)
                {
                    _telefonGLBemerkung = string.Empty;
                }
                else
                {
                    if (value.Length > 40)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_telefonGLBemerkung", value, "Telefon GL Bemerkung value is out of range. Should have a maximum of 40 characters!");
                    }

                    _telefonGLBemerkung = value;
                }
            }
        }

        public string Email
        {
            get { return _email; }

            set
            {
                if (value == null)
                {
                    _email = string.Empty;
                }
                else
                {
                    // Only the length is checked. The format of the address is not tested.
                    if (value.Length > 60)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_email", value, "E-Mail value is out of range. Should have a maximum of 60 characters!");
                    }

                    _email = value;
                }
            }
        }

        public string EmailBemerkung
        {
            get { return _emailBemerkung; }

            set
            {
                if (value == null)
                {
                    _emailBemerkung = string.Empty;
                }
                else
                {
                    if (value.Length > 40)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_emailBemerkung", value, "E-Mail Bemerkung value is out of range. Should have a maximum of 40 characters!");
                    }

                    _emailBemerkung = value;
                }
            }
        }

        public string Internet
        {
            get { return _internet; }

            set
            {
                if (value == null)
                {
                    _internet = string.Empty;
                }
                else
                {
                    // Only the length is checked.
                    if (value.Length > 60)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_internet", value, "Internet value is out of range. Should have a maximum of 60 characters!");
                    }

                    _internet = value;
                }
            }
        }

        public string InternetBemerkung
        {
            get { return _internetBemerkung; }

            set
            {
                if (value == null)
                {
                    _internetBemerkung = string.Empty;
                }
                else
                {
                    if (value.Length > 40)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_internetBemerkung", value, "Internet Bemerkung value is out of range. Should have a maximum of 40 characters!");
                    }

                    _internetBemerkung = value;
                }
            }
        }

        public string Fax
        {
            get { return _fax; }

            set
            {
                if (value == null)
                {
                    _fax = string.Empty;
                }
                else
                {
                    // Same 60-character limit as the telephone fields.
                    if (value.Length > 60)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException("_fax", value, "Fax value is out of range. Should have a maximum of 60 characters!");
                    }

                    _fax = value;
                }
            }
        }

        public string FaxBemerkung
        {
            get { return _faxBemerkung; }

            set
            {
                if (value == null)
                {
                    _faxBemerkung = string.Empty;
                }
                else
                {
                    if (value.Length > 40)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_faxBemerkung", value, "Fax Bemerkung value is out of range. Should have a maximum of 40 characters!");
                    }

                    _faxBemerkung = value;
                }
            }
        }

        public string Sonstige
        {
            get { return _sonstige; }

            set
            {
                if (value == null)
                {
                    _sonstige = string.Empty;
                }
                else
                {
                    // Same 60-character limit as the other contact values.
                    if (value.Length > 60)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_sonstige", value, "Sonstige value is out of range. Should have a maximum of 60 characters!");
                    }

                    _sonstige = value;
                }
            }
        }

        public string SonstigeBemerkung
        {
            get { return _sonstigeBemerkung; }

            set
            {
                if (value == null)
                {
                    _sonstigeBemerkung = string.Empty;
                }
                else
                {
                    if (value.Length > 40)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_sonstigeBemerkung", value, "Sonstige Bemerkung value is out of range. Should have a maximum of 40 characters!");
                    }

                    _sonstigeBemerkung = value;
                }
            }
        }

        /// <summary>
        /// The bank properties read and write the staging entry: setters fill it for AddBank to
        /// commit, and GetBank loads the next stored entry (or an empty one) into it for the
        /// getters. Length and range checks for these fields are left to BankInfo.
        /// </summary>
        public int Bankleitzahl
        {
            // Reads the staging entry. Right after AddBank this is a new BankInfo, so these
            // getters no longer show the connection that was just committed.
            get { return _bankInfo.Bankleitzahl; }

            // Writes go to whichever entry is staged: a new one after the constructor or AddBank,
            // or a stored list entry when GetBank has just loaded one.
            set { _bankInfo.Bankleitzahl = value; }
        }

        public string BankBezeichnung
        {
            get { return _bankInfo.BankBezeichnung; }

            set { _bankInfo.BankBezeichnung = value; }
        }

        public long BankKontonummer
        {
            get { return _bankInfo.BankKontonummer; }

            set { _bankInfo.BankKontonummer = value; }
        }

        public string LanderKennzeichen
        {
            get { return _bankInfo.LanderKennzeichen; }

            set { _bankInfo.LanderKennzeichen = value; }
        }

        public string Iban
        {
            get { return _bankInfo.Iban; }

            set { _bankInfo.Iban = value; }
        }

        public int IbanKorrekt
        {
            get { return _bankInfo.IbanKorrekt; }

            set { _bankInfo.IbanKorrekt = value; }
        }

        public string SwiftCode
        {
            get { return _bankInfo.SwiftCode; }

            set { _bankInfo.SwiftCode = value; }
        }

        public string AbwKontoinhaber
        {
            get { return _bankInfo.AbwKontoinhaber; }

            set { _bankInfo.AbwKontoinhaber = value; }
        }

        public int KennzHauptbankverb
        {
            get { return _bankInfo.KennzHauptbankverb; }

            set { _bankInfo.KennzHauptbankverb = value; }
        }

        public DateTime BankverbGultigVon
        {
            get { return _bankInfo.BankverbGultigVon; }

            set { _bankInfo.BankverbGultigVon = value; }
        }

        public DateTime BankverbGultigBis
        {
            get { return _bankInfo.BankverbGultigBis; }

            set { _bankInfo.BankverbGultigBis = value; }
        }

        /// <summary>
        /// 0 through 999. 1000 is the first rejected value.
        /// </summary>
        public int PartnerBank
        {
            get { return _partnerBank; }

            set
            {
                /* Make sure that PartnerBank has a valid value */
                if (value >= 1000)
                {
                    // Reached for 1000 and above, up to int.MaxValue.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_partnerBank", value, "Geschäftspartnerbank value is out of range. Should have a maximum of 3 digits!");
                }

                if (value < 0)
                {
                    // Reached for -1 and every other negative value.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_partnerBank", value, "Geschäftspartnerbank value is out of range. Should have a value greater or equal to 0!");
                }

                // Reached only for 0 to 999.
                _partnerBank = value;
            }
        }

        #endregion

        #region Verwaltungdaten

        public string Briefanrede
        {
            get { return _briefanrede; }

            set
            {
                if (value == null)
                {
                    _briefanrede = string.Empty;
                }
                else
                {
                    // 100 characters pass and 101 throw.
                    if (value.Length > 100)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_briefanrede", value, "Briefanrede value is out of range. Should have a maximum of 100 characters!");
                    }

                    _briefanrede = value;
                }
            }
        }

        public string Grussformel
        {
            get { return _grussformel; }

            set
            {
                if (value == null)
                {
                    _grussformel = string.Empty;
                }
                else
                {
                    // The limit is 50 characters.
                    if (value.Length > 50)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_grussformel", value, "Grußformel value is out of range. Should have a maximum of 50 characters!");
                    }

                    _grussformel = value;
                }
            }
        }

        public string KundenNummer
        {
            get { return _kundenNummer; }

            set
            {
                if (value == null)
                {
                    _kundenNummer = string.Empty;
                }
                else
                {
                    // The limit is 15 characters, and a longer value throws.
                    if (value.Length > 15)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_kundenNummer", value, "Kundennummer value is out of range. Should have a maximum of 15 characters!");
                    }

                    _kundenNummer = value;
                }
            }
        }

        public string SteuerNummer
        {
            get { return _steuerNummer; }

            set
            {
                if (value == null)
                {
                    _steuerNummer = string.Empty;
                }
                else
                {
                    // The limit is 20 characters, and a longer value throws.
                    if (value.Length > 20)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_steuerNummer", value, "Steuernummer value is out of range. Should have a maximum of 20 characters!");
                    }

                    _steuerNummer = value;
                }
            }
        }

        /// <summary>
        /// Only the listed codes 0, 1, 4, 5, 10 and 19 are accepted. The values in between, such as
        /// 2 or 11, throw.
        /// </summary>
        public int Sprache
        {
            get { return _sprache; }

            set
            {
                /* Make sure that Sprache has a valid value */
                if (value != 0 && value != 1 && value != 4 && value != 5 && value != 10 && value != 19)
                {
                    // Reached for any value outside the six codes, for example 3, 6 or -1.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_sprache", value, "Sprache value is out of range. Allowed values: 0/1/4/5/10/19!");
                }

                // Stored unchanged, so the getter returns the same code that was set.
                _sprache = value;
            }
        }

        public string AnsprechPartner
        {
            get { return _ansprechPartner; }

            set
            {
                if (value == null)
                {
                    _ansprechPartner = string.Empty;
                }
                else
                {
                    // Each of these three contact fields is limited to 40 characters.
                    if (value.Length > 40)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_ansprechPartner", value, "Ansprechpartner value is out of range. Should have a maximum of 40 characters!");
                    }

                    _ansprechPartner = value;
                }
            }
        }

        public string Vertreter
        {
            get { return _vertreter; }

            set
            {
                if (value == null)
                {
                    _vertreter = string.Empty;
                }
                else
                {
                    if (value.Length > 40)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_vertreter", value, "Vertreter value is out of range. Should have a maximum of 40 characters!");
                    }

                    _vertreter = value;
                }
            }
        }

        public string Sachbearbeiter
        {
            get { return _sachbearbeiter; }

            set
            {
                if (value == null)
                {
                    _sachbearbeiter = string.Empty;
                }
                else
                {
                    if (value.Length > 40)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_sachbearbeiter", value, "Sachbearbeiter value is out of range. Should have a maximum of 40 characters!");
                    }

                    _sachbearbeiter = value;
                }
            }
        }

        /// <summary>
        /// 0 or 1 only.
        /// </summary>
        public int DiverseKonto
        {
            get { return _diverseKonto; }

            set
            {
                /* Make sure that DiverseKonto has a valid value */
                if (value != 0 && value != 1)
                {
                    // 2 and -1 are rejected, along with every value other than 0 and 1.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_diverseKonto", value, "Diverse-Konto value is out of range. Allowed values: 0 (No) or 1 (Yes)!");
                }

                _diverseKonto = value;
            }
        }

        /// <summary>
        /// 0 through 3 only.
        /// </summary>
        public int Ausgabeziel
        {
            get { return _ausgabeziel; }

            set
            {
                /* Make sure that Ausgabeziel has a valid value */
                if (value != 0 && value != 1 && value != 2 && value != 3)
                {
                    // 4 and every negative value land here.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_ausgabeziel", value, "Ausgabeziel value is out of range. Allowed values: 0 (No answer), 1 (Printer), 2 (Telefax) or 3 (E-Mail)!");
                }

                _ausgabeziel = value;
            }
        }

        /// <summary>
        /// Only 0 or 2 are accepted, so the initial -1 can never be set again once the field has
        /// been assigned.
        /// </summary>
        public int WahrungsSteuerung
        {
            get { return _wahrungsSteuerung; }

            set
            {
                if (value != 0 && value != 2)
                {
                    // 1 and 3 are rejected here, and so is -1, the field's starting value.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_wahrungsSteuerung", value, "Währungssteuerung value is out of range. Allowed values: 0 (Zahlungen in Eingabewährung) or 2 (Ausgabe in EUR)!");
                }

                _wahrungsSteuerung = value;
            }
        }

        /// <summary>
        /// Accepts 0 up to just below 10000000000, and stores only the whole part. For example,
        /// 1234.56 is stored as 1234 and 0.99 as 0. The range checks run on the value before
        /// truncation.
        /// </summary>
        public double KreditLimitDebitor
        {
            get { return _kreditLimitDebitor; }

            set
            {
                // 9999999999.99 is below this bound, so it passes and is stored as 9999999999.
                if (value >= 10000000000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditLimitDebitor", value, "KreditLimit (Debitor) value is out of range. Should have a maximum of 10 digits and 2 decimals!");
                }

                // -0.01 fails here even though truncation would have turned it into 0.
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditLimitDebitor", value, "Skonto value is out of range. Should have a value greater or equal to 0!");
                }

                // Math.Truncate drops the fraction toward zero. Since negatives are rejected
                // above, this is the same as rounding down.
                _kreditLimitDebitor = Math.Truncate(value);
            }
        }

        /// <summary>
        /// 0 through 999.
        /// </summary>
        public int ZahlungsBedingung
        {
            get { return _zahlungsBedingung; }

            set
            {
                if (value >= 1000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_zahlungsBedingung", value, "Zahlungsbedingung value is out of range. Should have a maximum of 3 digits!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_zahlungsBedingung", value, "Zahlungsbedingung value is out of range. Should have a value greater or equal to 0!");
                }

                _zahlungsBedingung = value;
            }
        }

        /// <summary>
        /// 0 through 999.
        /// </summary>
        public int Falligkeit
        {
            get { return _falligkeit; }

            set
            {
                /* No more than three digits */
                if (value >= 1000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_falligkeit", value, "Fälligkeit value is out of range. Should have a maximum of 3 digits!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_falligkeit", value, "Fälligkeit value is out of range. Should have a value greater or equal to 0!");
                }

                _falligkeit = value;
            }
        }

        /// <summary>
        /// 0 up to just below 100, stored rounded to two decimals. For example, 3.456 becomes 3.46.
        /// The range checks see the unrounded value. The other percentage and rate setters below
        /// follow the same pattern.
        /// </summary>
        public double SkontoProzent
        {
            get { return _skontoProzent; }

            set
            {
                // Rounding happens after this check, so 99.999 passes and is stored as 100, while
                // 100 itself is rejected here.
                if (value >= 100)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_skontoProzent", value, "Skonto in Prozent value is out of range. Should have a maximum of 2 digits and 2 decimals!");
                }

                // NaN is neither >= 100 nor < 0, so it passes both checks and Math.Round keeps it
                // as NaN.
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_skontoProzent", value, "Skonto in Prozent value is out of range. Should have a value greater or equal to 0!");
                }

                // Math.Round without a mode argument rounds exact midpoints to the even digit.
                // Binary doubles rarely hit an exact midpoint, though, so results like 2.345
                // depend on the stored binary value.
                _skontoProzent = Math.Round(value, 2);
            }
        }

        /// <summary>
        /// Two digits, 0 through 99. KreditorenZiel3 allows three digits, up to 999. Ziel 1, 2, 4
        /// and 5 allow two.
        /// </summary>
        public int KreditorenZiel1
        {
            get { return _kreditorenZiel1; }

            set
            {
                // 100 is the first value rejected, so this target holds 0 to 99.
                if (value >= 100)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenZiel1", value, "Kreditoren-Ziel 1 value is out of range. Should have a maximum of 2 digits!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenZiel1", value, "Kreditoren-Ziel 1 value is out of range. Should have a value greater or equal to 0!");
                }

                _kreditorenZiel1 = value;
            }
        }

        public double KreditorenSkonto1
        {
            get { return _kreditorenSkonto1; }

            set
            {
                if (value >= 100)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenSkonto1", value, "Kreditoren Skonto 1 value is out of range. Should have a maximum of 2 digits and 2 decimals!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenSkonto1", value, "Kreditoren Skonto 1 value is out of range. Should have a value greater or equal to 0!");
                }

                // For example, 2.004 is stored as 2.0 and 2.006 as 2.01.
                _kreditorenSkonto1 = Math.Round(value, 2);
            }
        }

        public int KreditorenZiel2
        {
            get { return _kreditorenZiel2; }

            set
            {
                if (value >= 100)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenZiel2", value, "Kreditoren-Ziel 2 value is out of range. Should have a maximum of 2 digits!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenZiel2", value, "Kreditoren-Ziel 2 value is out of range. Should have a value greater or equal to 0!");
                }

                _kreditorenZiel2 = value;
            }
        }

        public double KreditorenSkonto2
        {
            get { return _kreditorenSkonto2; }

            set
            {
                if (value >= 100)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenSkonto2", value, "Kreditoren Skonto 2 value is out of range. Should have a maximum of 2 digits and 2 decimals!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenSkonto2", value, "Kreditoren Skonto 2 value is out of range. Should have a value greater or equal to 0!");
                }

                // Rounded to two decimals, like Skonto 1.
                _kreditorenSkonto2 = Math.Round(value, 2);
            }
        }

        /// <summary>
        /// Three digits, 0 through 999. No Skonto 3 field exists beside it.
        /// </summary>
        public int KreditorenZiel3
        {
            get { return _kreditorenZiel3; }

            set
            {
                if (value >= 1000)
                {
                    // The bound here is 1000, not 100 as for the other targets.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenZiel3", value, "Kreditoren-Ziel 3 value is out of range. Should have a maximum of 3 digits!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenZiel3", value, "Kreditoren-Ziel 3 value is out of range. Should have a value greater or equal to 0!");
                }

                _kreditorenZiel3 = value;
            }
        }

        public int KreditorenZiel4
        {
            get { return _kreditorenZiel4; }

            set
            {
                /* No more than two digits */
                if (value >= 100)
                {
                    // 100 is the first value rejected.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenZiel4", value, "Kreditoren-Ziel 4 value is out of range. Should have a maximum of 2 digits!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenZiel4", value, "Kreditoren-Ziel 4 value is out of range. Should have a value greater or equal to 0!");
                }

                _kreditorenZiel4 = value;
            }
        }

        public double KreditorenSkonto4
        {
            get { return _kreditorenSkonto4; }

            set
            {
                if (value >= 100)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenSkonto4", value, "Kreditoren Skonto 4 value is out of range. Should have a maximum of 2 digits and 2 decimals!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenSkonto4", value, "Kreditoren Skonto 4 value is out of range. Should have a value greater or equal to 0!");
                }

                // Rounded to two decimals.
                _kreditorenSkonto4 = Math.Round(value, 2);
            }
        }

        public int KreditorenZiel5
        {
            get { return _kreditorenZiel5; }

            set
            {
                if (value >= 100)
                {
                    // 100 is the first value rejected.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenZiel5", value, "Kreditoren-Ziel 5 value is out of range. Should have a maximum of 2 digits!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenZiel5", value, "Kreditoren-Ziel 5 value is out of range. Should have a value greater or equal to 0!");
                }

                _kreditorenZiel5 = value;
            }
        }

        public double KreditorenSkonto5
        {
            get { return _kreditorenSkonto5; }

            set
            {
                if (value >= 100)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenSkonto5", value, "Kreditoren Skonto 5 value is out of range. Should have a maximum of 2 digits and 2 decimals!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kreditorenSkonto5", value, "Kreditoren Skonto 5 value is out of range. Should have a value greater or equal to 0!");
                }

                // Rounded to two decimals.
                _kreditorenSkonto5 = Math.Round(value, 2);
            }
        }

        /// <summary>
        /// A single digit, 0 through 9. Mahntext1 to Mahntext3, KontoauszugsText, Lastschrift and
        /// ZahlungsTrager use the same range.
        /// </summary>
        public int Mahnung
        {
            get { return _mahnung; }

            set
            {
                /* Only one digit */
                if (value >= 10)
                {
                    // 10 is the first value rejected.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahnung", value, "Mahnung value is out of range. Should have a maximum of 1 digit!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahnung", value, "Mahnung value is out of range. Should have a value greater or equal to 0!");
                }

                // Reached only for 0 to 9.
                _mahnung = value;
            }
        }

        /// <summary>
        /// Only 0, 1, 2, 3 or 9. 4 to 8 throw.
        /// </summary>
        public int Kontoauszug
        {
            get { return _kontoauszug; }

            set
            {
                /* Make sure that Kontoauszug has a valid value */
                if (value != 0 && value != 1 && value != 2 && value != 3 && value != 9)
                {
                    // Reached for 4 to 8, for 10 and above, and for negative values.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kontoauszug", value, "Kontoauszug value is out of range. Allowed values: 0/1/2/3/9!");
                }

                _kontoauszug = value;
            }
        }

        public int Mahntext1
        {
            get { return _mahntext1; }

            set
            {
                /* Only one digit */
                if (value >= 10)
                {
                    // 10 is the first value rejected.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahntext1", value, "Mahntext1 value is out of range. Should have a maximum of 1 digit!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahntext1", value, "Mahntext1 value is out of range. Should have a value greater or equal to 0!");
                }

                _mahntext1 = value;
            }
        }

        public int Mahntext2
        {
            get { return _mahntext2; }

            set
            {
                /* Only one digit */
                if (value >= 10)
                {
                    // 10 is the first value rejected.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahntext2", value, "Mahntext2 value is out of range. Should have a maximum of 1 digit!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahntext2", value, "Mahntext2 value is out of range. Should have a value greater or equal to 0!");
                }

                _mahntext2 = value;
            }
        }

        public int Mahntext3
        {
            get { return _mahntext3; }

            set
            {
                /* Only one digit */
                if (value >= 10)
                {
                    // 10 is the first value rejected.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahntext3", value, "Mahntext3 value is out of range. Should have a maximum of 1 digit!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahntext3", value, "Mahntext3 value is out of range. Should have a value greater or equal to 0!");
                }

                _mahntext3 = value;
            }
        }

        public int KontoauszugsText
        {
            get { return _kontoauszugsText; }

            set
            {
                /* Only one digit */
                if (value >= 10)
                {
                    // 10 is the first value rejected.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kontoauszugsText", value, "Kontoauszugstext value is out of range. Should have a maximum of 1 digit!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_kontoauszugsText", value, "Kontoauszugstext value is out of range. Should have a value greater or equal to 0!");
                }

                _kontoauszugsText = value;
            }
        }

        /// <summary>
        /// 0 up to just below 100000, rounded to two decimals. For example, 99999.994 is stored as
        /// 99999.99.
        /// </summary>
        public double MahnlimitBetrag
        {
            get { return _mahnlimitBetrag; }

            set
            {
                // The check sees the unrounded value, so 99999.996 passes and is stored as 100000.
                if (value >= 100000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahnlimitBetrag", value, "Mahnlimit Betrag value is out of range. Should have a maximum of 5 digits and 2 decimals!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahnlimitBetrag", value, "Mahnlimit Betrag value is out of range. Should have a value greater or equal to 0!");
                }

                // For example, 1234.567 is stored as 1234.57.
                _mahnlimitBetrag = Math.Round(value, 2);
            }
        }

        public double MahnlimitProzent
        {
            get { return _mahnlimitProzent; }

            set
            {
                if (value >= 100)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahnlimitProzent", value, "Mahnlimit Prozent value is out of range. Should have a maximum of 2 digits and 2 decimals!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahnlimitProzent", value, "Mahnlimit Prozent value is out of range. Should have a value greater or equal to 0!");
                }

                // For example, 12.344 is stored as 12.34.
                _mahnlimitProzent = Math.Round(value, 2);
            }
        }

        /// <summary>
        /// Only 0, 1, 2 or 9.
        /// </summary>
        public int ZinsBerechnung
        {
            get { return _zinsBerechnung; }

            set
            {
                /* Make sure that ZinsBerechnung has a valid value */
                if (value != 0 && value != 1 && value != 2 && value != 9)
                {
                    // Reached for 3 to 8, for 10 and above, and for negative values.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_zinsBerechnung", value, "Zinsberechnung value is out of range. Allowed values: 0/1/2/9!");
                }

                _zinsBerechnung = value;
            }
        }

        public double MahnZinssatz1
        {
            get { return _mahnZinssatz1; }

            set
            {
                if (value >= 100)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahnZinssatz1", value, "Mahnzinssatz 1 value is out of range. Should have a maximum of 2 digits and 2 decimals!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahnZinssatz1", value, "Mahnzinssatz 1 value is out of range. Should have a value greater or equal to 0!");
                }

                // Rounded to two decimals, like the other rates.
                _mahnZinssatz1 = Math.Round(value, 2);
            }
        }

        public double MahnZinssatz2
        {
            get { return _mahnZinssatz2; }

            set
            {
                if (value >= 100)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahnZinssatz2", value, "Mahnzinssatz 2 value is out of range. Should have a maximum of 2 digits and 2 decimals!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahnZinssatz2", value, "Mahnzinssatz 2 value is out of range. Should have a value greater or equal to 0!");
                }

                _mahnZinssatz2 = Math.Round(value, 2);
            }
        }

        public double MahnZinssatz3
        {
            get { return _mahnZinssatz3; }

            set
            {
                if (value >= 100)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahnZinssatz3", value, "Mahnzinssatz 3 value is out of range. Should have a maximum of 2 digits and 2 decimals!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mahnZinssatz3", value, "Mahnzinssatz 3 value is out of range. Should have a value greater or equal to 0!");
                }

                _mahnZinssatz3 = Math.Round(value, 2);
            }
        }

        public int Lastschrift
        {
            get { return _lastschrift; }

            set
            {
                /* Only one digit */
                if (value >= 10)
                {
                    // 10 is the first value rejected.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_lastschrift", value, "Lastschrift value is out of range. Should have a maximum of 1 digit!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_lastschrift", value, "Lastschrift value is out of range. Should have a value greater or equal to 0!");
                }

                _lastschrift = value;
            }
        }

        /// <summary>
        /// 0 or 1 only.
        /// </summary>
        public int Verfahren
        {
            get { return _verfahren; }

            set
            {
                /* Make sure that Verfahren has a valid value */
                if (value != 0 && value != 1)
                {
                    // Reached for 2 and above and for negative values.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_verfahren", value, "Verfahren value is out of range. Allowed values: 0 (Einzugsermächtigung) and 1 (Abbuchungsverfahren)!");
                }

                _verfahren = value;
            }
        }

        /// <summary>
        /// Four digits, 0 through 9999.
        /// </summary>
        public int MandantenBank
        {
            get { return _mandantenBank; }

            set
            {
                /* No more than four digits */
                if (value >= 10000)
                {
                    // 10000 is the first value rejected, so four digits fit.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mandantenBank", value, "Mandantenbank value is out of range. Should have a maximum of 4 digit!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_mandantenBank", value, "Mandantenbank value is out of range. Should have a value greater or equal to 0!");
                }

                _mandantenBank = value;
            }
        }

        public int ZahlungsTrager
        {
            get { return _zahlungsTrager; }

            set
            {
                /* Only one digit */
                if (value >= 10)
                {
                    // 10 is the first value rejected.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_zahlungsTrager", value, "Zahlungsträger value is out of range. Should have a maximum of 1 digit!");
                }

                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException(
                        "_zahlungsTrager", value, "Zahlungsträger value is out of range. Should have a value greater or equal to 0!");
                }

                _zahlungsTrager = value;
            }
        }

        #endregion

        #region Rechnungsadresse

        /// <summary>
        /// The billing address fields only pass through to BillingAddress. Checks, defaults and
        /// null handling for them are whatever that class applies.
        /// </summary>
        public string AbweichendeAnredeRA
        {
            // Returns whatever BillingAddress currently holds, including any starting value it has
            // before a set.
            get { return _billingAddress.AbweichendeAnrede; }

            // The value goes to BillingAddress as given, and this line does not turn null into an
            // empty string.
            set { _billingAddress.AbweichendeAnrede = value; }
        }

        public string AbwZustellBezeichnung1RA
        {
            get { return _billingAddress.AbwZustellBezeichnung1; }

            set { _billingAddress.AbwZustellBezeichnung1 = value; }
        }

        public string AbwZustellBezeichnung2RA
        {
            get { return _billingAddress.AbwZustellBezeichnung2; }

            set { _billingAddress.AbwZustellBezeichnung2 = value; }
        }

        public string AdressArtRA
        {
            get { return _billingAddress.AdressArt; }

            // Any check on the allowed codes happens inside BillingAddress, not in this property.
            set { _billingAddress.AdressArt = value; }
        }

        public DateTime AdresseGultigBisRA
        {
            get { return _billingAddress.AdresseGultigBis; }

            // Stored by BillingAddress. This property adds no order check between the two dates.
            set { _billingAddress.AdresseGultigBis = value; }
        }

        public DateTime AdresseGultigVonRA
        {
            get { return _billingAddress.AdresseGultigVon; }

            set { _billingAddress.AdresseGultigVon = value; }
        }

        public string AdressZusatzRA
        {
            get { return _billingAddress.AdressZusatz; }

            set { _billingAddress.AdressZusatz = value; }
        }

        public string LandRA
        {
            get { return _billingAddress.Land; }

            set { _billingAddress.Land = value; }
        }

        public string OrtRA
        {
            get { return _billingAddress.Ort; }

            set { _billingAddress.Ort = value; }
        }

        public string PostfachRA
        {
            get { return _billingAddress.Postfach; }

            set { _billingAddress.Postfach = value; }
        }

        public string PostleitzahlRA
        {
            get { return _billingAddress.Postleitzahl; }

            set { _billingAddress.Postleitzahl = value; }
        }

        public string StrasseRA
        {
            get { return _billingAddress.Strasse; }

            set { _billingAddress.Strasse = value; }
        }

        public string VersandZusatzRA
        {
            get { return _billingAddress.VersandZusatz; }

            set { _billingAddress.VersandZusatz = value; }
        }

        #endregion

        #region Others

        /// <summary>
        /// Holds the value that AddIndivFeld appends next and that GetIndividualFeld loads. Null
        /// becomes an empty string, and more than 40 characters throws.
        /// </summary>
        public string IndivFeld
        {
            get { return _indivFeld; }

            set
            {
                if (value == null)
                {
                    _indivFeld = string.Empty;
                }
                else
                {
                    // 41 characters throw, errorID is set and the earlier value stays.
                    if (value.Length > 40)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException(
                            "_indivFeld", value, "Indiv. Feld value is out of range. Should have a maximum of 40 characters!");
                    }

                    // Stored here only, and it reaches the list only through AddIndivFeld.
                    _indivFeld = value;
                }
            }
        }

        /// <summary>
        /// Cut to 15 characters instead of rejected. For example, a 20-character number keeps its
        /// first 15.
        /// </summary>
        public string NummerFremdsystem
        {
            get { return _nummerFremdsystem; }

            set
            {
                if (value == null)
                {
                    _nummerFremdsystem = string.Empty;
                }
                else
                {
                    if (value.Length > 15)
                    {
                        // For example, a 20-character number keeps its first 15 characters without
                        // an error.
                        _nummerFremdsystem = value.Substring(0, 15);
                    }
                    else
                    {
                        _nummerFremdsystem = value;
                    }
                }
            }
        }

        /// <summary>
        /// Appends the current IndivFeld value. Unlike AddBank, nothing is reset afterwards, so
        /// calling it twice without setting IndivFeld in between stores the same string twice. If
        /// IndivFeld was never set, null is stored.
        /// </summary>
        public void AddIndivFeld()
        {
            // Strings cannot change once created, so setting IndivFeld later does not alter an
            // entry already stored. The list has no cap, but GetIndividualFeld only reaches
            // positions 0 to 14, so a 16th entry is never read back.
            _indivFeldList.Add(_indivFeld);
        }

        /// <summary>
        /// Works like GetBank for custom fields: each call loads the next stored entry into
        /// IndivFeld, or an empty value past the end, and after the writer's 15 columns the walk
        /// starts over at the first entry.
        /// </summary>
        public void GetIndividualFeld()
        {
            // With two stored entries, calls 1 and 2 return them, calls 3 to 15 return empty
            // strings, and call 16 returns the first entry again. A loaded entry is not rechecked,
            // so a stored null comes back as null. Calling AddIndivFeld right after this appends
            // the loaded value once more.
            _indivFeld = _indivFeldPos < _indivFeldList.Count ? _indivFeldList[_indivFeldPos] : string.Empty;
            // (14 + 1) % 15 is 0, so the cursor goes back to the first position after the
            // fifteenth call.
            _indivFeldPos = (_indivFeldPos + 1) % 15;
        }

        /// <summary>
        /// Appends the staged bank entry and starts a fresh empty one. Each connection is therefore
        /// filled through the bank setters and then committed with one AddBank call. Values set but
        /// never committed are not in the list.
        /// </summary>
        public void AddBank()
        {
            // The list stores the staged instance itself. Any values set since the last AddBank or
            // GetBank go in together as one connection.
            _bankList.Add(_bankInfo);
            // Without a new instance, the next connection's setters would overwrite the entry just
            // stored, because the list holds a reference and not a copy.
            _bankInfo = new BankInfo();
        }

        /// <summary>
        /// Steps the bank cursor one entry forward and copies that entry into the staging slot,
        /// or a fresh empty entry once the stored ones run out. The writer reads 10 bank blocks
        /// per line, so after the 10th call the walk starts over at the first entry. The staging
        /// slot is then the stored entry itself, so the bank setters edit it in place.
        /// </summary>
        public void GetBank()
        {
            // With three stored entries, calls 1 to 3 return them in order, calls 4 to 10 each
            // return a new empty BankInfo, and call 11 starts again at the first. Entries stored
            // at index 10 or later are never reached. Edits made to a fresh empty entry are lost
            // on the next call.
            _bankInfo = _bankPos < _bankList.Count ? _bankList[_bankPos] : new BankInfo();
            // (9 + 1) % 10 is 0, so the cursor goes back to the first entry after the tenth call.
            _bankPos = (_bankPos + 1) % 10;
        }

        #endregion
    }
}
