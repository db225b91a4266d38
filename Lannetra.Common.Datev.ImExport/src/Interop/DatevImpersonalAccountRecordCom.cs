/*
 * Exposes a DatevImpersonalAccountRecord to COM clients under a fixed ProgId and Guid. Konto and
 * KontenBeschriftung read and write straight through to the wrapped record, with no validation or
 * conversion.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Common.Datev.ImExport.Interop
{
    [ComVisible(true)]
    [ProgId("LannetraDatev.DatevImpersonalAccountRecord")]
    [Guid("A89650FA-1CE3-4EF1-90CF-E3609C1575E9")]
    public class DatevImpersonalAccountRecordCom : IDatevImpersonalAccountRecord
    {
        /// <summary>
        /// Both properties go through this field. It is assigned only in the constructors, so a
        /// wrapper stays tied to one record for its whole life.
        /// </summary>
        private DatevImpersonalAccountRecord _impersAccountRecord;

        public DatevImpersonalAccountRecordCom()
        {
            _impersAccountRecord = new DatevImpersonalAccountRecord();
        }

        public DatevImpersonalAccountRecordCom(DatevImpersonalAccountRecord impersAccountRecord)
        {
            _impersAccountRecord = impersAccountRecord;
        }

        #region IDatevImpersonalAccountRecord Members

        public int Konto
        {
            get { return _impersAccountRecord.Konto; }
            set { _impersAccountRecord.Konto = value; }
        }

        public string KontenBeschriftung
        {
            get { return _impersAccountRecord.KontenBeschriftung; }
            set { _impersAccountRecord.KontenBeschriftung = value; }
        }

        #endregion
    }
}
