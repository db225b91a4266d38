/*
 * Extracts every file of a zip archive into a directory with the CDUnZipNET component, keeping the
 * folder structure and overwriting existing files without prompts. The component's major status
 * callbacks are passed on as Progress events, tagged with the item given to the constructor.
 */
using System.IO;
using System;

namespace Tallatix.InternetUpdate.BL.SpecialServices
{
	/// <summary>
	/// FileUnzipper is responsible for unzipping downloaded files.
	/// </summary>
	public class FileUnzipper
	{
		private IDownloadItem _item;

		public FileUnzipper(IDownloadItem item)
		{
            _item = item;
		}

        public delegate void ProgressHandler(IDownloadItem item, int percent);

        public event ProgressHandler  Progress;

        public void UnzipFile(string zipFileFullName, string destinationDir)
        {
            using (CDUnZipNET duzn = new CDUnZipNET())
            {

                // Checked inside the using block, so the component is still disposed when this
                // throws.
                if (String.IsNullOrEmpty(destinationDir))
                {
                    throw new ArgumentException("UnzipFile: Destination Directory muss gesetzt sein.");
                }

                duzn.ZIPFile = zipFileFullName;
                duzn.Filespec = "*.*";
                duzn.OverwriteFlag = true;
                duzn.AllQuiet = true;
                duzn.QuietFlag = true;
                // Adds a trailing separator when one is missing; on Windows, C:\Temp becomes
                // C:\Temp\.
                if (destinationDir[destinationDir.Length - 1] != Path.DirectorySeparatorChar)
                {
                    destinationDir = destinationDir + Path.DirectorySeparatorChar;
                }
                duzn.Destination = destinationDir;
                duzn.RecurseFlag = true;
                duzn.UnzipSubOptions |= CDUnZipNET.UNZIPSUBOPTION.UNZIPSO_DIR_STRUCT_ASIS;
                duzn.MessageCallbackFlag = true;
                duzn.MajorStatusFlag = true;
                duzn.MinorStatusFlag = true;
                duzn.UnZipMinorStatus += new CDUnZipNET.OnUnZipMinorStatus(_duzn_UnZipMinorStatus);
                duzn.UnZipMajorStatus += new CDUnZipNET.OnUnZipMajorStatus(_duzn_UnZipMajorStatus);

                // Assigning ActionDZ runs the extraction, and the error code is read right after
                // it. Any result other than UNZ_OK becomes an ApplicationException carrying the
                // matching message.
                duzn.ActionDZ = CDUnZipNET.DUZACTION.DUZACTION_UNZIP_ALL;
                if (duzn.ErrorCode != CDUnZipNET.UNZIPRESPONSE.UNZ_OK)
                {
                    string errorMessage = UnzipErrors.GetErrorMessage(duzn.ErrorCode);
                    throw new ApplicationException(errorMessage);
                }
            } 

        }

        /// <summary>
        /// Writing 0 to bCancel lets extraction continue. The percent is forwarded only when
        /// Progress has subscribers.
        /// </summary>
        private void _duzn_UnZipMajorStatus(string itemName, int percent, ref int bCancel)
        {
            bCancel = 0;
            if (Progress != null)
            {
                Progress(_item, percent);
            }
        }

        /// <summary>
        /// Minor status is acknowledged the same way but not reported.
        /// </summary>
        private void _duzn_UnZipMinorStatus(string itemName, int percent, ref int bCancel)
        {
            bCancel = 0;
        }

	}
}
