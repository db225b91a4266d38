/*
 * Names the columns of a booking line by their zero-based position; each value matches the
 * position of that column in the Bookings column list on DatevCategory.
 */
namespace Lannetra.Common.Datev.ImExport
{
	public enum DatevBookingRecordFields
	{
		Umsatz = 0,
		Kennzeichen = 1,
		WKZUmsatz = 2,
		Wkurs = 3,
		BasisUmsatz = 4,
		WKZBasisumsatz = 5,
		Kontonr = 6,
		Gegenkonto = 7,
		BUSchlussel = 8,
		BelegDatum = 9,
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
		Beleginfo_Art1 = 20,
		Beleginfo_Inhalt1 = 21,
		/// <summary>
		/// Values 22 to 35 are skipped because those positions hold Beleginfo Art/Inhalt pairs 2 to
		/// 8, which have no names here.
		/// </summary>
		Kost1_Kostenstelle = 36,
		Kost2_Kostenstelle = 37,
		Kost_Menge = 38,
		EULand = 39,
		EUSteuersatz = 40,
		VSTUStLand = 41,
		SachverhaltLL = 42,
		FunktionsErganzungLL = 43,
		BU49_HauptfunktionstypID = 44,
		BU49_Hauptfunktionsnr = 45,
		BU49_HauptfunktionsergKZ = 46,
		ZusatzInfoArt1 = 47,
		ZusatzInfoInhalt1 = 48,
		/// <summary>
		/// Values 49 to 86 are skipped for Zusatzinformation Art/Inhalt pairs 2 to 20.
		/// </summary>
		Stueck = 87,
		Gewicht = 88,
		Zahlweise = 89,
		Forderungsart = 90,
		Veranlagungsjahr = 91,
		ZugeordneteFaelligkeit = 92
	}
}
