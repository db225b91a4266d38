/*
 * COM contract for an import: Initialize takes a format int and the file path, and the Get methods
 * return the header and records.
 */
using System.Runtime.InteropServices;

namespace Lannetra.Common.Datev.ImExport.Interop
{
	[ComVisible(true), Guid("4BC36BDC-6252-4542-89C5-E11D279FC281")]
	public interface IDatevImport
	{
		void Initialize(int format, string dataPath);
		IDatevHeader GetHeader();
		IDatevPersonalAccountRecord GetAccount();
		IDatevImpersonalAccountRecord GetImpersonalAccount();
		IDatevBookingRecord GetBooking();
	}
}
