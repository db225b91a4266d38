/*
 * Collects DATEV export data in an in-memory stream and writes it to disk later. A constructor
 * picks an OBE, KNE or ASCII writer around the shared MemoryStream. The Add methods hand headers,
 * account records, impersonal account records and bookings to that writer. Save copies everything
 * buffered so far into a file. GenerateFilename builds a timestamped CSV name from a data category
 * number and does not touch the stream.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lannetra.Common.Datev.ImExport.Interop;

namespace Lannetra.Common.Datev.ImExport
{
    /// <summary>
    /// Uses a IDatevWriter to write standarized DATEV files (plattformindependent CSV / ASCII)
    /// Saves into single DATEV file in memory.
    /// </summary>
    public class DatevExport
    {
        /// <summary>
        /// Shared buffer for every writer; output stays in memory until Save copies it out.
        /// </summary>
        readonly System.IO.MemoryStream _stream = new System.IO.MemoryStream();
        readonly IDatevWriter _writer;
        readonly DatevFormat _format;

        /// <summary>
        /// Triggers Save File in DATEV's standarized Format to disk to a given filePath
        /// </summary>
        /// <param name="filePath"></param>
        public void Save(string filePath)
        {
            using (System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
                // CopyTo copies only from the current position onward, so the stream is rewound
                // first to copy the whole buffer; FileMode.Create overwrites any existing file at
                // filePath.
                _stream.Seek(0, System.IO.SeekOrigin.Begin);
                _stream.CopyTo(fs);
                fs.Close();
            }
        }

        public DatevExport(DatevFormat dataFormat)
        {
            _format = dataFormat;
            switch (_format)
            {
                case DatevFormat.Obe:
                    _writer = new Processing.DatevOBEWriter(_stream);
                    break;
                case DatevFormat.Kne:
                    _writer = new Processing.DatevKNEWriter(_stream);
                    break;
                case DatevFormat.Ascii:
                    _writer = new DatevASCIIWriter(_stream);
                    break;
            }
        }

        /// <summary>
        /// Numeric variant of the constructor: 0, 1 and 2 pick the same writers as Obe, Kne and
        /// Ascii.
        /// </summary>
        public DatevExport(int dataFormat)
        {
            // DatevOBE,                     0
            // DatevKNE,                     1
            // Ascii,                        2
            switch (dataFormat)
            {
                case 0:
                    _writer = new Processing.DatevOBEWriter(_stream);
                    break;
                case 1:
                    _writer = new Processing.DatevKNEWriter(_stream);
                    break;
                case 2:
                    _writer = new DatevASCIIWriter(_stream);
                    break;
            }
        }

        /// <summary>
        /// Each Add method passes its record straight to the writer chosen in the constructor, with
        /// no checks or buffering here.
        /// </summary>
        public void AddHeader(IDatevHeader header)
        {
            _writer.WriteHeader(header);
        }

        public void AddAccount(IDatevPersonalAccountRecord accountRecord)
        {
            _writer.WriteAccount(accountRecord);
        }

        public void AddImpersonalAccount(IDatevImpersonalAccountRecord impersonalAccountRecord)
        {
            _writer.WriteImpersonalAccount(impersonalAccountRecord);
        }

        public void AddBooking(IDatevBookingRecord bookingRecord)
        {
            _writer.WriteBooking(bookingRecord);
        }

        /// <summary>
        /// Joins a fixed prefix for the category with the local date (yyyyMMdd) and the time as
        /// hours, minutes and hundredths (HHmmff). For example, category 21 at 14:05 with 37
        /// hundredths gives EXTF_Buchungsstapel_&lt;yyyyMMdd&gt;_140537.csv. Categories other than
        /// 16, 20, 21 and 44 return an empty string.
        /// </summary>
        public string GenerateFilename(int category)
        {
            string strFilename = "";

            switch (category)
            {
                case 16: // Stammdaten
                    strFilename = "EXTF_GP_Stamm_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmff") + ".csv";
                    break;
                case 20: // SKBeschrift
                    strFilename = "EXTF_SKBeschrift_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmff") + ".csv";
                    break;
                case 21: // Buchungsstapel
                    strFilename = "EXTF_Buchungsstapel_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmff") + ".csv";
                    break;
                case 44: // SKTextSchl
                    strFilename = "EXTF_SKTextSchl_" + DateTime.Now.ToString("yyyyMMdd") + "_" + DateTime.Now.ToString("HHmmff") + ".csv";
                    break;
            }

            return strFilename;
        }
    }
}
