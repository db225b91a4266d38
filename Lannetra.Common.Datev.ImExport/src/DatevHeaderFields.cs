namespace Lannetra.Common.Datev.ImExport
{
	/// <summary>
	/// <see cref="DatevHeaderFields"/> enumerates all possible header fields in a <see cref="DATEV"/> FIBU file.
	/// Please see the DATEV documentation for more information.
	/// </summary>
	public enum DatevHeaderFields
	{
		/// <summary>
		/// Pseudo value: Not a DATEV value. This kind of header field does not exists.
		/// </summary>
		None = 0,

		/// <summary>
		/// Versionsnummer: Versionsnummer der mit dem Exportprogramm mitgelieferten Beschreibungsdatei.
		/// Starting with 560 you need to append the content of the header with 4-digit Q3 SE value in the following form [E993]
		/// </summary>
		Versionsnummer = 1,

		/// <summary>
		/// Datenkategorie: Nach Datenkategorien geordnete Gruppen von sachlich zusammengehörenden Daten. Nur bei DATEV Software verwenden.
		/// (Anbindung Kasse: „999“)
		/// See description of <see cref="DatevCategory"/> for further information.
		/// </summary>
		DatenKategorie = 2,

		/// <summary>
		/// Formatname: Dateiformat: frei wählbare Namensgebung des Exportprogramms, die zur Unterscheidung desselben Datenformats unterschiedlicher Programme verwendet werden kann. Nur bei DATEV Software verwenden.
		/// </summary>
		FormatVersion = 4,

		/// <summary>
		/// Erzeugt am: Datum/Uhrzeit der Dateierzeugung: [TT]TT[MM]MM[JJ]JJ[HH]HHMMSSmmm
		/// This is only a dummy value (always 8 spaces)
		/// </summary>
		// ReSharper disable InconsistentNaming
		Importiert = 6,

		/// <summary>
		/// Exportiert von: Aus dem ASCII-File exportiert von: max. 25-stelliger alphanumerischer Text.
		/// </summary>
		Exportiertvon = 8,

		/// <summary>
		/// Importiert von: In das ASCII-File [Zu übernehmende Stammdaten] importiert von: max. 25-stelliger alphanumerischer Text.
		/// </summary>
		Importiertvon = 9,

		/// <summary>
		/// Berater-Nummer: Berater-Nummer im Gesamtbestand der DATEV: numerisch bis zu 7-stellig. Vorgesehener „Wert“: 0
		/// </summary>
		Beraternummer = 10, //Beraternummer ("Wert": 0)

		/// <summary>
		/// Mandanten-Nummer: Mandanten-Nummer in der Beraterkanzlei: numerisch bis zu 5-stellig.
		/// </summary>
		Mandantennummer = 11,

		/// <summary>
		/// Beginn des Wirtschaftsjahres: WJ-Beginn: [TT]TT[MM]MM[JJ]JJ[JJ]JJ, z. B. 01.01.94. Hierüber wird der Beginn des Wirtschaftsjahres eingestellt.
		/// </summary>
		WJBeginn = 12,

		/// <summary>
		/// Sachkontenlänge: Sachkontenlänge der zugeordneten Kontenrahmen (mindestens 4-stellig).
		/// </summary>
		Skontolänge = 13,

		/// <summary>
		/// Datum von: Datum erstes Buchungsstapeltag: TTTMMJJ. Die Datumsbereiche Datum von und Datum bis können beim jeweiligen Export angegeben werden.
		/// Der Exportprozess beschränkt die Datenübertragung anhand des konkreten Buchungstextdatums, der Inhalt der Gültig von- und bis- Spalten im Kontenstamm hat
		/// keinen Einfluss auf den Exportprozess.
		/// Dieses Feld darf nicht leer gelassen werden.
		/// </summary>
		DatumVon = 14,

		/// <summary>
		/// Datum bis: Datum letztes Buchungsstapeltag: TTTMMJJ. Die Datumsbereiche Datum von und Datum bis können beim jeweiligen Export angegeben werden.
		/// Der Exportprozess beschränkt die Datenübertragung anhand des konkreten Buchungstextdatums, der Inhalt der Gültig von- und bis- Spalten im Kontenstamm hat
		/// keinen Einfluss auf den Exportprozess. Dieses Feld darf nicht leer gelassen werden.
		/// </summary>
		DatumBis = 15,

		/// <summary>
		/// Bezeichnung: Bezeichnung des Datenbestandes: max. 30-stellig: alphanumerisch.
		/// </summary>
		Batchbezeichnung = 16,

		/// <summary>
		/// Diktatkürzel: Diktatkürzel (nur für Textsystem)
		/// </summary>
		Diktatkürzel = 17,

		/// <summary>
		/// Buchungstyp: Kennzeichen über die Art des Buchungsstapels, z. B. Auslandsbuchungsstapel 
		/// [Rechnungslegungszweck = 20 und Buchungstyp <> 0000].
		/// </summary>
		Buchungstyp = 18,

		/// <summary>
		/// Rechnungslegungszweck: Rechnungslegungszweck, durch den der Inhalt der Anlage für eine bestimmte Rechnungslegung 
		/// gekennzeichnet wird. Zugelassen sind bis zu 2 Ziffern, 2-stellig numerisch, vorgesehener „Wert“: 00.
		/// </summary>
		Rechnungslegungszweck = 19,

		/// <summary>
		/// WKZ: Währung Kennzeichen. (Ablage im Header:. . . WKZ, diese Version ist seit 05.09.2012 dokumentiert).
		/// </summary>
		WKZ = 21
	}
}
