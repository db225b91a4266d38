namespace Lannetra.Common.Datev.ImExport
{
	/// <summary>
	/// Values are column positions in a booking record, not a dense sequence; the gaps (22 to 35,
	/// 49 to 86) are columns without a member here, so new members must use their real column
	/// number.
	/// </summary>
	public enum DatevBookingRecordFields
	{
		Umsatz = 0,
		Kennzeichen = 1,
		WKZUmsatz = 2,
		Waehrungskurs = 3,
		BasisUmsatz = 4,
		WKZBasiswaehrung = 5,
		KontoNummer = 6,
		Gegenkonto = 7,
		BuchungsSchlussel = 8,
		Belegdatum = 9,
		Belegfeld1 = 10,
		Belegfeld2 = 11,
		Skonto = 12,
		BuchungsText = 13,
		PostenSperre = 14,
		AdressNummer = 15,
		PartnerBank = 16,
		Sachverhalt = 17,
		Zinssperre = 18,
		BelegLink = 19,
		BeleginfoArt = 20,
		BeleginfoInhalt = 21,
		Kost1 = 36,
		Kost2 = 37,
		KostMenge = 38,
		EULand = 39,
		EUSteuersatz = 40,
		VersteuerungsArt = 41,
		SachverhaltLL = 42,
		FunktionsErganzungLL = 43,
		HauptFunktionsTypBU49 = 44,
		HauptFunktionsNummerBU49 = 45,
		FunktionsErganzungBU49 = 46,
		ZusatzinfoArt = 47,
		ZusatzinfoInhalt = 48,
		Stuck = 87,
		Gewicht = 88,
		Zahlweise = 89,
		Forderungsart = 90,
		Veranlagungsjahr = 91,
		ZugeordneteFaelligkeit = 92
	}
}
