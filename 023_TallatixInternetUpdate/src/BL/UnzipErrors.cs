/*
 * Extracts a ZIP archive into a folder through an external unzip component and reports its
 * progress to subscribers. UnzipErrors turns the component's response codes into English messages,
 * and codes it does not list give an empty string. FileUnzipper sets up the component to extract
 * every entry, including subfolders, overwriting existing files without prompting. It then starts
 * the extraction and throws ApplicationException with the mapped message when the result is not
 * OK. Major progress events are passed to the Progress event along with the object given to the
 * constructor.
 */
using System;
using CDUnZipNET;

namespace Tallatix.InternetUpdate.BL
{
    class UnzipErrors
    {
        /// <summary>
        /// Any code not listed in the switch returns an empty string, so the exception message can
        /// be empty.
        /// </summary>
        public static string GetErrorMessage(UNZIPRESPONSE errorCode)
        {
            switch (errorCode)
            {
                case UNZIPRESPONSE.UZR_OK:
                    return "Successful operation";
                case UNZIPRESPONSE.UZR_EOF:
                    return "Unexpected end of ZIP file";
                case UNZIPRESPONSE.UZR_BADZIPFILE:
                    return "ZIP file structure invalid";
                case UNZIPRESPONSE.UZR_NOMEM:
                    return "Out of memory";
                case UNZIPRESPONSE.UZR_NOMEM2:
                    return "Out of memory";
                case UNZIPRESPONSE.UZR_NOFILE:
                    return "File not found";
                case UNZIPRESPONSE.UZR_NOTHING:
                    return "No files to test, extract, etc.";
                case UNZIPRESPONSE.UZR_TARGETSELF:
                    return "This error occurs when you specify a Destination that is the same as the drive on which the ZIP file is located.";
                case UNZIPRESPONSE.UZR_OOBAND:
                    return "Index out of bounds";
                case UNZIPRESPONSE.UZR_FILEOPEN:
                    return "Error creating output file";
                case UNZIPRESPONSE.UZR_ZIPOPEN:
                    return "Error opening archive";
                case UNZIPRESPONSE.UZR_BADCRC:
                    return "Bad CRC";
                case UNZIPRESPONSE.UZR_CANCELLED:
                    return "Application canceled operation";
                case UNZIPRESPONSE.UZR_ENCRYPTSKIPPED:
                    return "File skipped, encrypted";
                case UNZIPRESPONSE.UZR_FMTSKIPPED:
                    return "File skipped, unknown compression method";
                case UNZIPRESPONSE.UZR_PASSWORD:
                    return "Bad or missing decrypt code";
                case UNZIPRESPONSE.UZR_BUSY:
                    return "Busy, can't enter now";
                case UNZIPRESPONSE.UZR_INVALID_VOL:
                    return "Can't extract a Volume ID item";
                case UNZIPRESPONSE.UZR_BAD_COMMAND:
                    return "Bad command structure";
                case UNZIPRESPONSE.UZR_SKIP:
                    return "Operation canceled";
                case UNZIPRESPONSE.UZR_IGNORE:
                    return "Operation skipped";
                case UNZIPRESPONSE.UZR_DISKFULL:
                    return "Disk full";   
                default:
                    return "";
            }
        }
    }

    public class FileUnzipper
    {
        private CDUnZipNET.CDUnZipNET _duzn = new CDUnZipNET.CDUnZipNET();
        /// <summary>
        /// Passed back unchanged with every Progress event, so subscribers can tell which job is
        /// reporting.
        /// </summary>
        private object _dataObject;

        /// <summary>
        /// Subscribers set cancel to a non-zero value to ask the component to stop; it starts at 0
        /// for each event.
        /// </summary>
        public delegate void ProgressHandler(object dataObject, int percent, ref int cancel);
        public event ProgressHandler Progress;

        public FileUnzipper(object dataObject)
        {
            _dataObject = dataObject;
        }

        /// <summary>
        /// Entpackt alle Dateien aus der References Archiv heraus
        /// </summary>
        /// <param name="zipFileFullName"></param>
        /// <param name="destinationDir"></param>
        public void UnzipFile(string zipFileFullName, string destinationDir)
        {
            // Checked first because the separator test below reads the last character of the
            // string.
            if (string.IsNullOrEmpty(destinationDir))
                throw new ArgumentException("UnzipFile: Destination Directory muss gesetzt sein.");


            _duzn.ZIPFile = zipFileFullName;
            // Die Referenz-Datei entpacken
            _duzn.Filespec = "*.*";
            _duzn.OverwriteFlag = true;
            _duzn.AllQuiet = true;
            _duzn.QuietFlag = true;
            // Makes the destination end with a separator, so "C:\Temp" becomes "C:\Temp\".
            if (destinationDir[destinationDir.Length - 1] != System.IO.Path.DirectorySeparatorChar)
                destinationDir = destinationDir + System.IO.Path.DirectorySeparatorChar;
            _duzn.Destination = destinationDir;
            _duzn.RecurseFlag = true;
            _duzn.UnzipSubOptions |= UNZIPSUBOPTION.UZO_NEWERCOPY; // nur von referenz entpacken, lokale Datei kann neuer sein.
            _duzn.MessageCallbackFlag = true;
            _duzn.MajorStatusFlag = true;
            _duzn.MinorStatusFlag = true;
            // Both handlers are attached before the action is started, so progress from the start
            // of the extraction reaches them.
            _duzn.UnZipMinorStatus += new CDUnZipNET.CDUnZipNET.OnUnZipMinorStatus(_duzn_UnZipMinorStatus);
            _duzn.UnZipMajorStatus += new CDUnZipNET.CDUnZipNET.OnUnZipMajorStatus(_duzn_UnZipMajorStatus);

            // und los
            _duzn.ActionDZ = CDUnZipNET.DUZACTION.DZA_UNZIP;

            // Assigning the action above runs the extraction, and the error code is read right
            // afterwards.
            if (_duzn.ErrorCode != CDUnZipNET.UNZIPRESPONSE.UZR_OK)
            {
                string errMsg = UnzipErrors.GetErrorMessage(_duzn.ErrorCode);
                throw new ApplicationException(errMsg);
            }
        }

        void _duzn_UnZipMajorStatus(string ItemName, int percent, ref int bCancel)
        {
            // Reset so that, with no subscriber or one that leaves cancel alone, the extraction
            // continues.
            bCancel = 0;
            if (Progress != null)
            {
                // The subscriber's value of bCancel is passed back to the component through the
                // ref parameter.
                Progress(_dataObject, percent, ref bCancel);
            }
        }

        void _duzn_UnZipMinorStatus(string ItemName, int percent, ref int bCancel)
        {
            // Minor status events never raise Progress and always let the extraction continue.
            bCancel = 0;
        }
    }
}
