using System.Runtime.InteropServices;

namespace Lannetra.Common.Datev.ImExport.Interop
{
	/// <summary>
	/// Changing the Guid or member order breaks registered COM clients.
	/// </summary>
	[ComVisible(true), Guid("AA73308D-845B-4390-BEBF-1AE166FC1EB6")]
	public interface IDatevImpersonalAccountRecord
	{
		/// <summary>
		/// cross range from 1000 - 9999999 numeric -> account number up to 7 digits
		/// </summary>
		int Konto{ get; set; }

		/// <summary>
		/// max 30-stelliger, alphanumerischer Text
		/// </summary>
		string KontenBeschriftung{ get; set; }
	}
}
