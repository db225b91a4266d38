/*
 * Exposes DatevImport to COM clients as a cursor: Initialize picks the format from an integer and
 * resets the position, and each Get call returns one record or null. Each Get call enumerates the
 * file again from its start and takes the element at _pos. Reading n records therefore reads the
 * file n times.
 */
using System;
using System.Linq;

namespace Lannetra.Common.Datev.ImExport.Interop
{
    [System.Runtime.InteropServices.ProgId("LannetraDatev.DatevImport")]
    [System.Runtime.InteropServices.Guid("959AE733-2015-4EAE-A0BC-4C2EFB550687")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class DatevImportCom : IDatevImport
    {
        private DatevImport DatevImport;
        /// <summary>
        /// One cursor is shared by GetAccount, GetImpersonalAccount and GetBooking, so mixing these
        /// calls advances the same position.
        /// </summary>
        private int _pos = 0;
        
        /// <summary>
        /// Initialize the Datev importer
        /// </summary>
        /// <param name="format">Format could be: 0 = OBE, 1 = KNE, 2 = ASCII</param>
        /// <param name="dataPath">Path to the source file (ASCII export)</param>
        public void Initialize(int format, string dataPath)
        {
            _pos = 0;
            switch (format)
            {
                case 0:
                    DatevImport = new DatevImport(DatevFormat.Obe, dataPath);
                    break;
                case 1:
                    DatevImport = new DatevImport(DatevFormat.Kne, dataPath);
                    break;
                case 2:
                    DatevImport = new DatevImport(DatevFormat.Ascii, dataPath);
                    break;
                // By this point the position has already been reset, and any earlier DatevImport
                // instance stays in place.
                default:
                    throw new InvalidOperationException("Invalid export format! Available formats: KNE/OBE/ASCII");
            }

        }

        public IDatevHeader GetHeader()
        {
            if (DatevImport == null)
            {
                throw new InvalidOperationException("Initialize method must be called first!");
            }

            // First stops after the header, which disposes the iterator and closes the file.
            // GetHeader leaves _pos unchanged.
            var result = DatevImport.ReadHeader().First();

            return new DatevHeaderCom( result );
        }

        public IDatevPersonalAccountRecord GetAccount()
        {
            if (DatevImport == null)
            {
                throw new InvalidOperationException("Initialize method must be called first!");
            }

            // With three records, the calls at _pos 0 to 2 return them. The call at _pos 3 hits
            // the trailing null and returns null, and the next call throws
            // ArgumentOutOfRangeException from ElementAt.
            var result = DatevImport.ReadAccount().ElementAt(_pos++);

            return result != null ? new DatevPersonalAccountRecordCom( result ) : null;
        }

        public IDatevImpersonalAccountRecord GetImpersonalAccount()
        {
            if (DatevImport == null)
            {
                throw new InvalidOperationException("Initialize method must be called first!");
            }

            var result = DatevImport.ReadImpersonalAccount().ElementAt(_pos++);

            return result != null ? new DatevImpersonalAccountRecordCom( result ) : null;
        }

        public IDatevBookingRecord GetBooking()
        {
            if (DatevImport == null)
            {
                throw new InvalidOperationException("Initialize method must be called first!");
            }

            var result = DatevImport.ReadBooking().ElementAt(_pos++);

            return result != null ? new DatevBookingRecordCom( result ) : null;
        }
    }
}
