/*
 * Provides an OBE-format writer and reader built on the shared base classes. The writer's four
 * overrides write nothing to the stream. Each reader override ignores its line argument and
 * returns a newly constructed record with default values.
 */
using System.IO;
using Lannetra.Common.Datev.ImExport.Interop;
using Lannetra.Common.Datev.ImExport.Utils;

namespace Lannetra.Common.Datev.ImExport.Processing
{
    class DatevOBEWriter : DatevWriterBase
    {
        public DatevOBEWriter(Stream stream) : base(stream)
        {
        }

        /// <summary>
        /// Empty body, so writing a header produces no output in the stream.
        /// </summary>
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

    class DatevOBEReader : DatevReaderBase
    {
        public DatevOBEReader(string path) : base(path)
        {
        }

        /// <summary>
        /// The line is not parsed; each call returns a distinct new instance, so returned headers
        /// can be changed without affecting one another.
        /// </summary>
        public override DatevHeader ReadNextHeader(string line)
        {
            DatevHeader header = new DatevHeader();
            return header;
        }

        public override DatevBookingRecord ReadNextBooking(string line)
        {
            DatevBookingRecord booking = new DatevBookingRecord();
            return booking;
        }

        public override DatevPersonalAccountRecord ReadNextAccount(string line)
        {
            DatevPersonalAccountRecord account = new DatevPersonalAccountRecord();
            return account;
        }

        public override DatevImpersonalAccountRecord ReadNextImpersonalAccount(string line)
        {
            // The returned record's Konto is 0, a value its own setter would reject.
            DatevImpersonalAccountRecord account = new DatevImpersonalAccountRecord();
            return account;
        }
    }
}
