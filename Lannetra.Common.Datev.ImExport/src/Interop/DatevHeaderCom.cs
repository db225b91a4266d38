/*
 * Wraps a DatevHeader so COM clients can read and write its fields through the registered ProgId
 * and Guid. Every property passes straight through to the wrapped header at the moment it is
 * called. Any validation, truncation or exception therefore comes from DatevHeader's own
 * accessors, and the wrapper keeps no copy of any value.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Common.Datev.ImExport.Interop
{
    [ComVisible(true)]
    [ProgId("LannetraDatev.DatevHeader")]
    [Guid("69D97D2E-D142-467D-A492-2B9C1B8E29F0")]
    public class DatevHeaderCom : IDatevHeader
    {
        /// <summary>
        /// Readonly, so a wrapper stays bound to one header for its whole lifetime.
        /// </summary>
        private readonly DatevHeader _header;

        /// <summary>
        /// COM activation by ProgId needs a public parameterless constructor; this one gives the
        /// wrapper a header of its own.
        /// </summary>
        public DatevHeaderCom()
        {
            _header = new DatevHeader();
        }

        /// <summary>
        /// Shares the given header rather than copying it: changes made through this wrapper are
        /// seen by other holders of the same DatevHeader instance, and the reverse.
        /// </summary>
        public DatevHeaderCom(DatevHeader header)
        {
            _header = header;
        }

        /// <summary>
        /// Each getter and setter here is a one-line forward; adding a property to the COM
        /// interface means adding a matching forward below.
        /// </summary>
        public string DatentragerNummer { get { return _header.DatentragerNummer; } set { _header.DatentragerNummer = value; } }
        public int BeraterNummer { get { return _header.BeraterNummer; } set { _header.BeraterNummer = value; } }
        public string BeraterName { get { return _header.BeraterName; } set { _header.BeraterName = value; } }
        public int MandantenNummer { get { return _header.MandantenNummer; } set { _header.MandantenNummer = value; } }
        public int AbrechnungsNummer { get { return _header.AbrechnungsNummer; } set { _header.AbrechnungsNummer = value; } }
        public DateTime DatumVon { get { return _header.DatumVon; } set { _header.DatumVon = value; } }
        public DateTime DatumBis { get { return _header.DatumBis; } set { _header.DatumBis = value; } }
        public int PrimanotaSeite { get { return _header.PrimanotaSeite; } set { _header.PrimanotaSeite = value; } }
        /// <summary>
        /// The password is readable as well as settable, returned exactly as the wrapped header
        /// holds it.
        /// </summary>
        public string Password { get { return _header.Password; } set { _header.Password = value; } }
        public int Versionsnummer { get { return _header.Versionsnummer; } set { _header.Versionsnummer = value; }}
        
        public int DatenKategorie { get { return _header.DatenKategorie; } set { _header.DatenKategorie = value; }}
        public int FormatVersion { get { return _header.FormatVersion; } set { _header.FormatVersion = value; }}
        
        public string Importiert { get { return _header.Importiert; } set { _header.Importiert =  value; }}
        public string ExportiertVon { get { return _header.ExportiertVon; } set { _header.ExportiertVon = value; } }
        public string ImportiertVon { get { return _header.ImportiertVon; } set { _header.ImportiertVon = value; } }
        public DateTime WJBeginn { get { return _header.WJBeginn; } set { _header.WJBeginn = value; } }
        

        public int SachkontenLange { get { return _header.SachkontenLange; } set { _header.SachkontenLange = value; } }
        public string Bezeichnung { get { return _header.Bezeichnung; } set { _header.Bezeichnung = value; } }
        public string DiktatKurzel { get { return _header.DiktatKurzel; } set { _header.DiktatKurzel = value; } }
        public int BuchungsTyp { get { return _header.BuchungsTyp; } set { _header.BuchungsTyp = value; } }
        public int Rechnungslegungszweck { get { return _header.Rechnungslegungszweck; } set { _header.Rechnungslegungszweck = value; } }
        public string WKZ { get { return _header.WKZ; } set { _header.WKZ = value; } }
    }
}
