/*
 * Holds a billing address as separate fields, each checked in its own setter. Every string setter
 * stores null as an empty string. Each string setter except the address type cuts text longer than
 * the documented limit down to that limit, and records no error when it does. The address type
 * setter instead rejects bad input: it records DatevError.Error_1 in errorID before throwing, so a
 * caller that catches the exception can still read the code. The two validity dates have no checks
 * and start at 1 January of year 1.
 */
using System;

namespace Lannetra.Common.Datev.ImExport
{
    /// <summary>
    /// No access modifier is given, so the class is internal to its assembly.
    /// </summary>
    class BillingAddress
    {
        /// <summary>
        /// DateTime(1, 1, 1) is the same instant as DateTime.MinValue, and it stays there until
        /// AdresseGultigVon is assigned.
        /// </summary>
        private DateTime _adresseGultigVon = new DateTime(1, 1, 1);
        /// <summary>
        /// Starts at the same year-1 value as the start date and is never adjusted against it.
        /// </summary>
        private DateTime _adresseGultigBis = new DateTime(1, 1, 1);
        
        /// <summary>
        /// max. 30 characters
        /// </summary>
        private String _abweichendeAnrede;

        /// <summary>
        ///  max. 3 characters: none (keine Adressart), STR (Straße), PF (Postfach) or GK (Großkunde).
        /// </summary>
        private String _adressArt;

        /// <summary>
        /// max. 36 characters
        /// </summary>
        private String _strasse;

        /// <summary>
        /// max. 10 characters
        /// </summary>
        private String _postfach;
        
        /// <summary>
        /// max. 10 characters
        /// </summary>
        private String _postleitzahl;
        
        /// <summary>
        /// max. 30 characters
        /// </summary>
        private String _ort;
        
        /// <summary>
        /// max. 2 characters
        /// </summary>
        private String _land;

        /// <summary>
        /// max. 50 characters
        /// </summary>
        private String _versandZusatz;

        /// <summary>
        /// max. 36 characters
        /// </summary>
        private String _adressZusatz;
        
        /// <summary>
        /// max. 50 characters
        /// </summary>
        private String _abwZustellBezeichnung1;
        
        /// <summary>
        /// max. 36 characters
        /// </summary>
        private String _abwZustellBezeichnung2;
        

        /// <summary>
        /// statuscode, which shows, if an exception has been thrown.
        /// </summary>
        public DatevError errorID;
        
        #region Properties

        /// <summary>
        /// Before any assignment the getter returns null, because the mapping of null to an empty
        /// string only runs inside the setter; the same holds for every string property here.
        /// </summary>
        public String AbweichendeAnrede
        {
            get
            {
                return this._abweichendeAnrede;
            }
            set
            {
                // Null becomes an empty string, so after any assignment the getter no longer
                // returns null.
                if (value == null)
                    _abweichendeAnrede = String.Empty;
                else
                {
                    // Over-long text is truncated silently, e.g. a 35-character salutation keeps
                    // its first 30 characters.
                    if (value.Length > 30)
                    {
                        _abweichendeAnrede = value.Substring(0, 30);
                    }
                    else
                        this._abweichendeAnrede = value;
                }
            }
        }

        public String AdressArt
        {
            get
            {
                return _adressArt;
            }
            set
            {
                // Null is accepted and stored as empty, meaning no address type; the literal text
                // "none" is four characters long and fails the length check below.
                if (value == null)
                    _adressArt = String.Empty;
                else
                {

                    // Length is checked first, so anything longer than three characters throws
                    // with the range message before the allowed-value check runs.
                    if (value.Length > 3)
                    {
                        // The error code is stored before throwing and stays set, since nothing
                        // shown resets it.
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException("_adressArt", value, "Adressart value is out of range. Should have a maximum of 3 character: none (keine Adressart), STR (Straße), PF (Postfach) or GK (Großkunde)!");
                    }
                    // The comparison is exact and case-sensitive: only "", "STR", "PF" and "GK"
                    // pass, so "str" or " PF" throw.
                    if (value != "" && value != "STR" && value != "PF" && value != "GK")
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException("_adressArt", value, "Adressart value can be none (keine Adressart), STR (Straße), PF (Postfach) or GK (Großkunde)!!");
                    }
                    // Reached only for an allowed value; when either exception is thrown the
                    // previous value is kept.
                    _adressArt = value;
                }
            }
        }

