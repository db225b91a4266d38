namespace Lannetra.Common.Datev.ImExport
{
	/// <summary>
	/// <see cref="DatevImpersonalAccountFields"/> enumerates all possible impersonal account fields in a <see cref="DATEV"/> FIBU file.
	/// Please see the DATEV documentation for more information.
	/// </summary>
	public enum DatevImpersonalAccountFields
	{
		/// <summary>
		/// Konto: Konto im Gültigkeitsbereich der DATEV Kontenrahmen.
		/// </summary>
		Konto = 0,

		/// <summary>
		/// Kontenbeschriftung: Erläuternder Text, max 30-stelliger, alphanumerischer Text
		/// </summary>
		Kontenbeschriftung = 1,
	}
}
