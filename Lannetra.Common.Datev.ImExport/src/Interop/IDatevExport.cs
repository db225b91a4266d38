/*
 * COM contract for an export: format and category pass as plain ints, the Add methods take a
 * header and records, and Save takes the target path.
 */
using System.Runtime.InteropServices;

namespace Lannetra.Common.Datev.ImExport.Interop
{
	[ComVisible(true), Guid("B4D2D0B5-FDEB-410F-9AE6-9CB7AC74E50F")]
	public interface IDatevExport
	{
		void Initialize(int format);
		void AddHeader(IDatevHeader header);
		void AddAccount(IDatevPersonalAccountRecord accountRecord);
		void AddImpersonalAccount(IDatevImpersonalAccountRecord impersonalAccountRecord);
		void AddBooking(IDatevBookingRecord bookingRecord);
		void Save(string dataPath);
		string GenerateFilename(int category);
	}
}
