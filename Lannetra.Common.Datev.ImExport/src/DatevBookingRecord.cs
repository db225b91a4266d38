using System;
using System.Collections.Generic;
using Lannetra.Common.Datev.ImExport.Interop;
using System.Globalization;

namespace Lannetra.Common.Datev.ImExport
{
    /// <summary>
    /// Record class represeting based of the data records that are used in Datev balance accounting export files.
    /// </summary>
    public class DatevBookingRecord : IDatevBookingRecord
    {
        #region Constructors
        
        /// <summary>
        /// Builds an empty record. Each of the four lists has its own position, so the Get
        /// methods can step through stored entries without extra setup.
        /// </summary>
        public DatevBookingRecord()
        {
            // Each list is paired with one of the four Add/Get method pairs.
            this._beleginfoArtList = new List<string>();
            this._beleginfoInhaltList = new List<string>();
            this._zusatzinfoArtList = new List<string>();
            this._zusatzinfoInhaltList = new List<string>();
            // Field initializers run before this body, so _provider already exists here. A new
            // NumberFormatInfo starts with invariant settings, and only the group separator is
            // changed, to a dot.
            this._provider.NumberGroupSeparator = ".";
        }
        #endregion

        #region Private member variables

        #region Common

        private double _buchungsBetrag; //mandatory
        private int _buchungsSchlussel; // one should also be mandatory
        /// <summary>
        /// This is the same value as DateTime.MinValue, so a record whose date is never set reports
        /// 1 January of year 1.
        /// </summary>
        private DateTime _belegDatum = new DateTime(1,1,1); // only used at SKR42
        private int _kontoNummer; //mandatory
        private int _gegenkonto; //mandatory
        private string _belegfeld1;
        private string _belegfeld2;
        private string _kost1Text;
        private string _kost2Text;
        private double _kostMenge;
        private double _skonto;
        private string _buchungsText;
        private string _euLand;
        private string _ustIDNummer;
        private double _euSteuersatz;
        private string _wkzUmsatz;
        private double _basisWBetrag;
        private string _wkzBasiswahrung;
        private double _waehrungskurs;
        private double _umsatz; //mandatory
        private string _kennzeichen; //mandatory
        private double _basisUmsatz;
        
        #endregion

        #region Only SKR42
        
        private int _postenSperre;
        private string _adressNummer;
        private int _partnerBank;
        private int _sachverhalt;
        private int _zinssperre;
        private string _belegLink;
        
        #endregion

        #region Beleginfo
        
        /// <summary>
        /// This holds the entry currently being added or read. AddBeleginformationArt copies it
        /// into the list, and GetBeleginformationArt overwrites it with the next stored entry.
        /// </summary>
        private string _beleginfoArt;
        private IList<string> _beleginfoArtList;
        private int _beleginfoArtPos;
        
        private string _beleginfoInhalt;
        private IList<string> _beleginfoInhaltList;
        private int _beleginfoInhaltPos;
        #endregion

        #region Different fields
        
        private int _kost1;
        private int _kost2;
        private string _versteuerungsArt; //only used at SKR42
        private int _sachverhaltLL;
        private int _funktionsErganzungLL;
        private int _hauptFunktionsTypBU49;
        private int _funktionsErganzungBU49;
        private int _hauptFunktionsNummerBU49;
        private string _zusatzinfoArt;
        private IList<string> _zusatzinfoArtList;
        private int _zusatzinfoArtPos;
        
        /// <summary>
        /// This field starts as null. Setting ZusatzinfoInhalt turns null or empty input into an
        /// empty string, but an Add before any set stores null.
        /// </summary>
        private string _zusatzinfoInhalt;
        private IList<string> _zusatzinfoInhaltList;
        private int _zusatzinfoInhaltPos;
        private int _stuck;
        private double _gewicht;
        private int _zahlweise; // mandatory if 35|36|83|84
        private string _forderungsart; // mandatory if 35|36|83|84
        private int _veranlagungsjahr; // mandatory if 35|36|83|84
        private DateTime _zugeordneteFaelligkeit = new DateTime(1,1,1); // mandatory if 83|84
        
        #endregion

        #region Utils
        
        /// <summary>
        /// Only the group separator is customised. Decimal separator and other settings stay at
        /// their invariant defaults.
        /// </summary>
        private NumberFormatInfo _provider = new NumberFormatInfo();
        // index used in validation logic for explaining where the error occurred
        public DatevError errorID;
        
        #endregion
        #endregion
        
        #region Properties

