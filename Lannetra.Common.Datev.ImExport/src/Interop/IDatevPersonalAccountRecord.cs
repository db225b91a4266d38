/*
 * Defines the COM contract through which a client reads and writes one personal account record: a
 * flat list of get/set properties followed by four parameterless void methods. Every value crosses
 * COM as a plain int, long, double, string or DateTime, and none of these is nullable, so a client
 * always reads some value for every member. The members whose names end in RA repeat the address
 * members declared above them under the same names.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Common.Datev.ImExport.Interop
{
	/// <summary>
	/// Members in the order of DatevPersonalAccountRecordCom. Changing the Guid or member order breaks
	/// registered COM clients.
	/// </summary>
	[ComVisible(true), Guid("59E53B2F-4D42-404D-BD02-0105F49FF484")]
	public interface IDatevPersonalAccountRecord
	{
		/// <summary>
		/// Held as an int, so the account number is limited to the Int32 range. BankKontonummer is
		/// declared as a long for the same reason.
		/// </summary>
		int KontoNummer { get; set; }

		string NameUnternehmen { get; set; }

		string UnternehmensGegenstand { get; set; }

		string NamePerson { get; set; }

		string VornamePerson { get; set; }

		string NameKeineAngabe { get; set; }

		string AdressatTyp { get; set; }

		string KurzBezeichnung { get; set; }

		string EULand { get; set; }

		string EUUStID { get; set; }

		string Anrede { get; set; }

		string Titel { get; set; }

		string AdelsTitel { get; set; }

		string NamensVorsatz { get; set; }

		string AdressArt { get; set; }

		string Strasse { get; set; }

		string Postfach { get; set; }

		string Postleitzahl { get; set; }

		string Ort { get; set; }

		string Land { get; set; }

		string VersandZusatz { get; set; }

		string AdressZusatz { get; set; }

		string AbweichendeAnrede { get; set; }

		string AbwZustellBezeichnung1 { get; set; }

		string AbwZustellBezeichnung2 { get; set; }

		int KennzKorrespondenzAdresse { get; set; }

		/// <summary>
		/// Validity is a From/To pair of DateTime values. Because DateTime cannot be null, an open
		/// end needs a concrete value agreed on by both sides.
		/// </summary>
		DateTime AdresseGultigVon { get; set; }

		DateTime AdresseGultigBis { get; set; }

		string Telefon { get; set; }

		string TelefonBemerkung { get; set; }

		string TelefonGL { get; set; }

		string TelefonGLBemerkung { get; set; }

		string Email { get; set; }

		string EmailBemerkung { get; set; }

		string Internet { get; set; }

		string InternetBemerkung { get; set; }

		string Fax { get; set; }

		string FaxBemerkung { get; set; }

		string Sonstige { get; set; }

		string SonstigeBemerkung { get; set; }

		int Bankleitzahl { get; set; }

		string BankBezeichnung { get; set; }

		/// <summary>
		/// Bankleitzahl is an int, but this number is a long because bank account numbers can
		/// exceed the Int32 range.
		/// </summary>
		long BankKontonummer { get; set; }

		string LanderKennzeichen { get; set; }

		string Iban { get; set; }

		int IbanKorrekt { get; set; }

		string SwiftCode { get; set; }

		string AbwKontoinhaber { get; set; }

		int KennzHauptbankverb { get; set; }

		DateTime BankverbGultigVon { get; set; }

		DateTime BankverbGultigBis { get; set; }

		int PartnerBank { get; set; }

		string Briefanrede { get; set; }

		string Grussformel { get; set; }

		string KundenNummer { get; set; }

		string SteuerNummer { get; set; }

		int Sprache { get; set; }

		string AnsprechPartner { get; set; }

		string Vertreter { get; set; }

		string Sachbearbeiter { get; set; }

		int DiverseKonto { get; set; }

		int Ausgabeziel { get; set; }

		int WahrungsSteuerung { get; set; }

		/// <summary>
		/// Amounts, percentages and rates in this block are doubles, so the values are binary
		/// floating point, not decimal.
		/// </summary>
		double KreditLimitDebitor { get; set; }

		int ZahlungsBedingung { get; set; }

		int Falligkeit { get; set; }

		double SkontoProzent { get; set; }

		int KreditorenZiel1 { get; set; }

		double KreditorenSkonto1 { get; set; }

		int KreditorenZiel2 { get; set; }

		double KreditorenSkonto2 { get; set; }

		int KreditorenZiel3 { get; set; }

		int KreditorenZiel4 { get; set; }

		double KreditorenSkonto4 { get; set; }

		int KreditorenZiel5 { get; set; }

		double KreditorenSkonto5 { get; set; }

		int Mahnung { get; set; }

		int Kontoauszug { get; set; }

		int Mahntext1 { get; set; }

		int Mahntext2 { get; set; }

		int Mahntext3 { get; set; }

		int KontoauszugsText { get; set; }

		double MahnlimitBetrag { get; set; }

		double MahnlimitProzent { get; set; }

		int ZinsBerechnung { get; set; }

		double MahnZinssatz1 { get; set; }

		double MahnZinssatz2 { get; set; }

		double MahnZinssatz3 { get; set; }

		int Lastschrift { get; set; }

		int Verfahren { get; set; }

		int MandantenBank { get; set; }

		int ZahlungsTrager { get; set; }

		/// <summary>
		/// This second address set follows the first one member for member, each name carrying the
		/// RA suffix, but its order differs.
		/// </summary>
		string AbweichendeAnredeRA { get; set; }

		string AbwZustellBezeichnung1RA { get; set; }

		string AbwZustellBezeichnung2RA { get; set; }

		string AdressArtRA { get; set; }

		/// <summary>
		/// In this group GultigBis comes before GultigVon, the reverse of the first address set. A
		/// client that binds by position has to keep this order.
		/// </summary>
		DateTime AdresseGultigBisRA { get; set; }

		DateTime AdresseGultigVonRA { get; set; }

		string AdressZusatzRA { get; set; }

		string LandRA { get; set; }

		string OrtRA { get; set; }

		string PostfachRA { get; set; }

		string PostleitzahlRA { get; set; }

		string StrasseRA { get; set; }

		string VersandZusatzRA { get; set; }

		string NummerFremdsystem { get; set; }

		string IndivFeld { get; set; }

		/// <summary>
		/// These four methods take no arguments and return nothing, so any data they work on passes
		/// through the properties of the same record.
		/// </summary>
		void AddIndivFeld();

		void GetIndividualFeld();

		void AddBank();

		void GetBank();
	}
}
