namespace Lannetra.Common.Datev.ImExport
{
	/// <summary>
	/// The Versionsnummer values (header field 1) the ASCII reader and writer accept. The readers
	/// compare them with &gt;=, so the values must rise with the version.
	/// </summary>
	public enum DatevVersionFormat
	{
		DatevVersionFormat1 = 141,
		DatevVersionFormat2 = 200,
		DatevVersionFormat3 = 300
	}
}
