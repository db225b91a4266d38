/*
 * Abstract base for the format writers: it keeps the output stream passed at construction and
 * declares the four write operations of IDatevWriter, which the ASCII and KNE writers implement
 * with their own writer over that stream.
 */
using System.IO;
using Lannetra.Common.Datev.ImExport.Interop;

namespace Lannetra.Common.Datev.ImExport
{
    public abstract class DatevWriterBase:IDatevWriter
    {
        #region Private members

        private Stream _stream;

        #endregion

        #region Protected members

        protected DatevWriterBase(Stream stream) 
        {
            this._stream = stream;
        }

        #endregion

        #region Public methods

        public abstract void WriteHeader(IDatevHeader header);

        public abstract void WriteBooking(IDatevBookingRecord bookingRecord);

        public abstract void WriteAccount(IDatevPersonalAccountRecord accountRecord);

        public abstract void WriteImpersonalAccount(IDatevImpersonalAccountRecord impersonalAccount);

        #endregion
    }
}
