/*
 * Holds one impersonal account record with an account number and a label, and checks both in their
 * setters. Unlike a cut-down address field, input outside the allowed range here throws
 * ArgumentOutOfRangeException after DatevError.Error_1 is stored in errorID. When a setter throws,
 * the field keeps its previous value.
 */
using System;
using Lannetra.Common.Datev.ImExport.Interop;

namespace Lannetra.Common.Datev.ImExport
{
    public class DatevImpersonalAccountRecord : IDatevImpersonalAccountRecord
    {

        
        #region properties

        /// <summary>
        /// statuscode, which shows, if an exception has been thrown.
        /// </summary>
        public DatevError errorID;

        /// <summary>
        /// Stays 0 until a valid Konto is assigned, although the setter itself rejects 0.
        /// </summary>
        private int _konto;

        /// <summary>
        /// 1 to 8 digits. mandatory
        /// </summary>
        public int Konto
        {
            get { return _konto; }
            set
            {
                // Accepts 1 to 99,999,999, i.e. at most eight digits; 100,000,000 and anything
                // below 1 throw.
                if (value >= 100000000)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_konto", value, "Konto value is out of range. Should have a maximum of 8 digits!");
                }
                else if (value < 1)
                {
                    errorID = DatevError.Error_1;
                    throw new ArgumentOutOfRangeException("_konto", value, "Konto value is out of range. Should have a value greater than 0!");
                }
                else
                    _konto = value;
            }
        }


        private string _kontenBeschriftung;

        /// <summary>
        /// max. 40 characters. mandatory
        /// </summary>
        public string KontenBeschriftung
        {
            get { return _kontenBeschriftung; }
            set
            {
                // Null is stored as an empty string without recording an error.
                if (value == null)
                    _kontenBeschriftung = String.Empty;
                else
                {

                    // A 41-character label throws rather than being truncated; exactly 40
                    // characters are accepted.
                    if (value.Length > 40)
                    {
                        errorID = DatevError.Error_1;
                        throw new ArgumentOutOfRangeException("_kontenBeschriftung", value, "Kontenbeschriftung value is out of range. Should have a maximum of 40 characters!");
                    }
                    _kontenBeschriftung = value;
                }
            }

        }



        #endregion

    }
}
