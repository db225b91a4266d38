/*
 * Exposes file conversion to COM callers; each ConvertDataFile call builds a new DatevConverter,
 * keeps it in _datevConvert and forwards the call, so no converter carries over between calls.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Common.Datev.ImExport.Interop
{
    [ComVisible(true)]
    [ProgId("LannetraDatev.DatevConverter")]
    [Guid("EC332672-E047-41F9-9E0C-413347FC0F1C")]
    public class DatevConverterCom : IDatevConverter
    {
        private DatevConverter _datevConvert;

        public void ConvertDataFile()
        {
            _datevConvert = new DatevConverter();

            _datevConvert.ConvertDataFile();

        }
        
        
    }



}