        public String Strasse
        {
            get
            {
                return _strasse;
            }
            set
            {
                if (value == null)
                    _strasse = String.Empty;
                else
                {
                    // A 40-character street keeps characters 0 to 35, i.e. its first 36.
                    if (value.Length > 36)
                    {
                        _strasse = value.Substring(0, 36);
                    }
                    else
                        this._strasse = value;
                }
            }
        }

        public String Postfach
        {
            get
            {
                return _postfach;
            }
            set
            {
                if (value == null)
                    _postfach = String.Empty;
                else
                {
                    // A 12-character post box keeps its first 10 characters.
                    if (value.Length > 10)
                    {
                        _postfach = value.Substring(0, 10);
                    }
                    else
                        this._postfach = value;
                }
            }
        }

        public String Postleitzahl
        {
            get
            {
                return _postleitzahl;
            }
            set
            {
                if (value == null)
                    _postleitzahl = String.Empty;
                else
                {
                    // Postal codes are cut the same way, to 10 characters, with no check on their
                    // content.
                    if (value.Length > 10)
                    {
                        _postleitzahl = value.Substring(0, 10);
                    }
                    else
                        this._postleitzahl = value;
                }
            }
        }

        public String Ort
        {
            get
            {
                return _ort;
            }
            set
            {
                if (value == null)
                    _ort = String.Empty;
                else
                {
                    // A 34-character town name keeps its first 30 characters.
                    if (value.Length > 30)
                    {
                        _ort = value.Substring(0, 30);
                    }
                    else
                        this._ort = value;
                }
            }
        }

        public String Land
        {
            get
            {
                return _land;
            }
            set
            {
                if (value == null)
                    _land = String.Empty;
                else
                {
                    // Longer codes are cut, e.g. "DEU" becomes "DE"; the result is not checked
                    // against any list of countries.
                    if (value.Length > 2)
                    {
                        _land = value.Substring(0, 2);
                    }
                    else
                        this._land = value;
                }
            }
        }

        public String VersandZusatz
        {
            get
            {
                return _versandZusatz;
            }
            set
            {
                if (value == null)
                    _versandZusatz = String.Empty;
                else
                {
                    // A 60-character shipping note keeps its first 50 characters.
                    if (value.Length > 50)
                    {
                        _versandZusatz = value.Substring(0, 50);
                    }
                    else
                        this._versandZusatz = value;
                }
            }
        }

        public String AdressZusatz
        {
            get
            {
                return _adressZusatz;
            }
            set
            {
                if (value == null)
                    _adressZusatz = String.Empty;
                else
                {
                    // Truncated to 36, the same limit as Strasse.
                    if (value.Length > 36)
                    {
                        _adressZusatz = value.Substring(0, 36);
                    }
                    else
                        this._adressZusatz = value;
                }
            }
        }

        public String AbwZustellBezeichnung1
        {
            get
            {
                return _abwZustellBezeichnung1;
            }
            set
            {
                if (value == null)
                    _abwZustellBezeichnung1 = String.Empty;
                else
                {
                    // Truncated to 50 characters, while the second delivery name allows only 36.
                    if (value.Length > 50)
                    {
                        _abwZustellBezeichnung1 = value.Substring(0, 50);
                    }
                    else
                        this._abwZustellBezeichnung1 = value;
                }
            }
        }

        public String AbwZustellBezeichnung2
        {
            get
            {
                return _abwZustellBezeichnung2;
            }
            set
            {
                if (value == null)
                    _abwZustellBezeichnung2 = String.Empty;
                else
                {

                    // A 40-character second name keeps its first 36 characters.
                    if (value.Length > 36)
                    {
                        _abwZustellBezeichnung2 = value.Substring(0, 36);

                    }
                    else
                        this._abwZustellBezeichnung2 = value;
                }
            }
        }

        public DateTime AdresseGultigVon
        {
            get
            {
                return _adresseGultigVon;
            }
            set
            {
                // Stored as given: nothing compares this date with AdresseGultigBis, so a start
                // after the end is accepted.
                _adresseGultigVon = value;
            }
        }

        public DateTime AdresseGultigBis
        {
            get
            {
                return _adresseGultigBis;
            }
            set
            {
                _adresseGultigBis = value;
            }
        }

        #endregion
    }
}
