/*
 * Exposes one DATEV booking record to COM clients by wrapping a DatevBookingRecord and forwarding
 * every IDatevBookingRecord member to it. The wrapper holds no data of its own. Each getter reads
 * the wrapped record and each setter writes to it, so a value a COM caller sets is what the .NET
 * side later finds in that record. A fresh record comes from the parameterless constructor, which
 * COM activation by ProgId or class GUID uses. Alternatively, .NET code can pass an existing
 * record to the second constructor. The eight Add/Get methods likewise pass straight through to
 * the record's methods of the same name.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Common.Datev.ImExport.Interop
{
    /// <summary>
    /// COM-visible wrapper for <see cref="DatevBookingRecord"/>
    /// </summary>
    [Guid("416E6E4D-5110-4781-AF61-57EC5FCAF9B4")]
    [ProgId("LannetraDatev.DatevBookingRecord")]
    [ComVisible(true)]
    public class DatevBookingRecordCom : IDatevBookingRecord
    {
        /// <summary>
        /// This is the wrapper's only state. Only the constructors assign it, and every property
        /// and method below dereferences it, so it must hold a usable record before any member is
        /// called.
        /// </summary>
        private DatevBookingRecord _bookingRecord;

        /// <summary>
        /// COM clients creating the class by its ProgId or GUID come through this constructor, so
        /// the wrapper then starts with a new, default-valued record that it alone holds.
        /// </summary>
        public DatevBookingRecordCom()
        {
            _bookingRecord = new DatevBookingRecord();
        }
        /// <summary>
        /// This lets .NET code hand an existing record to a COM client. The argument is stored as
        /// given, with no check, so the caller must pass a usable record; all later reads and
        /// writes go to that stored record.
        /// </summary>
        public DatevBookingRecordCom(DatevBookingRecord bookingRecord)
        {
            _bookingRecord = bookingRecord;
        }

        #region IDatevBookingRecord Member

        /// <summary>
        /// The value is forwarded directly, and no rounding, sign or range check happens in this
        /// layer. Setting 12.5 here stores exactly 12.5 in the wrapped record, so any validation of
        /// amounts is left to DatevBookingRecord.
        /// </summary>
        public double BuchungsBetrag
        {
            get { return _bookingRecord.BuchungsBetrag; }
            set { _bookingRecord.BuchungsBetrag = value; }
        }

        public int BuchungsSchlussel
        {
            get { return _bookingRecord.BuchungsSchlussel; }
            set { _bookingRecord.BuchungsSchlussel = value; }
        }

        public int Gegenkonto
        {
            get { return _bookingRecord.Gegenkonto; }
            set { _bookingRecord.Gegenkonto = value; }
        }

        /// <summary>
        /// String properties forward null and empty strings unchanged. This layer does not trim,
        /// pad or limit length, so any field-width rules belong to the wrapped record or to
        /// whatever writes it out.
        /// </summary>
        public string Belegfeld1
        {
            get { return _bookingRecord.Belegfeld1; }
            set { _bookingRecord.Belegfeld1 = value; }
        }

        public string Belegfeld2
        {
            get { return _bookingRecord.Belegfeld2; }
            set { _bookingRecord.Belegfeld2 = value; }
        }

        /// <summary>
        /// The getter and setter pass the DateTime through untouched. Any conversion to a COM date
        /// type happens in interop marshaling, not in this code.
        /// </summary>
        public DateTime BelegDatum
        {
            get { return _bookingRecord.BelegDatum; }
            set { _bookingRecord.BelegDatum = value; }
        }

        public int KontoNummer
        {
            get { return _bookingRecord.KontoNummer; }
            set { _bookingRecord.KontoNummer = value; }
        }

        public string Kost1Text
        {
            get { return _bookingRecord.Kost1Text; }
            set { _bookingRecord.Kost1Text = value; }
        }

        public string Kost2Text
        {
            get { return _bookingRecord.Kost2Text; }
            set { _bookingRecord.Kost2Text = value; }
        }

        public double KostMenge
        {
            get { return _bookingRecord.KostMenge; }
            set { _bookingRecord.KostMenge = value; }
        }

        public double Skonto
        {
            get { return _bookingRecord.Skonto; }
            set { _bookingRecord.Skonto = value; }
        }

        public string BuchungsText
        {
            get { return _bookingRecord.BuchungsText; }
            set { _bookingRecord.BuchungsText = value; }
        }

        /// <summary>
        /// EULand, UStIDNummer and EUSteuersatz are independent pass-through properties here.
        /// Setting one does not fill in or check the others at this layer.
        /// </summary>
        public string EULand
        {
            get { return _bookingRecord.EULand; }
            set { _bookingRecord.EULand = value; }
        }

        public string UStIDNummer
        {
            get { return _bookingRecord.UStIDNummer; }
            set { _bookingRecord.UStIDNummer = value; }
        }

        public double EUSteuersatz
        {
            get { return _bookingRecord.EUSteuersatz; }
            set { _bookingRecord.EUSteuersatz = value; }
        }

        public string WKZUmsatz
        {
            get { return _bookingRecord.WKZUmsatz; }
            set { _bookingRecord.WKZUmsatz = value; }
        }

        public double BasisWBetrag
        {
            get { return _bookingRecord.BasisWBetrag; }
            set { _bookingRecord.BasisWBetrag = value; }
        }

        public string WKZBasiswahrung
        {
            get { return _bookingRecord.WKZBasiswahrung; }
            set { _bookingRecord.WKZBasiswahrung = value; }
        }

        /// <summary>
        /// The rate and the amounts around it are stored separately; this wrapper computes nothing
        /// from them. For example, setting Waehrungskurs does not change Umsatz or BasisUmsatz
        /// unless the wrapped record does so itself.
        /// </summary>
        public double Waehrungskurs
        {
            get { return _bookingRecord.Waehrungskurs; }
            set { _bookingRecord.Waehrungskurs = value; }
        }

        public double Umsatz
        {
            get { return _bookingRecord.Umsatz; }
            set { _bookingRecord.Umsatz = value; }
        }

        public string Kennzeichen
        {
            get { return _bookingRecord.Kennzeichen; }
            set { _bookingRecord.Kennzeichen = value; }
        }

        public double BasisUmsatz
        {
            get { return _bookingRecord.BasisUmsatz; }
            set { _bookingRecord.BasisUmsatz = value; }
        }

        /// <summary>
        /// Integer codes such as this one are passed as is, with no check here that the value is
        /// one the record accepts.
        /// </summary>
        public int PostenSperre
        {
            get { return _bookingRecord.PostenSperre; }
            set { _bookingRecord.PostenSperre = value; }
        }

        public string AdressNummer
        {
            get { return _bookingRecord.AdressNummer; }
            set { _bookingRecord.AdressNummer = value; }
        }

        public int PartnerBank
        {
            get { return _bookingRecord.PartnerBank; }
            set { _bookingRecord.PartnerBank = value; }
        }

        public int Sachverhalt
        {
            get { return _bookingRecord.Sachverhalt; }
            set { _bookingRecord.Sachverhalt = value; }
        }

        public int Zinssperre
        {
            get { return _bookingRecord.Zinssperre; }
            set { _bookingRecord.Zinssperre = value; }
        }

        public string BelegLink
        {
            get { return _bookingRecord.BelegLink; }
            set { _bookingRecord.BelegLink = value; }
        }

        public string BeleginfoArt
        {
            get { return _bookingRecord.BeleginfoArt; }
            set { _bookingRecord.BeleginfoArt = value; }
        }

        public string BeleginfoInhalt
        {
            get { return _bookingRecord.BeleginfoInhalt; }
            set { _bookingRecord.BeleginfoInhalt = value; }
        }

        /// <summary>
        /// Kost1 and Kost2 sit alongside Kost1Text and Kost2Text as separate properties. Writing
        /// the number does not touch the text at this layer, and writing the text does not touch
        /// the number.
        /// </summary>
        public int Kost1
        {
            get { return _bookingRecord.Kost1; }
            set { _bookingRecord.Kost1 = value; }
        }

        public int Kost2
        {
            get { return _bookingRecord.Kost2; }
            set { _bookingRecord.Kost2 = value; }
        }

        public string VersteuerungsArt
        {
            get { return _bookingRecord.VersteuerungsArt; }
            set { _bookingRecord.VersteuerungsArt = value; }
        }

        public int SachverhaltLL
        {
            get { return _bookingRecord.SachverhaltLL; }
            set { _bookingRecord.SachverhaltLL = value; }
        }

        public int FunktionsErganzungLL
        {
            get { return _bookingRecord.FunktionsErganzungLL; }
            set { _bookingRecord.FunktionsErganzungLL = value; }
        }

        public int HauptFunktionsTypBU49
        {
            get { return _bookingRecord.HauptFunktionsTypBU49; }
            set { _bookingRecord.HauptFunktionsTypBU49 = value; }
        }

        public int FunktionsErganzungBU49
        {
            get { return _bookingRecord.FunktionsErganzungBU49; }
            set { _bookingRecord.FunktionsErganzungBU49 = value; }
        }

        public int HauptFunktionsNummerBU49
        {
            get { return _bookingRecord.HauptFunktionsNummerBU49; }
            set { _bookingRecord.HauptFunktionsNummerBU49 = value; }
        }

        public string ZusatzinfoArt
        {
            get { return _bookingRecord.ZusatzinfoArt; }
            set { _bookingRecord.ZusatzinfoArt = value; }
        }

        public string ZusatzinfoInhalt
        {
            get { return _bookingRecord.ZusatzinfoInhalt; }
            set { _bookingRecord.ZusatzinfoInhalt = value; }
        }

        public double Gewicht
        {
            get { return _bookingRecord.Gewicht; }
            set { _bookingRecord.Gewicht = value; }
        }

        public int Stuck
        {
            get { return _bookingRecord.Stuck; }
            set { _bookingRecord.Stuck = value; }
        }

        public int Zahlweise
        {
            get { return _bookingRecord.Zahlweise; }
            set { _bookingRecord.Zahlweise = value; }
        }

        public string Forderungsart
        {
            get { return _bookingRecord.Forderungsart; }
            set { _bookingRecord.Forderungsart = value; }
        }

        public int Veranlagungsjahr
        {
            get { return _bookingRecord.Veranlagungsjahr; }
            set { _bookingRecord.Veranlagungsjahr = value; }
        }

        /// <summary>
        /// This is forwarded the same way as BelegDatum, unchanged in both directions.
        /// </summary>
        public DateTime ZugeordneteFaelligkeit
        {
            get { return _bookingRecord.ZugeordneteFaelligkeit; }
            set { _bookingRecord.ZugeordneteFaelligkeit = value; }
        }

        /// <summary>
        /// These methods take no arguments and return void. A COM caller can therefore see any
        /// result only through the wrapped record's state, read back via the properties above.
        /// </summary>
        public void AddBeleginformationArt()
        {
            _bookingRecord.AddBeleginformationArt();
        }

        /// <summary>
        /// Like each Get method in this class, this returns nothing and only forwards the call to
        /// the wrapped record.
        /// </summary>
        public void GetBeleginformationArt()
        {
            _bookingRecord.GetBeleginformationArt();
        }

        public void AddBeleginformationInhalt()
        {
            _bookingRecord.AddBeleginformationInhalt();
        }

        public void GetBeleginformationInhalt()
        {
            _bookingRecord.GetBeleginformationInhalt();
        }

        /// <summary>
        /// This forwards to the record's method of the same name, with no arguments and no result.
        /// </summary>
        public void AddZusatzinformationArt()
        {
            _bookingRecord.AddZusatzinformationArt();
        }

        public void GetZusatzinformationArt()
        {
            _bookingRecord.GetZusatzinformationArt();
        }

        public void AddZusatzinformationInhalt()
        {
            _bookingRecord.AddZusatzinformationInhalt();
        }

        public void GetZusatzinformationInhalt()
        {
            // This is the last pass-through. Any exception from the wrapped record's method is not
            // caught here and reaches the COM caller through interop.
            _bookingRecord.GetZusatzinformationInhalt();
        }

        #endregion
    }
}
