/*
 * Describes one booking line for COM clients as read-write properties, one per booking column,
 * such as amount, accounts, document fields, currency, cost centres, EU tax data and the trailing
 * quantity and due-date columns. Dates are typed DateTime, amounts and rates double, and keys and
 * numbers int. Beleginfo and Zusatzinformation each get a single Art/Inhalt property pair plus
 * parameterless Add and Get methods, while the Bookings column list holds eight Beleginfo and
 * twenty Zusatzinformation pairs.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Common.Datev.ImExport.Interop
{
	/// <summary>
	/// ComVisible with a fixed Guid lets COM clients bind to this interface by that identifier, so
	/// the Guid has to stay unchanged.
	/// </summary>
	[ComVisible(true), Guid("3305192B-2DB3-4F70-9182-1A5D66102E7C")]
	public interface IDatevBookingRecord
	{
		double BuchungsBetrag { get; set; }

		int BuchungsSchlussel { get; set; }

		int Gegenkonto { get; set; }

		string Belegfeld1 { get; set; }

		string Belegfeld2 { get; set; }

		DateTime BelegDatum { get; set; }

		int KontoNummer { get; set; }

		string Kost1Text { get; set; }

		string Kost2Text { get; set; }

		double KostMenge { get; set; }

		double Skonto { get; set; }

		string BuchungsText { get; set; }

		string EULand { get; set; }

		/// <summary>
		/// EULand and UStIDNummer are separate properties here, whereas the Bookings column list
		/// has one combined column for EU-Land and UStID.
		/// </summary>
		string UStIDNummer { get; set; }

		double EUSteuersatz { get; set; }

		string WKZUmsatz { get; set; }

		double BasisWBetrag { get; set; }

		string WKZBasiswahrung { get; set; }

		double Waehrungskurs { get; set; }

		double Umsatz { get; set; }

		string Kennzeichen { get; set; }

		double BasisUmsatz { get; set; }

		int PostenSperre { get; set; }

		string AdressNummer { get; set; }

		int PartnerBank { get; set; }

		int Sachverhalt { get; set; }

		int Zinssperre { get; set; }

		// ReSharper restore InconsistentNaming
		string BelegLink { get; set; }

		string BeleginfoArt { get; set; }

		string BeleginfoInhalt { get; set; }

		void AddBeleginformationArt();

		void GetBeleginformationArt();

		void AddBeleginformationInhalt();

		void GetBeleginformationInhalt();

		int Kost1 { get; set; }

		int Kost2 { get; set; }

		string VersteuerungsArt { get; set; }

		int SachverhaltLL { get; set; }

		int FunktionsErganzungLL { get; set; }

		int HauptFunktionsTypBU49 { get; set; }

		int HauptFunktionsNummerBU49 { get; set; }

		int FunktionsErganzungBU49 { get; set; }

		string ZusatzinfoArt { get; set; }

		string ZusatzinfoInhalt { get; set; }

		void AddZusatzinformationArt();

		void GetZusatzinformationArt();

		void AddZusatzinformationInhalt();

		void GetZusatzinformationInhalt();

		int Stuck { get; set; }

		double Gewicht { get; set; }

		int Zahlweise { get; set; }

		string Forderungsart { get; set; }

		int Veranlagungsjahr { get; set; }

		DateTime ZugeordneteFaelligkeit { get; set; }
	}
}
