/*
 * Binary-format writer: it wraps the shared stream in a BinaryWriter at construction and overrides
 * the four write operations of DatevWriterBase for headers, bookings, personal accounts and
 * impersonal accounts.
 */
using System.IO;
using Lannetra.Common.Datev.ImExport.Interop;

namespace Lannetra.Common.Datev.ImExport.Processing
{
    internal class DatevKNEWriter:DatevWriterBase
    {
        private BinaryWriter _streamWriter;
        public DatevKNEWriter(Stream stream)
            : base(stream)
        {
            _streamWriter = new BinaryWriter(stream);
        }

        public override void WriteHeader(IDatevHeader header)
        {
        }

        public override void WriteBooking(IDatevBookingRecord bookingRecord)
        {
        }

        public override void WriteAccount(IDatevPersonalAccountRecord personalAccountRecord)
        {
        }

        public override void WriteImpersonalAccount(IDatevImpersonalAccountRecord impersonalAccountRecord)
        {
        }
    }
}
