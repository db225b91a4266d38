namespace Lannetra.Common.Datev.ImExport
{
	/// <summary>
	/// Defines the interface for a datev file parser
	/// </summary>
	public interface IDatevReader
	{
		/// <summary>
		/// Each method parses one already split line of text; the caller decides which kind of line
		/// it holds and calls the matching method.
		/// </summary>
		DatevHeader ReadNextHeader(string line);
		DatevBookingRecord ReadNextBooking(string line);
		DatevPersonalAccountRecord ReadNextAccount(string line);
		DatevImpersonalAccountRecord ReadNextImpersonalAccount(string line);
	}
}