        // can't be empty
        public double BuchungsBetrag
        {
            get { return this._buchungsBetrag; }
            set
            {
                // Accepted range is above 0 and below 10000000000. Zero and negatives throw,
                // fractions such as 0.5 pass, and the amount is stored unrounded.
                if(value >= 10000000000)
                {
                    // errorID is set just before each throw in this class. No setter clears it, so
                    // after a later valid assignment it still shows the last failure.
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_buchungsBetrag", value, "Buchungsbetrag value is out of range. Should have a maximum of 10 digits!");
                }
                if(value <= 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_buchungsBetrag", value, "Buchungsbetrag value is out of range. Should have a value greater than 0!");
                }
                this._buchungsBetrag = value;
            }
        }
        /// <summary>
        /// Gets or sets the booking key.
        /// 
        /// The permitted values are 0 to 99 bookkeeping keys according to the corresponding account use chart.
        /// </summary>
        public int BuchungsSchlussel
		{
			get { return _buchungsSchlussel; }
			set {
                // Accepted range is 0 to 99 inclusive. On a throw the previous key stays
                // unchanged.
                if(value >= 100 || value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_buchungsSchlussel", value, "BuchungsSchlussel value is out of range. Should have a maximum of 2 digits (greater or equal to 0)!");
                }
				this._buchungsSchlussel = value;
			}
		}
        public int Gegenkonto
        {
            get { return _gegenkonto; }
            set
            {
                // The upper bound is checked first, then the lower one. Accepted range is 1 to
                // 999999999, so 0 is treated as no account and rejected.
                if (value >= 1000000000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_gegenkonto", value, "Gegenkonto value is out of range. Should have a maximum of 9 digits!");
                }
                if (value < 1)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_gegenkonto", value, "Gegenkonto value is out of range. Should have a value greater than 0!");
                }
                this._gegenkonto = value;
            }
        }

