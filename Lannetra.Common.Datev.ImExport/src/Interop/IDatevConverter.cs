using System.Runtime.InteropServices;

namespace Lannetra.Common.Datev.ImExport.Interop
{
	/// <summary>
	/// <see cref="IDatevConverter"/> can be used to convert a datev file between different formats.
	/// If data is converted between datev formats with different encodings, data corruption can occur.
	/// </summary>
	[ComVisible(true), Guid("1452A20D-9E05-4808-8244-8A5D790637AA")]
	public interface IDatevConverter
	{
		/// <summary>
		/// Converts from ASCII to Kne/Obe format or from Kne/Obe to Ascii format.
		/// Data corruption may occur, due to different seperators and file extensions. 
		/// </summary>
		void ConvertDataFile();
	}
}
