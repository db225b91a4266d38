namespace Lannetra.Common.Datev.ImExport
{
	/// <summary>
	/// Defines if a <see cref="DATEV"/> FIBU file should be exported (written to disk) or imported (read from disk). 
	/// </summary>
	public enum DatevAction
	{
		/// <summary>
		/// Specifies that a <see cref="DATEV"/> FIBU file should be imported (read from disk).
		/// </summary>
		Import = 0,

		/// <summary>
		/// Specifies that a <see cref="DATEV"/> FIBU file should be exported (written to disk).
		/// </summary>
		Export = 1,
	}
}
