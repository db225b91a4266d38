using System;
using System.Runtime.InteropServices;

namespace Lannetra.Common.Datev.ImExport.Interop
{
	/// <summary>
	/// Represents a <see cref="DATEV"/> FIBU header line.
	/// See the DATEV documentation for more information.
	/// </summary>
	[ComVisible(true), Guid("DC983AE5-4CB5-42AF-A5B6-163ECB71B49C")]
	public interface IDatevHeader
	{
		/// <summary>
		/// Berater-Nummer: Berater-Nummer im Gesamtbestand der DATEV: numerisch bis zu 7-stellig. Vorgesehener „Wert“: 0
		/// </summary>
		int BeraterNummer { get; set; }

		/// <summary>
		/// Mandanten-Nummer: Mandanten-Nummer in der Beraterkanzlei: numerisch bis zu 5-stellig.
		/// </summary>
		int MandantenNummer { get; set; }

		/// <summary>
		/// Abrechnungsnummer
		/// </summary>
		int AbrechnungsNummer { get; set; }

		/// <summary>
		/// Datum von: Datum erstes Buchungsstapeltag: TTTMMJJ. Die Datumsbereiche Datum von und Datum bis können beim jeweiligen Export angegeben werden.
		/// Der Exportprozess beschränkt die Datenübertragung anhand des konkreten Buchungstextdatums, der Inhalt der Gültig von- und bis- Spalten im Kontenstamm hat
		/// keinen Einfluss auf den Exportprozess.
		/// Dieses Feld darf nicht leer gelassen werden.
		/// </summary>
		DateTime DatumVon { get; set; }

		/// <summary>
		/// Datum bis: Datum letztes Buchungsstapeltag: TTTMMJJ. Die Datumsbereiche Datum von und Datum bis können beim jeweiligen Export angegeben werden.
		/// Der Exportprozess beschränkt die Datenübertragung anhand des konkreten Buchungstextdatums, der Inhalt der Gültig von- und bis- Spalten im Kontenstamm hat
		/// keinen Einfluss auf den Exportprozess. Dieses Feld darf nicht leer gelassen werden.
		/// </summary>
		DateTime DatumBis { get; set; }

		/// <summary>
		/// Primanotaseite.
		/// </summary>
		int PrimanotaSeite { get; set; }

		/// <summary>
		/// Passwort.
		/// </summary>
		string Password { get; set; }

		/// <summary>
		/// Namen des Beraters.
		/// </summary>
		string BeraterName { get; set; }

		/// <summary>
		/// Datenträgernummer.
		/// </summary>
		string DatentragerNummer { get; set; }

		/// <summary>
		/// Versionsnummer: Versionsnummer der mit dem Exportprogramm mitgelieferten Beschreibungsdatei.
		/// Starting with 560 you need to append the content of the header with 4-digit Q3 SE value in the following form [E993]
		/// </summary>
		int Versionsnummer { get; set; }

		/// <summary>
		/// Datenkategorie: Nach Datenkategorien geordnete Gruppen von sachlich zusammengehörenden Daten. Nur bei DATEV Software verwenden.
		/// (Anbindung Kasse: „999“)
		/// See description of <see cref="DatevCategory"/> for further information.
		/// </summary>
		int DatenKategorie { get; set; }

		/// <summary>
		/// Formatname: Dateiformat: frei wählbare Namensgebung des Exportprogramms, die zur Unterscheidung desselben Datenformats unterschiedlicher Programme verwendet werden kann. Nur bei DATEV Software verwenden.
		/// </summary>
		int FormatVersion { get; set; }

		/// <summary>
		/// Beginn des Wirtschaftsjahres: WJ-Beginn: [TT]TT[MM]MM[JJ]JJ[JJ]JJ, z. B. 01.01.94. Hierüber wird der Beginn des Wirtschaftsjahres eingestellt.
		/// </summary>
		DateTime WJBeginn { get; set; }

		/// <summary>
		/// Sachkontenlänge: Sachkontenlänge der zugeordneten Kontenrahmen (mindestens 4-stellig).
		/// </summary>
		int SachkontenLange { get; set; }

		/// <summary>
		/// Bezeichnung: Bezeichnung des Datenbestandes: max. 30-stellig: alphanumerisch.
		/// </summary>
		string Bezeichnung { get; set; }

		/// <summary>
		/// Diktatkürzel: Diktatkürzel (nur für Textsystem)
		/// </summary>
		string DiktatKurzel { get; set; }

		/// <summary>
		/// Erzeugt am: Datum/Uhrzeit der Dateierzeugung: [TT]TT[MM]MM[JJ]JJ[HH]HHMMSSmmm
		/// </summary>
		string Importiert { get; set; }

		/// <summary>
		/// Exportiert von: Aus dem ASCII-File exportiert von: max. 25-stelliger alphanumerischer Text.
		/// </summary>
		string ExportiertVon { get; set; }

		/// <summary>
		/// Importiert von: In das ASCII-File [Zu übernehmende Stammdaten] importiert von: max. 25-stelliger alphanumerischer Text.
		/// </summary>
		string ImportiertVon { get; set; }

		/// <summary>
		/// Buchungstyp: Kennzeichen über die Art des Buchungsstapels, z. B. Auslandsbuchungsstapel 
		/// [Rechnungslegungszweck = 20 und Buchungstyp <> 0000].
		/// </summary>
		int BuchungsTyp { get; set; }

		/// <summary>
		/// Rechnungslegungszweck: Rechnungslegungszweck, durch den der Inhalt der Anlage für eine bestimmte Rechnungslegung 
		/// gekennzeichnet wird. Zugelassen sind bis zu 2 Ziffern, 2-stellig numerisch, vorgesehener „Wert“: 00.
		/// </summary>
		int Rechnungslegungszweck { get; set; }

		/// <summary>
		/// WKZ: Währung Kennzeichen. (Ablage im Header:. . . WKZ, diese Version ist seit 05.09.2012 dokumentiert).
		/// </summary>
		string WKZ { get; set; }
	}
}
