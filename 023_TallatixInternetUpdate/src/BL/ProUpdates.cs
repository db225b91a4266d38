/*
 * Coordinates downloads between several clients through one key, Downloadstatus in the Header
 * section of an INI-style file. A client writes "timestamp;ip" into that key while it downloads,
 * and clears it when finished. Other clients read the key and treat a fresh timestamp as another
 * download in progress. An entry that is too short or older than 24 hours is cleared and ignored.
 * DownloadLocalLdc backs up the local file and copies the server's file to a working copy; every
 * method logs its failures and returns false instead of throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Globalization;
using Valvavel.Core.Diagnostics.Logging;

namespace Tallatix.InternetUpdate.BL
{
    /// <summary>
    /// Summary description for ProUpdates.
    /// </summary>
    public class ProUpdates
    {
        public ProUpdates()
        {
        }


        private Logger logger = LogManager.GetLogger("ProUpdates");
        private string _valueName = "Downloadstatus";
        private string _sektionName = "Header";
        /// <summary>
        /// Formats a timestamp as exactly 12 characters. "hh" is the 12-hour clock, so 14:30 is
        /// written as 02:30.
        /// </summary>
        private string _dateFormat = "yyyyMMddhhmm";


        public bool IsOtherClientUpdating(string ldcfilename)
        {
            try
            {
                if (!File.Exists(ldcfilename))
                {
                    logger.Info("Pro-Server LDC {0} existiert nicht.", ldcfilename);
                    return false;
                }

                FileInfo fileInf = new FileInfo(ldcfilename);
                // Sized to the whole file, so the buffer is large enough for any single value in
                // it.
                char[] ret = new char[fileInf.Length];
                // IniFile aus ServiceAssistent kann keine string[]. von daher char[] genommen
                uint retvalue = IniFile.GetPrivateProfileString(_sektionName, _valueName, string.Empty, ret, (int)fileInf.Length, ldcfilename);

                // Anything shorter than the 12-character timestamp cannot be valid. The entry is
                // cleared and no other client counts as updating.
                if (retvalue < 12)
                {
                    //probably corrupt file, so delete value
                    IniFile.WritePrivateProfileString(_sektionName, _valueName, null, ldcfilename);

                    logger.Info("Löschen des Downloadstatus in Datei: " + ldcfilename);
                    return false;
                }
                
                // UpdateStatus des anderen Clienten holen, Datum und IP
                string updateStatus = new string(ret, 0, (int)retvalue);
                // Only the timestamp before the first semicolon is used; the address part is
                // ignored.
                string[] updateInfo = updateStatus.Split(';');

                // A timestamp that does not match the format throws; the general catch below then
                // returns false.
                DateTime dateTime = this.GetTimeStamp(updateInfo[0]);

                // An entry older than 24 hours is treated as stale and cleared. For example, a
                // stamp written 25 hours ago is removed and the method returns false.
                if (DateTime.Now > dateTime.AddHours(24.0))
                {
                    // veraltete Info, alle Downloads sollten auch abgebrochen sein wenn System noch nicht resettet wurde
                    IniFile.WritePrivateProfileString(_sektionName, _valueName, null, ldcfilename);

                    logger.Info("Löschen des Downloadstatus in Datei: " + ldcfilename);
                    return false;
                }
                return true;
            }
            catch (FileNotFoundException ex)
            {
                logger.Warn("Es konnte die LDC-Datei auf dem Pro-Server nicht gefunden werden. Wahrscheinlich handelt es sich um eine Einzelplatzinstallation.");
                logger.Warn(ex.Message);
                logger.Warn(ex.StackTrace);
                return false;
            }
            catch (Exception ex)
            {
                logger.Warn("Fehler beim Auslesen der LDC-Datei auf dem Pro-Server");
                logger.Warn(ex.Message);
                logger.Warn(ex.StackTrace);
                return false;
            }
           
        }

        public bool SetUpdateStatus(string localurlldc)
        {
            try
            {
                string hostname = Dns.GetHostName();
                // Uses the first address resolved for the local host name to identify this client
                // in the entry.
                IPAddress ipaddress = Dns.Resolve(hostname).AddressList[0];
                string ip = ipaddress.ToString();
                string datetime = DateTime.Now.ToString(_dateFormat, CultureInfo.InvariantCulture);

                // Written as timestamp, semicolon, address, which is the layout
                // IsOtherClientUpdating splits.
                string updateinfos = datetime + ";" + ip;

                IniFile.WritePrivateProfileString(_sektionName, _valueName, updateinfos, localurlldc);
                return true;
            }
            catch (Exception ex)
            {
                logger.Warn("Fehler beim Schreiben des Downloadstatus in Pro Server LDC. Datei: " + localurlldc);
                logger.Warn(ex.Message);
                logger.Warn(ex.StackTrace);
                return false;
            }
        }

        public bool ResetUpdateStatus(string localurlldc)
        {
            try
            {
                // Writing null as the value clears the status key, in the same way the stale-entry
                // cases above do.
                IniFile.WritePrivateProfileString(_sektionName, _valueName, null, localurlldc);
                return true;
            }
            catch (Exception ex)
            {
                logger.Warn("Fehler beim Zurücksetzen des Downloadstatus in Pro Server LDC. Datei: " + localurlldc);
                logger.Warn(ex.Message);
                logger.Warn(ex.StackTrace);
                return false;
            }
        }

        public bool DownloadLocalLdc(string serverldc, string localldc, string copyldc, string backupldc)
        {
            try
            {
                // Makes sure the backup's folder exists before anything is copied.
                FileInfo tempFileInfo = new FileInfo(backupldc);
                if (!Directory.Exists(tempFileInfo.DirectoryName))
                {
                    Directory.CreateDirectory(tempFileInfo.DirectoryName);
                }
                FileAttributes fileAttributes = File.GetAttributes(localldc);
                if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    // The read-only flag is cleared on the local file before the copy; both copies
                    // overwrite existing targets.
                    File.SetAttributes(localldc, fileAttributes & ~FileAttributes.ReadOnly);
                }
                File.Copy(localldc, backupldc, true);
                // The local file is backed up first, and only then is the server file copied to
                // the working copy; a failure at either step returns false.
                File.Copy(serverldc, copyldc, true);
                return true;
            }
            catch (Exception ex)
            {
                logger.Warn("Beim Kopieren der LDC vom Pro Server ist ein Fehler aufgetreten. Datei: " + serverldc);
                logger.Warn(ex.Message);
                logger.Warn(ex.StackTrace);
                return false;
            }
        }

        private DateTime GetTimeStamp(string datetime)
        {
            // Parsing must use the same format and culture as SetUpdateStatus, or valid entries
            // would fail to parse.
            return DateTime.ParseExact(datetime, _dateFormat, CultureInfo.InvariantCulture);
        }

        private IPAddress GetTimeStampIP(string ip)
        {
            return IPAddress.Parse(ip);
        }
    }
}
