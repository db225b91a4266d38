/*
 * Exposes a DatevPersonalAccountRecord to COM clients as an IDatevPersonalAccountRecord. Every
 * property getter returns the wrapped record's property of the same name, and every setter hands
 * the value to it unchanged. The four void methods forward to the record's methods of the same
 * name. The wrapper has no state of its own beyond the wrapped record, so COM callers and .NET
 * code see the same values only through that one object. A COM client creates the wrapper through
 * the parameterless constructor, while .NET code can wrap a record it already holds.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Common.Datev.ImExport.Interop
{

    /// <summary>
    /// ComVisible makes the class creatable from COM, and the ProgId is the string a late-bound COM
    /// client passes to create it. The Guid becomes its class ID in the registry, so changing the
    /// ProgId or the Guid breaks clients registered against the old values.
    /// </summary>
    [ComVisible(true)]
    [ProgId("LannetraDatev.DatevPersonalAccountRecord")]
    [Guid("8FD112BF-BB83-4323-B89E-1C0EE3AE449C")]
    public class DatevPersonalAccountRecordCom : IDatevPersonalAccountRecord
    {
        /// <summary>
        /// The field is assigned only in the two constructors, and every member reads or writes
        /// through it. There is no way to swap in another record after construction.
        /// </summary>
        private DatevPersonalAccountRecord _persAccountRecord;

        /// <summary>
        /// COM activation needs a public parameterless constructor, so clients using the ProgId or
        /// class ID come in here. Their starting values are whatever DatevPersonalAccountRecord's
        /// own constructor sets.
        /// </summary>
        public DatevPersonalAccountRecordCom()
        {
            _persAccountRecord = new DatevPersonalAccountRecord();
        }

        /// <summary>
        /// Lets .NET code hand an existing record to COM. No null check is made: if null is passed,
        /// it is stored, and the first property or method call throws NullReferenceException.
        /// </summary>
        public DatevPersonalAccountRecordCom(DatevPersonalAccountRecord persAccountRecord)
        {
            _persAccountRecord = persAccountRecord;
        }

        #region IDatevPersonalAccountRecord Members

        /// <summary>
        /// Like every property below, this one adds no range check, trimming or conversion.
        /// Whatever a COM client writes reaches the record as is, and any rejection can only come
        /// from the record's own setter.
        /// </summary>
        public Int32 KontoNummer
        {
            get { return _persAccountRecord.KontoNummer; }
            set { _persAccountRecord.KontoNummer = value; }
        } //Konto

        //Adressdaten

        public string NameUnternehmen //Name 1
        {
            get { return _persAccountRecord.NameUnternehmen; }
            set { _persAccountRecord.NameUnternehmen = value; }
        }

        /// <summary>
        /// The company name pair, the person name pair and NameKeineAngabe are separate properties
        /// here. Setting one does nothing in this wrapper to clear or sync the others, so whatever
        /// the record does with them is exactly what a COM caller reads back.
        /// </summary>
        public string UnternehmensGegenstand //Name 2
        {
            get { return _persAccountRecord.UnternehmensGegenstand; }
            set { _persAccountRecord.UnternehmensGegenstand = value; }
        }

        public string NamePerson
        {
            get { return _persAccountRecord.NamePerson; }
            set { _persAccountRecord.NamePerson = value; }
        } //Name 1

        public string VornamePerson
        {
            get { return _persAccountRecord.VornamePerson; }
            set { _persAccountRecord.VornamePerson = value; }
        } //Name 2

        public string NameKeineAngabe
        {
            get { return _persAccountRecord.NameKeineAngabe; }
            set { _persAccountRecord.NameKeineAngabe = value; }
        } //Name1/Name2

        /// <summary>
        /// AdressatTyp is a plain string, not an enum. Any text, null included, is passed on
        /// without checking against a set of allowed values.
        /// </summary>
        public string AdressatTyp
        {
            get { return _persAccountRecord.AdressatTyp; }
            set { _persAccountRecord.AdressatTyp = value; }
        }

        public string KurzBezeichnung
        {
            get { return _persAccountRecord.KurzBezeichnung; }
            set { _persAccountRecord.KurzBezeichnung = value; }
        }

        public string EULand
        {
            get { return _persAccountRecord.EULand; }
            set { _persAccountRecord.EULand = value; }
        } //EU-Land

        public string EUUStID
        {
            get { return _persAccountRecord.EUUStID; }
            set { _persAccountRecord.EUUStID = value; }
        } //EU-Ust-ID-Nr.

        public string Anrede
        {
            get { return _persAccountRecord.Anrede; }
            set { _persAccountRecord.Anrede = value; }
        }

        public string Titel
        {
            get { return _persAccountRecord.Titel; }
            set { _persAccountRecord.Titel = value; }
        }

        public string AdelsTitel
        {
            get { return _persAccountRecord.AdelsTitel; }
            set { _persAccountRecord.AdelsTitel = value; }
        }

        public string NamensVorsatz
        {
            get { return _persAccountRecord.NamensVorsatz; }
            set { _persAccountRecord.NamensVorsatz = value; }
        }

        /// <summary>
        /// AdressArt through AdressZusatz hold one address block. The properties with the RA suffix
        /// further down mirror them as a second, independent block.
        /// </summary>
        public string AdressArt
        {
            get { return _persAccountRecord.AdressArt; }
            set { _persAccountRecord.AdressArt = value; }
        }

        public string Strasse
        {
            get { return _persAccountRecord.Strasse; }
            set { _persAccountRecord.Strasse = value; }
        }

        public string Postfach
        {
            get { return _persAccountRecord.Postfach; }
            set { _persAccountRecord.Postfach = value; }
        }

        /// <summary>
        /// Postleitzahl is a string, so leading zeros and non-digit characters survive. This
        /// differs from the numeric fields such as Bankleitzahl, where a value written as 01234
        /// arrives as 1234.
        /// </summary>
        public string Postleitzahl
        {
            get { return _persAccountRecord.Postleitzahl; }
            set { _persAccountRecord.Postleitzahl = value; }
        }

        public string Ort
        {
            get { return _persAccountRecord.Ort; }
            set { _persAccountRecord.Ort = value; }
        }

        public string Land
        {
            get { return _persAccountRecord.Land; }
            set { _persAccountRecord.Land = value; }
        }

        public string VersandZusatz
        {
            get { return _persAccountRecord.VersandZusatz; }
            set { _persAccountRecord.VersandZusatz = value; }
        }

        public string AdressZusatz
        {
            get { return _persAccountRecord.AdressZusatz; }
            set { _persAccountRecord.AdressZusatz = value; }
        }

        public string AbweichendeAnrede
        {
            get { return _persAccountRecord.AbweichendeAnrede; }
            set { _persAccountRecord.AbweichendeAnrede = value; }
        }

        public string AbwZustellBezeichnung1
        {
            get { return _persAccountRecord.AbwZustellBezeichnung1; }
            set { _persAccountRecord.AbwZustellBezeichnung1 = value; }
        }

        public string AbwZustellBezeichnung2
        {
            get { return _persAccountRecord.AbwZustellBezeichnung2; }
            set { _persAccountRecord.AbwZustellBezeichnung2 = value; }
        }

        /// <summary>
        /// The flag travels as an Int32 rather than a bool. The wrapper does not limit it to 0 and
        /// 1, so any integer a caller writes is stored.
        /// </summary>
        public Int32 KennzKorrespondenzAdresse
        {
            get { return _persAccountRecord.KennzKorrespondenzAdresse; }
            set { _persAccountRecord.KennzKorrespondenzAdresse = value; }
        }

        /// <summary>
        /// DateTime is a value type and cannot be null, so an unset date has to be some DateTime
        /// value chosen by the record. Nothing here checks that AdresseGultigVon lies before
        /// AdresseGultigBis.
        /// </summary>
        public DateTime AdresseGultigVon
        {
            get { return _persAccountRecord.AdresseGultigVon; }
            set { _persAccountRecord.AdresseGultigVon = value; }
        }

        public DateTime AdresseGultigBis
        {
            get { return _persAccountRecord.AdresseGultigBis; }
            set { _persAccountRecord.AdresseGultigBis = value; }
        }

        /// <summary>
        /// Each contact value has a matching Bemerkung property, for example Telefon and
        /// TelefonBemerkung. They are separate slots and the wrapper never ties them together.
        /// </summary>
        public string Telefon
        {
            get { return _persAccountRecord.Telefon; }
            set { _persAccountRecord.Telefon = value; }
        }

        public string TelefonBemerkung
        {
            get { return _persAccountRecord.TelefonBemerkung; }
            set { _persAccountRecord.TelefonBemerkung = value; }
        }

        public string TelefonGL
        {
            get { return _persAccountRecord.TelefonGL; }
            set { _persAccountRecord.TelefonGL = value; }
        }

        public string TelefonGLBemerkung
        {
            get { return _persAccountRecord.TelefonGLBemerkung; }
            set { _persAccountRecord.TelefonGLBemerkung = value; }
        }

        public string Email
        {
            get { return _persAccountRecord.Email; }
            set { _persAccountRecord.Email = value; }
        }

        public string EmailBemerkung
        {
            get { return _persAccountRecord.EmailBemerkung; }
            set { _persAccountRecord.EmailBemerkung = value; }
        }

        public string Internet
        {
            get { return _persAccountRecord.Internet; }
            set { _persAccountRecord.Internet = value; }
        }

        public string InternetBemerkung
        {
            get { return _persAccountRecord.InternetBemerkung; }
            set { _persAccountRecord.InternetBemerkung = value; }
        }

        public string Fax
        {
            get { return _persAccountRecord.Fax; }
            set { _persAccountRecord.Fax = value; }
        }

        public string FaxBemerkung
        {
            get { return _persAccountRecord.FaxBemerkung; }
            set { _persAccountRecord.FaxBemerkung = value; }
        }

        public string Sonstige
        { get { return _persAccountRecord.Sonstige; } set { _persAccountRecord.Sonstige = value; } }

        public string SonstigeBemerkung
        {
            get { return _persAccountRecord.SonstigeBemerkung; }
            set { _persAccountRecord.SonstigeBemerkung = value; }
        }

        //Bankverbindung 1
        public Int32 Bankleitzahl
        {
            // Bankleitzahl is an Int32 and BankKontonummer an Int64, so leading zeros are lost.
            // Bankleitzahl also cannot exceed 2147483647. Iban and SwiftCode are strings and keep
            // their exact text.
            get { return _persAccountRecord.Bankleitzahl; }
            set { _persAccountRecord.Bankleitzahl = value; }
        }

        public string BankBezeichnung
        {
            get { return _persAccountRecord.BankBezeichnung; }
            set { _persAccountRecord.BankBezeichnung = value; }
        }

        public Int64 BankKontonummer
        {
            get { return _persAccountRecord.BankKontonummer; }
            set { _persAccountRecord.BankKontonummer = value; }
        }

        public string LanderKennzeichen
        {
            get { return _persAccountRecord.LanderKennzeichen; }
            set { _persAccountRecord.LanderKennzeichen = value; }
        }

        public string Iban
        {
            get { return _persAccountRecord.Iban; }
            set { _persAccountRecord.Iban = value; }
        }

        /// <summary>
        /// IbanKorrekt is an Int32 property of its own. Setting Iban through this wrapper does not
        /// recompute it.
        /// </summary>
        public Int32 IbanKorrekt
        {
            get { return _persAccountRecord.IbanKorrekt; }
            set { _persAccountRecord.IbanKorrekt = value; }
        }

        public string SwiftCode
        {
            get { return _persAccountRecord.SwiftCode; }
            set { _persAccountRecord.SwiftCode = value; }
        }

        public string AbwKontoinhaber
        {
            get { return _persAccountRecord.AbwKontoinhaber; }
            set { _persAccountRecord.AbwKontoinhaber = value; }
        }

        public Int32 KennzHauptbankverb
        {
            get { return _persAccountRecord.KennzHauptbankverb; }
            set { _persAccountRecord.KennzHauptbankverb = value; }
        }

        /// <summary>
        /// These follow the same DateTime rules as the address validity dates: never null, and no
        /// ordering check between Von and Bis.
        /// </summary>
        public DateTime BankverbGultigVon
        {
            get { return _persAccountRecord.BankverbGultigVon; }
            set { _persAccountRecord.BankverbGultigVon = value; }
        }

        public DateTime BankverbGultigBis
        {
            get { return _persAccountRecord.BankverbGultigBis; }
            set { _persAccountRecord.BankverbGultigBis = value; }
        }

        public Int32 PartnerBank
        {
            get { return _persAccountRecord.PartnerBank; }
            set { _persAccountRecord.PartnerBank = value; }
        }

        public string Briefanrede
        {
            get { return _persAccountRecord.Briefanrede; }
            set { _persAccountRecord.Briefanrede = value; }
        }

        public string Grussformel
        {
            get { return _persAccountRecord.Grussformel; }
            set { _persAccountRecord.Grussformel = value; }
        }

        public string KundenNummer
        {
            get { return _persAccountRecord.KundenNummer; }
            set { _persAccountRecord.KundenNummer = value; }
        }

        public string SteuerNummer
        {
            get { return _persAccountRecord.SteuerNummer; }
            set { _persAccountRecord.SteuerNummer = value; }
        }

        public Int32 Sprache
        {
            get { return _persAccountRecord.Sprache; }
            set { _persAccountRecord.Sprache = value; }
        }

        public string AnsprechPartner
        {
            get { return _persAccountRecord.AnsprechPartner; }
            set { _persAccountRecord.AnsprechPartner = value; }
        }

        public string Vertreter
        {
            get { return _persAccountRecord.Vertreter; }
            set { _persAccountRecord.Vertreter = value; }
        }

        public string Sachbearbeiter
        {
            get { return _persAccountRecord.Sachbearbeiter; }
            set { _persAccountRecord.Sachbearbeiter = value; }
        }

        public Int32 DiverseKonto
        {
            get { return _persAccountRecord.DiverseKonto; }
            set { _persAccountRecord.DiverseKonto = value; }
        }

        public Int32 Ausgabeziel
        {
            get { return _persAccountRecord.Ausgabeziel; }
            set { _persAccountRecord.Ausgabeziel = value; }
        }

        public Int32 WahrungsSteuerung
        {
            get { return _persAccountRecord.WahrungsSteuerung; }
            set { _persAccountRecord.WahrungsSteuerung = value; }
        }

        /// <summary>
        /// Amounts and percentages such as KreditLimitDebitor are Double, which is binary floating
        /// point. A value like 0.1 is not stored exactly, and this wrapper applies no rounding to
        /// currency places.
        /// </summary>
        public Double KreditLimitDebitor
        {
            get { return _persAccountRecord.KreditLimitDebitor; }
            set { _persAccountRecord.KreditLimitDebitor = value; }
        }

        public Int32 ZahlungsBedingung
        {
            get { return _persAccountRecord.ZahlungsBedingung; }
            set { _persAccountRecord.ZahlungsBedingung = value; }
        }

        public Int32 Falligkeit
        {
            get { return _persAccountRecord.Falligkeit; }
            set { _persAccountRecord.Falligkeit = value; }
        }

        public Double SkontoProzent
        {
            get { return _persAccountRecord.SkontoProzent; }
            set { _persAccountRecord.SkontoProzent = value; }
        }

        /// <summary>
        /// The KreditorenZiel values are Int32 and the KreditorenSkonto values are Double. Each
        /// number is a separate property, and no pairing between a Ziel and its Skonto is enforced
        /// here.
        /// </summary>
        public Int32 KreditorenZiel1
        {
            get { return _persAccountRecord.KreditorenZiel1; }
            set { _persAccountRecord.KreditorenZiel1 = value; }
        }

        public Double KreditorenSkonto1
        {
            get { return _persAccountRecord.KreditorenSkonto1; }
            set { _persAccountRecord.KreditorenSkonto1 = value; }
        }

        public Int32 KreditorenZiel2
        {
            get { return _persAccountRecord.KreditorenZiel2; }
            set { _persAccountRecord.KreditorenZiel2 = value; }
        }

        public Double KreditorenSkonto2
        {
            get { return _persAccountRecord.KreditorenSkonto2; }
            set { _persAccountRecord.KreditorenSkonto2 = value; }
        }

        public Int32 KreditorenZiel3
        {
            get { return _persAccountRecord.KreditorenZiel3; }
            set { _persAccountRecord.KreditorenZiel3 = value; }
        }

        public Int32 KreditorenZiel4
        {
            get { return _persAccountRecord.KreditorenZiel4; }
            set { _persAccountRecord.KreditorenZiel4 = value; }
        }

        public Double KreditorenSkonto4
        {
            get { return _persAccountRecord.KreditorenSkonto4; }
            set { _persAccountRecord.KreditorenSkonto4 = value; }
        }

        public Int32 KreditorenZiel5
        {
            get { return _persAccountRecord.KreditorenZiel5; }
            set { _persAccountRecord.KreditorenZiel5 = value; }
        }

        public Double KreditorenSkonto5
        {
            get { return _persAccountRecord.KreditorenSkonto5; }
            set { _persAccountRecord.KreditorenSkonto5 = value; }
        }

        /// <summary>
        /// Mahnung, Kontoauszug and the text fields are Int32 codes. They are passed through
        /// without checking against any list of valid codes.
        /// </summary>
        public Int32 Mahnung
        {
            get { return _persAccountRecord.Mahnung; }
            set { _persAccountRecord.Mahnung = value; }
        }

        public Int32 Kontoauszug
        {
            get { return _persAccountRecord.Kontoauszug; }
            set { _persAccountRecord.Kontoauszug = value; }
        }

        public Int32 Mahntext1
        {
            get { return _persAccountRecord.Mahntext1; }
            set { _persAccountRecord.Mahntext1 = value; }
        }

        public Int32 Mahntext2
        {
            get { return _persAccountRecord.Mahntext2; }
            set { _persAccountRecord.Mahntext2 = value; }
        }

        public Int32 Mahntext3
        {
            get { return _persAccountRecord.Mahntext3; }
            set { _persAccountRecord.Mahntext3 = value; }
        }

        public Int32 KontoauszugsText
        {
            get { return _persAccountRecord.KontoauszugsText; }
            set { _persAccountRecord.KontoauszugsText = value; }
        }

        /// <summary>
        /// MahnlimitBetrag and MahnlimitProzent are set independently. The wrapper does not derive
        /// one from the other, and the same goes for the three MahnZinssatz values below.
        /// </summary>
        public Double MahnlimitBetrag
        {
            get { return _persAccountRecord.MahnlimitBetrag; }
            set { _persAccountRecord.MahnlimitBetrag = value; }
        }

        public Double MahnlimitProzent
        {
            get { return _persAccountRecord.MahnlimitProzent; }
            set { _persAccountRecord.MahnlimitProzent = value; }
        }

        public Int32 ZinsBerechnung
        {
            get { return _persAccountRecord.ZinsBerechnung; }
            set { _persAccountRecord.ZinsBerechnung = value; }
        }

        public Double MahnZinssatz1
        {
            get { return _persAccountRecord.MahnZinssatz1; }
            set { _persAccountRecord.MahnZinssatz1 = value; }
        }

        public Double MahnZinssatz2
        {
            get { return _persAccountRecord.MahnZinssatz2; }
            set { _persAccountRecord.MahnZinssatz2 = value; }
        }

        public Double MahnZinssatz3
        {
            get { return _persAccountRecord.MahnZinssatz3; }
            set { _persAccountRecord.MahnZinssatz3 = value; }
        }

        /// <summary>
        /// Lastschrift through ZahlungsTrager are Int32 values handed through unchanged, with no
        /// cross-checks among them.
        /// </summary>
        public Int32 Lastschrift
        {
            get { return _persAccountRecord.Lastschrift; }
            set { _persAccountRecord.Lastschrift = value; }
        }

        public Int32 Verfahren
        {
            get { return _persAccountRecord.Verfahren; }
            set { _persAccountRecord.Verfahren = value; }
        }

        public Int32 MandantenBank
        {
            get { return _persAccountRecord.MandantenBank; }
            set { _persAccountRecord.MandantenBank = value; }
        }

        public Int32 ZahlungsTrager
        {
            get { return _persAccountRecord.ZahlungsTrager; }
            set { _persAccountRecord.ZahlungsTrager = value; }
        }


        //Adresse RA (ohne Angaben)

        public string AbweichendeAnredeRA
        {
            // The RA block repeats the address properties with an RA suffix and maps them to
            // separate fields on the record. Writing Strasse, for instance, leaves StrasseRA as it
            // was, so a caller must fill both blocks if both are needed.
            get { return _persAccountRecord.AbweichendeAnredeRA; }
            set { _persAccountRecord.AbweichendeAnredeRA = value; }
        }

        public string AbwZustellBezeichnung1RA
        {
            get { return _persAccountRecord.AbwZustellBezeichnung1RA; }
            set { _persAccountRecord.AbwZustellBezeichnung1RA = value; }
        }

        public string AbwZustellBezeichnung2RA
        {
            get { return _persAccountRecord.AbwZustellBezeichnung2RA; }
            set { _persAccountRecord.AbwZustellBezeichnung2RA = value; }
        }

        public string AdressArtRA
        {
            get { return _persAccountRecord.AdressArtRA; }
            set { _persAccountRecord.AdressArtRA = value; }
        }

        /// <summary>
        /// The DateTime rules above apply here too. Declaration order in this class does not matter
        /// to callers, who reach members through the interface.
        /// </summary>
        public DateTime AdresseGultigBisRA
        {
            get { return _persAccountRecord.AdresseGultigBisRA; }
            set { _persAccountRecord.AdresseGultigBisRA = value; }
        }

        public DateTime AdresseGultigVonRA
        {
            get { return _persAccountRecord.AdresseGultigVonRA; }
            set { _persAccountRecord.AdresseGultigVonRA = value; }
        }

        public string AdressZusatzRA
        {
            get { return _persAccountRecord.AdressZusatzRA; }
            set { _persAccountRecord.AdressZusatzRA = value; }
        }

        public string LandRA
        {
            get { return _persAccountRecord.LandRA; }
            set { _persAccountRecord.LandRA = value; }
        }

        public string OrtRA
        {
            get { return _persAccountRecord.OrtRA; }
            set { _persAccountRecord.OrtRA = value; }
        }

        public string PostfachRA
        {
            get { return _persAccountRecord.PostfachRA; }
            set { _persAccountRecord.PostfachRA = value; }
        }

        public string PostleitzahlRA
        {
            get { return _persAccountRecord.PostleitzahlRA; }
            set { _persAccountRecord.PostleitzahlRA = value; }
        }

        public string StrasseRA
        {
            get { return _persAccountRecord.StrasseRA; }
            set { _persAccountRecord.StrasseRA = value; }
        } //Straße/Nr

        public string VersandZusatzRA
        {
            get { return _persAccountRecord.VersandZusatzRA; }
            set { _persAccountRecord.VersandZusatzRA = value; }
        }

        public string NummerFremdsystem
        {
            get { return _persAccountRecord.NummerFremdsystem; }
            set { _persAccountRecord.NummerFremdsystem = value; }
        }

        /// <summary>
        /// IndivFeld is one string slot, used alongside AddIndivFeld and GetIndividualFeld. Those
        /// methods take no arguments and return nothing, so any value moving between this property
        /// and them has to go through the record's state, not through a call.
        /// </summary>
        public string IndivFeld
        {
            get { return _persAccountRecord.IndivFeld; }
            set { _persAccountRecord.IndivFeld = value; }
        }

        /// <summary>
        /// Forwards with no arguments and no result. An exception thrown by the record crosses the
        /// COM boundary as a failed HRESULT for the caller.
        /// </summary>
        public void AddIndivFeld()
        {
            _persAccountRecord.AddIndivFeld();
        }

        /// <summary>
        /// A COM caller gets no value back from this call. Any effect it has shows up as a change
        /// in the record's state, which the caller can then read through properties such as
        /// IndivFeld.
        /// </summary>
        public void GetIndividualFeld()
        {
            _persAccountRecord.GetIndividualFeld();
        }

        /// <summary>
        /// Takes no arguments, so any input it uses comes from state held by the record rather than
        /// from the call. An exception from the record reaches the COM caller as a failed HRESULT.
        /// </summary>
        public void AddBank()
        {
            _persAccountRecord.AddBank();
        }

        /// <summary>
        /// Returns nothing, so a COM caller sees its effect, if any, only by reading the bank
        /// properties afterwards.
        /// </summary>
        public void GetBank()
        {
            _persAccountRecord.GetBank();
        }

        #endregion
    }
}
