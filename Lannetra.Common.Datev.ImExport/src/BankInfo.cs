/*
 * Holds one bank connection as a set of validated fields. Numeric setters reject values outside
 * their range: they first set the public errorID to Error_1, then throw
 * ArgumentOutOfRangeException, so the field keeps its old value. String setters turn null into an
 * empty string and cut longer text to a fixed length instead of failing. The two validity dates
 * are stored without checks.
 */
using System;

namespace Lannetra.Common.Datev.ImExport
{
    public class BankInfo
    {
        private int _bankleitzahl;
        /// <summary>
        /// String fields stay null until their setter runs. After any set, even with null, they
        /// hold a non-null string.
        /// </summary>
        private string _bankBezeichnung;
        private Int64 _bankKontonummer;
        private string _landerKennzeichen;
        private string _iban;
        private int _ibanKorrekt;
        private string _swiftCode;
        private string _abwKontoinhaber;
        private int _kennzHauptbankverb;
        /// <summary>
        /// Both dates start at DateTime(1,1,1), which equals DateTime.MinValue. Nothing in this
        /// class checks that the start lies before the end.
        /// </summary>
        private DateTime _bankverbGultigVon = new DateTime(1, 1, 1);
        private DateTime _bankverbGultigBis = new DateTime(1, 1, 1);

        /// <summary>
        /// Set to Error_1 just before each range exception and never cleared here. After one
        /// rejected value it keeps that state, even when later sets succeed.
        /// </summary>
        public DatevError errorID;

        /// <summary>
        /// Max: 9
        /// </summary>
        public int Bankleitzahl
        {
            get { return _bankleitzahl; }
            set
            {
                // Accepts 0 through 99,999,999: 12345678 is stored, while 100000000 throws.
                if (value >= 100000000)
                {
                    errorID = DatevError.Error_1;
                    // The exception names the backing field, not the property, and _bankleitzahl
                    // is left unchanged.
                    throw new ArgumentOutOfRangeException("_bankleitzahl", value,
                        "Bankleitzahl value is out of range. Should have a maximum of 9 digits!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_bankleitzahl", value,
                        "Bankleitzahl value is out of range. Should have a value greater or equal to 0!");
                }
                _bankleitzahl = value;
            }
        }

        /// <summary>
        /// Length: 30
        /// </summary>
        public string BankBezeichnung
        {
            get { return _bankBezeichnung; }
            set
            {
                if (value == null)
                {
                    _bankBezeichnung = string.Empty;
                }
                else
                {
                    // A 35-character name keeps its first 30 characters, and the rest is dropped
                    // without error.
                    if (value.Length > 30)
                    {
                        _bankBezeichnung = value.Substring(0, 30);
                    }
                    else
                    {
                        _bankBezeichnung = value;
                    }
                }
            }
        }

        /// <summary>
        /// Max: 10
        /// </summary>
        public Int64 BankKontonummer
        {
            get { return _bankKontonummer; }
            set
            {
                // Only negative numbers are rejected; any non-negative Int64 is stored as given.
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_bankKontonummer", value,
                        "Bank-Kontonummer value is out of range. Should have a value greater or equal to 0!");
                }
                _bankKontonummer = value;
            }
        }

        /// <summary>
        /// Length: 2
        /// </summary>
        public string LanderKennzeichen
        {
            get { return _landerKennzeichen; }
            set
            {
                if (value == null)
                {
                    _landerKennzeichen = string.Empty;
                }
                else
                {
                    // Keeps the first two characters, so "DEU" becomes "DE". Shorter values,
                    // including an empty string, are stored as they are.
                    if (value.Length > 2)
                    {
                        _landerKennzeichen = value.Substring(0, 2);
                    }
                    else
                    {
                        _landerKennzeichen = value;
                    }
                }
            }
        }

        /// <summary>
        /// Length: 34
        /// </summary>
        public string Iban
        {
            get { return _iban; }
            set
            {
                if (value == null)
                {
                    _iban = string.Empty;
                }
                else
                {
                    // The text is only cut to 34 characters, not checked. IbanKorrekt is a
                    // separate stored value and is not derived from it.
                    if (value.Length > 34)
                    {
                        _iban = value.Substring(0, 34);
                    }
                    else
                    {
                        _iban = value;
                    }
                }
            }
        }

        /// <summary>
        /// Max: 1
        /// </summary>
        public int IbanKorrekt
        {
            get { return _ibanKorrekt; }
            set
            {
                // Accepts a single digit 0 through 9; 10 throws.
                if (value > 9)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_ibanKorrekt", value,
                        "IBAN korrekt value is out of range. Should have a maximum of 1 digit!");
                }
                // The upper bound is checked first, so -1 reaches this branch and throws with its
                // own message.
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_ibanKorrekt", value,
                        "IBAN korrekt value is out of range. Should have a value greater or equal to 0!");
                }
                _ibanKorrekt = value;
            }
        }
        
        /// <summary>
        /// Max: 11
        /// </summary>
        public string SwiftCode
        {
            get { return _swiftCode; }
            set
            {
                if (value == null)
                {
                    _swiftCode = string.Empty;
                }
                else
                {
                    // Longer codes keep their first 11 characters.
                    if (value.Length > 11)
                    {
                        _swiftCode = value.Substring(0, 11);
                    }
                    else
                    {
                        _swiftCode = value;
                    }
                }
            }
        }

        /// <summary>
        /// Length 70
        /// </summary>
        public string AbwKontoinhaber
        {
            get { return _abwKontoinhaber; }
            set
            {
                if (value == null)
                {
                    _abwKontoinhaber = string.Empty;
                }
                else
                {
                    // Longer names keep their first 70 characters.
                    if (value.Length > 70)
                    {
                        _abwKontoinhaber = value.Substring(0, 70);
                    }
                    else
                    {
                        _abwKontoinhaber = value;
                    }
                }
            }
        }

        /// <summary>
        /// Max: 1
        /// </summary>
        public int KennzHauptbankverb
        {
            get { return _kennzHauptbankverb; }
            set
            {
                // Same 0 through 9 range as IbanKorrekt.
                if (value > 9)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_kennzHauptbankverb", value,
                        "Kennz. Hauptbankverb value is out of range. Should have a maximum of 1 digit!");
                }
                if (value < 0)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_kennzHauptbankverb", value,
                        "Kennz. Hauptbankverb value is out of range. Should have a value greater or equal to 0!");
                }
                _kennzHauptbankverb = value;
            }
        }

        /// <summary>
        /// Any DateTime is accepted, with no range or order check against BankverbGultigBis.
        /// </summary>
        public DateTime BankverbGultigVon
        {
            get { return _bankverbGultigVon; }
            set { _bankverbGultigVon = value; }
        }

        public DateTime BankverbGultigBis
        {
            get { return _bankverbGultigBis; }
            set { _bankverbGultigBis = value; }
        }
    }
}
