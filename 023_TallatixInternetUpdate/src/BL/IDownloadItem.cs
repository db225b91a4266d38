using System;
using String = System.String;

namespace Tallatix.InternetUpdate.BL
{
	/// <summary>
	/// Represents an update file that can be downloaded and installed.
	/// </summary>
	public interface IDownloadItem
	{
        string FullName { get; }
        string ErrorText { get; set; }
        string GetStringValue(String name);
        Boolean Direct { get; }

        /// <summary>
        /// A defaulted value is NotChecked, the enum's zero member.
        /// </summary>
        eSignatureCheckResult SignatureCheckResult { get; set; }
            
        LDCDownloadItem LDCItem { get; }
		
        String CloseApp { get; }
		String Section { get; }
		String DownloadPath { get; }
		String Url { get; }
		String DestinationPath { get; }
		String LDCFilename { get; }
		String Filename { get; }
		String Name { get; }
		/// <summary>
		/// Unique ID is a combination of section, url, destinationpath.
		/// </summary>
		String UniqID { get; }
		String Description  { get; }
		String Product { get; }
		Int32 Size { get; }
		
		/// <summary>
		/// State is read-only here and changes only through SetState. Because the type is a flags
		/// enum, the value may hold combined bits.
		/// </summary>
		DOWNLOAD_ITEM_STATE State { get; }
		String InfoFile { get; }

        int DateVer { get; set; }
        /// <summary>
        /// The two Base64 values back separate checks: a failed signature gives SignatureFail and a
        /// failed digest comparison gives HashFail.
        /// </summary>
        string SignatureBase64 { get; set; }
        string DigestValueBase64 { get; set; }

		void SetState( DOWNLOAD_ITEM_STATE state );
		Boolean IsProItem();
	}
}
