namespace Lannetra.Common.Datev.ImExport
{
	/// <summary>
	/// <see cref="DatevError"/> enumerates all possible errors during DATEV writing/reading.
	/// </summary>
	public enum DatevError
	{
		/// <summary>
		/// Indicates that no error occured.
		/// </summary>
		None = 0,

		/// <summary>
		/// Standard Error indicating problems during export.
		/// </summary>
		Error_0 = -50,

		/// <summary>
		/// Error that indicates problems with the comma seperator
		/// </summary>
		Error_1 = -1,

		/// <summary>
		/// Diverse or unknown errors. See error message for a more detailed information.
		/// </summary>
		Error_2 = -2,

		/// <summary>
		/// Export error: mandatory field missing.
		/// </summary>
		Error_mandatory = -3,

		/// <summary>
		/// Export error: invalid format version in header.
		/// </summary>
		Error_version = -4,

		/// <summary>
		/// Export error: invalid content format (e.g. too long column, wrong separator, or invalid data type).
		/// </summary>
		Error_format = -5,

		/// <summary>
		/// Export error: invalid header date (from/until date is invalid).
		/// </summary>
		Error_invalidDate = -6
	}
}