        /// <summary>
        /// Gets or sets the beleg field 1.
        /// 
        /// It is a general purpose field for receipt and invoice numbers that cannot be processed automatically.
        /// 
        /// Maximum length is 12 characters.
        /// </summary>
        public string Belegfeld1
        {
            get { return _belegfeld1; }
            set
            {
                // Null is stored as an empty string, so after any assignment the getter never
                // returns null. Before any assignment it returns null.
                if (value == null)
                {
                    this._belegfeld1 = string.Empty;
                    return;
                }
                // Over-long input is silently dropped to an empty string, not cut or rejected. For
                // example, a 13-character receipt number leaves this field empty and sets no
                // errorID.
                if (value.Length > 12)
                {
                    this._belegfeld1 = string.Empty;
                    return;
                }
                this._belegfeld1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the beleg feld2.
        /// Second general purpose field for receipt and invoice numbers that cannot be processed automatically.
        /// 
        /// Maximum length is 12 characters.
        /// </summary>
        public string Belegfeld2
        {
            get { return _belegfeld2; }
            set
            {
                // Same null rule as Belegfeld1.
                if(value == null)
                {
                    this._belegfeld2 = string.Empty;
                    return;
                }
                // Same rule as Belegfeld1: more than 12 characters clears the field instead of
                // truncating.
                if(value.Length > 12)
                {
                    this._belegfeld2 = string.Empty;
                    return;
                }
                this._belegfeld2 = value;
            }
        }

        /// <summary>
        /// Gets or sets the beleg datum.
        /// 
        /// The day of the document start the period 1.12.1998, document dates from the past wills be stored automatically were in the correct period, when the period exceeded is the current document date is used.
        /// 
        /// Only used at SKR42!
        /// </summary>
        public DateTime BelegDatum
        {
            get { return _belegDatum; }
            set
            {
                this._belegDatum = value;
            }
        }

        /// <summary>
        /// Gets or sets the konto nummer.
        /// The account number should not exceed 9 characters.
        /// 
        /// Mandatory!
        /// </summary>
        public int KontoNummer
        {
            get { return _kontoNummer; }
            set
            {
                // Same range as Gegenkonto: 1 to 999999999. A failing value leaves the old account
                // number in place.
                if (value >= 1000000000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_kontoNummer", value, "KontoNummer value is out of range. Should have a maximum of 9 digits!");
                }
                if (value < 1)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_kontoNummer", value, "KontoNummer value is out of range. Should have a value greater than 0!");
                }
                this._kontoNummer = value;
            }
        }

        /// <summary>
        /// Gets or sets the kost1 text.
        /// Corresponds to the first 8 digits of the cost center- and redeployment just cost (description) in GOÃ¤S256 or its substitutes. With the aid this description field is was with customer 8-bit-sign length of the cost center and/or redeployment just cost uniquely defined.
        /// 
        /// Mandatory if there are more than 8 decimals defined in Datev!
        /// </summary>
        public string Kost1Text
        {
            get { return _kost1Text; }
            set
            {
                // Null becomes an empty string, so the getter returns no null after any
                // assignment.
                if (value == null)
                {
                    this._kost1Text = string.Empty;
                    return;
                }
                // Longer text is cut, not rejected. For example, "ABCDEFGHIJ" is stored as
                // "ABCDEFGH".
                if (value.Length > 8)
                {
                    this._kost1Text = value.Substring(0, 8);
                    return;
                }
                this._kost1Text = value;
            }
        }
        /// <summary>
        /// Gets or sets the kost2 text.
        /// Corresponds to the first 8 digits of the cost center- and redeployment just cost (description) in GOÃ¤S256 or its substitutes. With the aid this description field is was with customer 8-bit-sign length of the cost center and/or redeployment just cost uniquely defined.
        /// 
        /// Mandatory if there are more than 8 decimals defined in Datev!
        /// </summary>
        public string Kost2Text
        {
            get { return _kost2Text; }
            set
            {
                if (value == null)
                {
                    this._kost2Text = string.Empty;
                    return;
                }
                // Same truncation as Kost1Text. Only the first 8 characters are kept.
                if (value.Length > 8)
                {
                    this._kost2Text = value.Substring(0, 8);
                    return;
                }
                this._kost2Text = value;
            }
        }
        /// <summary>
        /// Gets or sets the kost menge.
        /// Indicates the number of units/quantity of the cost unit with appropriate rating ([acc. to § 11 4 K (ገstEG] 
        /// 
        /// Maximum length is 12 characters with a precision with 2 decimal.
        /// </summary>
        public double KostMenge
        {
            get { return _kostMenge; }
            set
            {
                // Accepted range is 0 up to but excluding 1000000000. NaN compares false against
                // both bounds, so it passes both checks and is stored as NaN.
                if (value >= 1000000000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_kostMenge", value, "Kost Menge value is out of range. Should have a maximum of 9 digits and 2 decimals!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_kostMenge", value, "Kost Menge value is out of range. Should have a value greater or equal to 0!");
                }
                // The range is checked before rounding. So 999999999.999 passes and is stored as
                // 1000000000.00. Math.Round rounds a true midpoint to even, and a double that
                // prints as a midpoint may sit slightly off it.
                this._kostMenge = Math.Round(value, 2);
            }
        }

        /// <summary>
        /// Gets or sets the skonto.
        /// 
        /// Maximum length is 8 characters with a precision with 2 decimal.
        /// </summary>
        public double Skonto
        {
            get { return _skonto; }
            set
            {
                // Accepted range is 0 up to but excluding 100000000.
                if (value >= 100000000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_skonto", value, "Skonto value is out of range. Should have a maximum of 8 digits and 2 decimals!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_skonto", value, "Skonto value is out of range. Should have a value greater or equal to 0!");
                }
                // Rounded after the check, so 99999999.996 is stored as 100000000.00. 12.3456
                // becomes 12.35.
                this._skonto = Math.Round(value, 2);
            }
        }

        /// <summary>
        /// Gets or sets the booking text.
        /// 
        /// Maximum length is 60 characters.
        /// </summary>
        public string BuchungsText
        {
            get { return this._buchungsText; }
            set
            {
                if (value == null)
                {
                    this._buchungsText = string.Empty;
                    return;
                }
                // Text over 60 characters is cut to the first 60, with no error.
                if (value.Length > 60)
                {
                    this._buchungsText = value.Substring(0, 60);
                    return;
                }
                this._buchungsText = value;
            }
        }

        /// <summary>
        /// Gets or sets the EU/land.
        /// 
        /// Maximum length is 15
        /// </summary>
        public string EULand
        {
            get { return this._euLand; }
            set
            {
                if (value == null)
                {
                    this._euLand = string.Empty;
                    return;
                }
                // Unlike Belegfeld1, over-long input throws here and the previous value is kept.
                // An empty string is stored as given.
                if (value.Length > 15)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_euLand", value, "EU-Land and UStID value is out of range. Should have a maximum of 15 characters!");
                }
                this._euLand = value;
            }
        }

        /// <summary>
        /// Gets or sets the UST ID nummer.
        /// 
        /// Maximum length is 15
        /// </summary>
        public string UStIDNummer
        {
            get { return _ustIDNummer; }
            set
            {
                // Stored exactly as given, with no length check. Null stays null instead of
                // becoming an empty string.
                this._ustIDNummer = value;
            }
        }

