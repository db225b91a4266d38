/*
 * Reads the KNE format on top of DatevReaderBase, which receives the path. Each ReadNext method
 * takes one line and returns a newly created record of the matching kind: header, booking,
 * personal account or impersonal account.
 */
namespace Lannetra.Common.Datev.ImExport.Processing
{
    internal class DatevKNEReader:DatevReaderBase
    {
        public DatevKNEReader(string path)
            : base(path)
        {
        }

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
            DatevImpersonalAccountRecord impersonalAccount = new DatevImpersonalAccountRecord();

            return impersonalAccount;
        }
    }
}
