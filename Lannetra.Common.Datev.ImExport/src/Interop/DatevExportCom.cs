/*
 * Exposes DATEV export to COM under a fixed ProgId. Initialize maps an integer to a format and
 * creates the DatevExport instance; every other method forwards to that instance. Each of those
 * methods throws InvalidOperationException until Initialize has succeeded. Calling Initialize
 * again replaces the instance, so anything added before is no longer reachable through this
 * object.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Lannetra.Common.Datev.ImExport.Interop
{
    [Guid("2E3AF4EA-70A5-4A81-8D88-8666981BC1B5")]
    [ProgId("LannetraDatev.DatevExport")]
    [ComVisible(true)]
    public class DatevExportCom:IDatevExport
    {
        /// <summary>
        /// Null until Initialize succeeds, and replaced on each later successful call.
        /// </summary>
        private DatevExport _datevExport;

        /// <summary>
        /// Maps 0 to Obe, 1 to Kne and 2 to Ascii. Any other value throws before the assignment, so
        /// an earlier instance stays in place.
        /// </summary>
        public void Initialize(int format)
        {
            switch (format)
            {
                case 0:
                    _datevExport = new DatevExport(DatevFormat.Obe);
                    break;
                case 1:
                    _datevExport = new DatevExport(DatevFormat.Kne);
                    break;
                case 2:
                    _datevExport = new DatevExport(DatevFormat.Ascii);
                    break;
                default:
                    // The message lists KNE before OBE, but the numbers are 0 for OBE and 1 for
                    // KNE.
                    throw new InvalidOperationException("Invalid export format! Available formats: KNE/OBE/ASCII");
            }
        }

        public void AddHeader(IDatevHeader header)
        {
            if (_datevExport == null)
            {
                throw new InvalidOperationException("Initialize method must be called first!");
            }

            _datevExport.AddHeader(header);
        }

        public void AddAccount(IDatevPersonalAccountRecord accountRecord)
        {
            if (_datevExport == null)
            {
                throw new InvalidOperationException("Initialize method must be called first!");
            }

            _datevExport.AddAccount(accountRecord);
        }

        public void AddImpersonalAccount(IDatevImpersonalAccountRecord impersonalAccountRecord)
        {
            if (_datevExport == null)
            {
                throw new InvalidOperationException("Initialize method must be called first!");
            }

            _datevExport.AddImpersonalAccount(impersonalAccountRecord);
        }

        public void AddBooking(IDatevBookingRecord bookingRecord)
        {
            if (_datevExport == null)
            {
                throw new InvalidOperationException("Initialize method must be called first!");
            }

            _datevExport.AddBooking(bookingRecord);
        }

        public void Save(string dataPath)
        {
            if (_datevExport == null)
            {
                throw new InvalidOperationException("Initialize method must be called first!");
            }

            _datevExport.Save(dataPath);
        }

        /// <summary>
        /// Forwards the category number unchanged and returns the name DatevExport produces.
        /// </summary>
        public string GenerateFilename(int category)
        {
            if (_datevExport == null)
            {
                throw new InvalidOperationException("Initialize method must be called first!");
            }

            return _datevExport.GenerateFilename(category);
        }
    }
}
