using Lannetra.Common.Datev.ImExport.Interop;

namespace Lannetra.Common.Datev.ImExport
{
	/// <summary>
	/// Interface for datev file writers.
	/// Specifies a datev writer which should write objects into a datev formatted stream/file.
	/// </summary>
	public interface IDatevWriter
	{
		/// <summary>
		/// Takes the COM-visible interfaces, so objects built by COM clients can be written
		/// directly; the header goes out before any records.
		/// </summary>
		void WriteHeader(IDatevHeader header);
		void WriteBooking(IDatevBookingRecord bookingRecord);
		void WriteAccount(IDatevPersonalAccountRecord accountRecord);
		void WriteImpersonalAccount(IDatevImpersonalAccountRecord impersonalAccountRecord);
	}
}