        /// <summary>
        /// Gets or sets the EU steuersatz.
        /// 
        /// Maximum length is 4 with a maximum of 2 digits and 2 decimals.
        /// </summary>
        public double EUSteuersatz
        {
            get { return _euSteuersatz; }
            set
            {
                // Accepted range is 0 up to but excluding 100. Rounding comes after the check, so
                // 99.996 is stored as 100.00.
                if (value >= 100)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_euSteuersatz", value, "EU-Steuersatz value is out of range. Should have a maximum of 2 digits and 2 decimals!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_euSteuersatz", value, "EU-Steuersatz value is out of range. Should have a value greater or equal to 0!");
                }
                this._euSteuersatz = Math.Round(value, 2);
            }
        }

        /// <summary>
        /// Gets or sets the WKZ umsatz.
        /// 
        /// Maximum length is 3!
        /// </summary>
        public string WKZUmsatz
        {
            get { return this._wkzUmsatz; }
            set
            {
                if (value == null)
                {
                    this._wkzUmsatz = string.Empty;
                    return;
                }
                // Up to 3 characters are accepted, including the empty string. The characters
                // themselves are not checked.
                if (value.Length > 3)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_wkzUmsatz", value, "WKZ Umsatz value is out of range. Should have a maximum of 3 characters!");
                }
                this._wkzUmsatz = value;
            }
        }

        /// <summary>
        /// Gets or sets the basis w betrag.
        /// Amount in which the account set currency.
        /// This field should remain unused if the account currency is s identical with the client currency.
        /// </summary>
        public double BasisWBetrag
        {
            get { return this._basisWBetrag; }
            set
            {
                // Stored exactly as given, including negatives, with no rounding.
                this._basisWBetrag = value;
            }
        }

        /// <summary>
        /// Gets or sets the WKZ basiswahrung.
        /// Indicates the currency in which the account is set up.
        /// 
        /// Maximum length is 3!
        /// </summary>
        public string WKZBasiswahrung
        {
            get { return this._wkzBasiswahrung; }
            set
            {
                if (value == null)
                {
                    this._wkzBasiswahrung = string.Empty;
                    return;
                }
                // Same rule as WKZUmsatz: more than 3 characters throws, and null becomes empty.
                if (value.Length > 3)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_wkzBasiswahrung", value, "WKZ Basiswährung value is out of range. Should have a maximum of 3 characters!");
                }
                this._wkzBasiswahrung = value;
            }
        }

        /// <summary>
        /// Gets or sets the Währungskurs.
        /// The currency rate describes the ratio of the ISO currency code set and the ISO currency code account in Euro to one unit.
        /// 
        /// Maximum length is 11.
        /// Maximum number of digits is 4 and 6 for the decimals.
        /// </summary>
        public double Waehrungskurs
        {
            get { return _waehrungskurs; }
            set
            {
                // Accepted range is 0 up to but excluding 10000.
                if (value >= 10000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_waehrungskurs", value, "Währungskurs value is out of range. Should have a maximum of 4 digits and 6 decimals!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_waehrungskurs", value, "Währungskurs value is out of range. Should have a value greater or equal to 0!");
                }
                // Six decimal places are kept. For example, 1.23456789 is stored as 1.234568.
                this._waehrungskurs = Math.Round(value, 6);
            }
        }

        /// <summary>
        /// Gets or sets the umsatz.
        /// 
        /// A transaction may not be zero in the export file. 
        /// 
        /// Maximum length is 13 characters with a precision of 2 for the decimal
        /// </summary>
        public double Umsatz
        {
            get { return _umsatz; }
            set
            {
                // Upper bound is exclusive: 9999999999.99 is the largest accepted two-decimal
                // value.
                if (value >= 10000000000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_umsatz", value, "Umsatz value is out of range. Should have a maximum of 10 digits!");
                }
                // Zero and negatives are rejected before rounding.
                if (value <= 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_umsatz", value, "Umsatz value is out of range. Should have a value greater than 0!");
                }
                // The check runs on the unrounded value, so 0.004 passes the check above and is
                // stored as 0.
                this._umsatz = Math.Round(value, 2);
            }
        }
        /// <summary>
        /// Gets or sets the kennzeichen.
        /// 
        /// Maximum length is 1 and possible values are Soll (Debit) = S and Haben (Credit) = H
        /// </summary>
        public string Kennzeichen
        {
            get { return _kennzeichen; }
            set
            {
                // Null or empty input defaults to "S", so the getter returns "S" after such an
                // assignment.
                if(string.IsNullOrEmpty(value))
                {
                    this._kennzeichen = "S";
                    return;
                }
                if(value.Length > 1)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_kennzeichen", value, "Kennzeichen value is out of range. Should have a maximum of 1 character: S (Soll - default) or H (Haben)!");
                }
                // The comparison is case-sensitive, so "s" and "h" are rejected.
                if(value != "S" && value != "H")
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_kennzeichen", value, "Kennzeichen value can be S (Soll - default) or H (Haben)!");
                }
                this._kennzeichen = value;
            }
        }

        /// <summary>
        /// Gets or sets the basis umsatz.
        /// 
        /// Base value as a decimal number under consideration of the tax applicable to EU countries, export activities and the implementation of within the EU, SKR42 the 60% standard for gross parts use the allowance for exchange rates!
        /// </summary>
        public double BasisUmsatz
        {
            get { return this._basisUmsatz; }
            set
            {
                // Accepted range is 0 up to but excluding 10000000000. Zero is allowed here,
                // unlike Umsatz.
                if (value >= 10000000000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_basisUmsatz", value, "Basis-Umsatz value is out of range. Should have a maximum of 10 digits and 2 decimals!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_basisUmsatz", value, "Basis-Umsatz value is out of range. Should have a value greater or equal to 0!");
                }
                this._basisUmsatz = Math.Round(value, 2);
            }
        }

        /// <summary>
        /// Gets or sets the posten sperre.
        /// Only SKR42!
        /// </summary>
        public int PostenSperre
        {
            get { return this._postenSperre; }
            set
            {
                // Only 0 and 1 are accepted.
                if(value != 0 && value != 1)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_postenSperre", value, "Postensperre value is out of range. Accepted values: 0/empty (no lock) and 1 (lock)!");
                }
                this._postenSperre = value;
            }
        }

        /// <summary>
        /// Gets or sets the adress nummer.
        /// Only SKR42! 
        /// Other option for legacy exports would be to use Belegfeld 2 (field 114)!
        /// </summary>
        public string AdressNummer
        {
            get { return this._adressNummer; }
            set
            {
                if (value == null)
                {
                    this._adressNummer = string.Empty;
                    return;
                }
                // More than 9 characters throws. Null becomes an empty string.
                if (value.Length > 9)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_adressNummer", value, "Diverse Adressnummer value is out of range. Should have a maximum of 9 characters!");
                }
                this._adressNummer = value;
            }
        }

        /// <summary>
        /// Gets or sets the partner bank.
        /// Only SKR42! 
        /// 
        /// Maximum length is 3!
        /// </summary>
        public int PartnerBank
        {
            get { return this._partnerBank; }
            set
            {
                // Accepted range is 0 to 999.
                if (value >= 1000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_partnerBank", value, "Geschäftspartnerbank value is out of range. Should have a maximum of 3 digits!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_partnerBank", value, "Geschäftspartnerbank value is out of range. Should have a value greater or equal to 0!");
                }
                this._partnerBank = value;
            }
        }

        /// <summary>
        /// Gets or sets the sachverhalt.
        /// Only SKR42! 
        /// 
        /// Mahnzins 31 or Mahngebühr 40
        /// </summary>
        public int Sachverhalt
        {
            get { return _sachverhalt; }
            set
            {
                // Besides 31 and 40, the value 0 also passes.
                if (value != 31 && value != 40 && value != 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_sachverhalt", value, "Sachverhalt value is out of range. Accepted values: 31 (Mahnzins) and 40 (Mahngebühr)!");
                }
                this._sachverhalt = value;
            }
        }

        /// <summary>
        /// Gets or sets the zinssperre.
        /// Only SKR42! 
        /// 
        /// 0 for none or 1 for Zinssperre
        /// </summary>
        public int Zinssperre
        {
            get { return this._zinssperre; }
            set
            {
                // Only 0 and 1 are accepted.
                if (value != 0 && value != 1)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_zinssperre", value, "Zinssperre value is out of range. Accepted values: 0 (keine Sperre) and 1 (Zinssperre)!");
                }
                this._zinssperre = value;
            }
        }

        /// <summary>
        /// Gets or sets the beleg link.
        /// 
        /// Only SKR42! 
        /// 
        /// File path in max. 210 characters.
        /// </summary>
        public string BelegLink
        {
            get { return this._belegLink; }
            set
            {
                if (value == null)
                {
                    this._belegLink = string.Empty;
                    return;
                }
                // More than 210 characters throws, and the previous link is kept.
                if (value.Length > 210)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_belegLink", value, "Diverse Beleglink value is out of range. Should have a maximum of 210 characters!");
                }
                this._belegLink = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the beleginfo art.
        /// Substitutable account attachment types that cannot be processed automatically.Upon specification of a content in the column Beleginhalt_n also an account type must be specified. It allows the outward attachment of the same account type several times with different contents.
        /// 
        /// There is no predefined structure of the account type.
        /// 
        /// Only SKR42! 
        /// 
        /// Maximum length is 20!
        /// </summary>
        public string BeleginfoArt
        {
            get { return this._beleginfoArt; }
            set
            {
                if (value == null)
                {
                    this._beleginfoArt = string.Empty;
                    return;
                }
                // More than 20 characters throws. An empty string is accepted.
                if (value.Length > 20)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_beleginfoArt", value, "Diverse Beleginfo Art value is out of range. Should have a maximum of 20 characters!");
                }
                this._beleginfoArt = value;
            }
        }
        /// <summary>
        /// Gets or sets the beleginfo inhalt.
        /// Substitutable document attachment content that cannot be processed automatically. Upon specification of a content in the column Beleginhalt_n also an account type must be specified.
        /// It allows the outward attachment of the same account type several times with different contents.
        /// 
        /// Only SKR42! 
        /// 
        /// Maximum length is 210!
        /// </summary>
        public string BeleginfoInhalt
        {
            get { return this._beleginfoInhalt; }
            set
            {
                if (value == null)
                {
                    this._beleginfoInhalt = string.Empty;
                    return;
                }
                // This throws on more than 210 characters, while ZusatzinfoInhalt silently cuts at
                // 210.
                if (value.Length > 210)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_beleginfoInhalt", value, "Diverse Beleginfo Inhalt value is out of range. Should have a maximum of 210 characters!");
                }
                this._beleginfoInhalt = value;
            }
        }

        /// <summary>
        /// Gets or sets the kost1.
        /// 
        /// Maximum length is set to 8 characters!
        /// You can use Datev-Kostenstellen- and Kostenartenrahmenplan (cost center and cost of goods set frame plan).
        /// </summary>
        public int Kost1
        {
            get { return _kost1; }
            set
            {
                // Accepted range is 0 to 99999999.
                if (value >= 100000000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_kost1", value, "Kostenstelle 1 value is out of range. Should have a maximum of 8 digits!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_kost1", value, "Kostenstelle 1 value is out of range. Should have a value greater or equal to 0!");
                }
                this._kost1 = value;
            }
        }
        /// <summary>
        /// Gets or sets the kost2.
        /// 
        /// Maximum length is set to 8 characters!
        /// You can use Datev-Kostenstellen- and Kostenartenrahmenplan (cost center and cost of goods set frame plan).
        /// </summary>
        public int Kost2
        {
            get { return _kost2; }
            set
            {
                // Same range as Kost1.
                if (value >= 100000000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_kost2", value, "Kostenstelle 2 value is out of range. Should have a maximum of 8 digits!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_kost2", value, "Kostenstelle 2 value is out of range. Should have a value greater or equal to 0!");
                }
                this._kost2 = value;
            }
        }

        /// <summary>
        /// Gets or sets the abw versteuerungs art.
        /// 
        /// 
        /// Only SKR42! 
        /// </summary>
        public string VersteuerungsArt
        {
            get { return this._versteuerungsArt; }
            set
            {
                if (value == null)
                {
                    this._versteuerungsArt = string.Empty;
                    return;
                }
                // The length check comes first, so "II" fails here before the letter test.
                if (value.Length > 1)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_versteuerungsArt", value, "Abw. Versteuerungsart value is out of range. Should have a maximum of 1 character: I/K/P/S/(empty)!");
                }
                // Only the uppercase letters I, K, P, S or an empty string are accepted. The
                // comparison is case-sensitive.
                if (value != "I" && value != "K" && value != "P" && value != "S" && value != string.Empty)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_versteuerungsArt", value, "Abw. Versteuerungsart value can be I/K/P/S/(empty)!");
                }
                this._versteuerungsArt = value;
            }
        }

        /// <summary>
        /// Gets or sets the sachverhalt L+L.
        /// 
        /// Only SKR42! 
        /// </summary>
        public int SachverhaltLL
        {
            get { return this._sachverhaltLL; }
            set
            {
                // Accepted range is 0 to 999.
                if (value >= 1000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_sachverhaltLL", value, "Sachverhalt L+L value is out of range. Should have a maximum of 3 digits!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_sachverhaltLL", value, "Sachverhalt L+L value is out of range. Should have a value greater or equal to 0!");
                }
                this._sachverhaltLL = value;
            }
        }

        /// <summary>
        /// Gets or sets the funktions ergänzung L+L.
        /// 
        /// Only SKR42! 
        /// </summary>
        public int FunktionsErganzungLL
        {
            get { return this._funktionsErganzungLL; }
            set
            {
                // Accepted range is 0 to 999.
                if (value >= 1000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_funktionsErganzungLL", value, "Funktionsergänzung L+L value is out of range. Should have a maximum of 3 digits!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_funktionsErganzungLL", value, "Funktionsergänzung L+L value is out of range. Should have a value greater or equal to 0!");
                }
                this._funktionsErganzungLL = value;
            }
        }
        /// <summary>
        /// Gets or sets the hauptfunktionstyp bu49.
        /// 
        /// Only SKR42! 
        /// </summary>
        public int HauptFunktionsTypBU49
        {
            get { return this._hauptFunktionsTypBU49; }
            set
            {
                // Accepted range is 0 to 9.
                if (value >= 10)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_hauptFunktionsTypBU49", value, "BU 49 Hauptfunktionstyp value is out of range. Should have a maximum of 1 digit!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_hauptFunktionsTypBU49", value, "BU 49 Hauptfunktionstyp value is out of range. Should have a value greater or equal to 0!");
                }
                this._hauptFunktionsTypBU49 = value;
            }
        }

        /// <summary>
        /// Gets or sets the funktionsergänzung bu49.
        /// 
        /// Only SKR42! 
        /// </summary>
        public int FunktionsErganzungBU49
        {
            get { return this._funktionsErganzungBU49; }
            set
            {
                // Accepted range is 0 to 999.
                if (value >= 1000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_funktionsErganzungBU49", value, "BU 49 Funktionsergänzung value is out of range. Should have a maximum of 3 digits!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_funktionsErganzungBU49", value, "BU 49 Funktionsergänzung value is out of range. Should have a value greater or equal to 0!");
                }
                this._funktionsErganzungBU49 = value;
            }
        }

        /// <summary>
        /// Gets or sets the hauptfunktionsnummer bu49.
        /// 
        /// Only SKR42! 
        /// </summary>
        public int HauptFunktionsNummerBU49
        {
            get { return this._hauptFunktionsNummerBU49; }
            set
            {
                // Accepted range is 0 to 99.
                if (value >= 100)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_hauptFunktionsNummerBU49", value, "BU 49 Hauptfunktionsnummer value is out of range. Should have a maximum of 2 digits!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_hauptFunktionsNummerBU49", value, "BU 49 Hauptfunktionsnummer value is out of range. Should have a value greater or equal to 0!");
                }
                this._hauptFunktionsNummerBU49 = value;
            }
        }

        /// <summary>
        /// Gets or sets the zusatzinformation art.
        /// 
        /// Only SKR42!
        /// 
        /// Maximum length is 20.
        /// </summary>
        public string ZusatzinfoArt
        {
            get { return this._zusatzinfoArt; }
            set
            {
                if (value == null)
                {
                    this._zusatzinfoArt = string.Empty;
                    return;
                }
                // More than 20 characters throws. Null becomes an empty string.
                if (value.Length > 20)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_zusatzInfoArt", value, "Zusatzinformation Art value is out of range. Should have a maximum of 20 characters!");
                }
                this._zusatzinfoArt = value;
            }
        }

        /// <summary>
        /// Gets or sets the zusatz informations inhalt.
        /// 
        /// Only SKR42!
        /// Beside Kontonummer - mandatory!
        /// 
        /// Maximum length is 210.
        /// </summary>
        public string ZusatzinfoInhalt
        {
            get { return this._zusatzinfoInhalt; }
            set
            {
                // Both null and empty input store an empty string.
                if(string.IsNullOrEmpty(value))
                {
                    this._zusatzinfoInhalt = string.Empty;
                    return;
                }
                // Over-long text is cut to the first 210 characters, with no errorID set.
                if (value.Length > 210)
                {
                    this._zusatzinfoInhalt = value.Substring(0, 210);
                    return;
                }
                this._zusatzinfoInhalt = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the stuck.
        /// 
        /// Only SKR42!
        /// 
        /// Maximum length is 8!
        /// </summary>
        public int Stuck
        {
            get { return this._stuck; }
            set
            {
                // Accepted range is 0 to 99999999.
                if (value >= 100000000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_stuck", value, "Stück value is out of range. Should have a maximum of 8 digits!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_stuck", value, "Stück value is out of range. Should have a value greater or equal to 0!");
                }
                this._stuck = value;
            }
        }
        /// <summary>
        /// Gets or sets the gewicht.
        /// 
        /// Only SKR42!
        /// 
        /// Maximum length is 11 characters including 2 decimals!
        /// Maximum number of digits before the decimal is 8!
        /// </summary>
        public double Gewicht
        {
            get { return _gewicht; }
            set
            {
                // Accepted range is 0 up to but excluding 100000000. Rounding after the check lets
                // 99999999.996 become 100000000.00.
                if (value >= 100000000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_gewicht", value, "Gewicht value is out of range. Should have a maximum of 8 digits and 2 decimals!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_gewicht", value, "Gewicht value is out of range. Should have a value greater or equal to 0!");
                }
                this._gewicht = Math.Round(value, 2);
            }
        }

        /// <summary>
        /// Gets or sets the zahlweise.
        /// 
        /// Only SKR42!
        /// 
        /// Field is mandatory if Buchungsschlüssel is set to (35|36|83|84)
        /// </summary>
        public int Zahlweise
        {
            get { return this._zahlweise; }
            set
            {
                // Accepted range is 0 to 99. Nothing here checks the booking key, so 0 is accepted
                // whatever BuchungsSchlussel holds.
                if (value >= 100)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_zahlweise", value, "Zahlweise value is out of range. Should have a maximum of 2 digits!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_zahlweise", value, "Zahlweise value is out of range. Should have a value greater or equal to 0!");
                }
                this._zahlweise = value;
            }
        }
        /// <summary>
        /// Gets or sets the forderungsart.
        /// 
        /// Only SKR42!
        /// 
        /// Field is mandatory if Buchungsschlüssel is set to (35|36|83|84)
        /// </summary>
        public string Forderungsart
        {
            get { return this._forderungsart; }
            set
            {
                if (value == null)
                {
                    this._forderungsart = string.Empty;
                    return;
                }
                // More than 10 characters throws. Null becomes an empty string.
                if (value.Length > 10)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_forderungsart", value, "Forderungsart value is out of range. Should have a maximum of 10 characters!");
                }
                this._forderungsart = value;
            }
        }
        /// <summary>
        /// Gets or sets the veranlagungsjahr.
        /// 
        /// Only SKR42!
        /// 
        /// Maximum length is 4!
        /// 
        /// Field is mandatory if Buchungsschlüssel is set to (35|36|83|84)
        /// </summary>
        public int Veranlagungsjahr
        {
            get { return this._veranlagungsjahr; }
            set
            {
                // Accepted range is 0 to 9999. Zero and years such as 12 pass, because only the
                // digit count is checked.
                if (value >= 10000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_veranlagungsjahr", value, "Veranlagungsjahr value is out of range. Should have a maximum of 4 digits!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_veranlagungsjahr", value, "Veranlagungsjahr value is out of range. Should have a value greater or equal to 0!");
                }
                this._veranlagungsjahr = value;
            }
        }
        /// <summary>
        /// Gets or sets the zugeordnete faelligkeit.
        /// 
        /// Only SKR42!
        /// 
        /// Field is mandatory if Buchungsschlüssel is set to (83|84)
        /// </summary>
        public DateTime ZugeordneteFaelligkeit
        {
            get { return this._zugeordneteFaelligkeit; }
            set
            {
                // Stored without any check. An unset value stays 1 January of year 1.
                this._zugeordneteFaelligkeit = value;
            }
        }
        #endregion

        #region Additional

        /// <summary>
        /// Adds the beleginformation art.
        /// </summary>
        public void AddBeleginformationArt()
        {
            // Appends the current BeleginfoArt value, duplicates included. If the property was
            // never set, null is appended. This list and the Inhalt list are filled separately, so
            // entries only line up if both Add methods are called in the same order.
            this._beleginfoArtList.Add(this._beleginfoArt);
        }

        /// <summary>
        /// Gets the beleginformation art.
        /// </summary>
        public void GetBeleginformationArt()
        {
            // Steps one entry forward per call, over the 8 columns the writer reads. Past the stored
            // entries the field is empty, and after the 8th call the walk starts over at the first
            // entry. With entries A and B, the calls give A, B, "", "", "", "", "", "", then A again.
            this._beleginfoArt = this._beleginfoArtPos < this._beleginfoArtList.Count ? this._beleginfoArtList[this._beleginfoArtPos] : string.Empty;
            this._beleginfoArtPos = (this._beleginfoArtPos + 1) % 8;
        }

        /// <summary>
        /// Adds the beleginformation inhalt.
        /// </summary>
        public void AddBeleginformationInhalt()
        {
            // Appends the current BeleginfoInhalt value, null included if it was never set.
            this._beleginfoInhaltList.Add(this._beleginfoInhalt);
        }

        /// <summary>
        /// Gets the beleginformation inhalt.
        /// </summary>
        public void GetBeleginformationInhalt()
        {
            // Same walk as GetBeleginformationArt, but over the Inhalt list with its own position.
            this._beleginfoInhalt = this._beleginfoInhaltPos < this._beleginfoInhaltList.Count ? this._beleginfoInhaltList[this._beleginfoInhaltPos] : string.Empty;
            this._beleginfoInhaltPos = (this._beleginfoInhaltPos + 1) % 8;
        }

        /// <summary>
        /// Adds the zusatzinformation art.
        /// </summary>
        public void AddZusatzinformationArt()
        {
            // Appends the current ZusatzinfoArt value, null included if it was never set.
            this._zusatzinfoArtList.Add(this._zusatzinfoArt);
        }

        /// <summary>
        /// Gets the zusatzinformation art.
        /// </summary>
        public void GetZusatzinformationArt()
        {
            // Same walk as GetBeleginformationArt, over the 20 Zusatzinfo Art columns.
            this._zusatzinfoArt = this._zusatzinfoArtPos < this._zusatzinfoArtList.Count ? this._zusatzinfoArtList[this._zusatzinfoArtPos] : string.Empty;
            this._zusatzinfoArtPos = (this._zusatzinfoArtPos + 1) % 20;
        }

        /// <summary>
        /// Adds the zusatzinformation inhalt.
        /// </summary>
        public void AddZusatzinformationInhalt()
        {
            // Appends the current ZusatzinfoInhalt value. This is null before any assignment,
            // because the setter only runs when assigned.
            this._zusatzinfoInhaltList.Add(this._zusatzinfoInhalt);
        }

        /// <summary>
        /// Gets the zusatzinformation inhalt.
        /// </summary>
        public void GetZusatzinformationInhalt()
        {
            // Same walk as GetBeleginformationArt, over the 20 Zusatzinfo Inhalt columns.
            this._zusatzinfoInhalt = this._zusatzinfoInhaltPos < this._zusatzinfoInhaltList.Count ? this._zusatzinfoInhaltList[this._zusatzinfoInhaltPos] : string.Empty;
            this._zusatzinfoInhaltPos = (this._zusatzinfoInhaltPos + 1) % 20;
        }
        #endregion

    }
}
