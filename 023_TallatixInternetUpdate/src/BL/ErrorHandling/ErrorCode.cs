namespace Tallatix.InternetUpdate.BL.ErrorHandling
{
	/// <summary>
	///		Defines the ErrorCodes for the InternetUpdate Component.
	/// </summary>
	public enum ErrorCode
	{
		/// <summary>
		/// Members are numbered implicitly from 0, so none is 0, GeneralError is 1 and ErrorAccess
		/// is 2. Inserting a member shifts every later value.
		/// </summary>
		none,
		GeneralError,
		///<remarks>
		/// Zugriffsfehler beim verzeichnischzugriff
		/// </remarks>
		ErrorAccess,
		///<summary>
		/// Das Laden des Updatepakkages ist fehlgeschlagen
		/// </summary>
		///<remarks>
		/// The Error occurs when the LDC-File couldn't be loader properly.
		/// The Error Message is in {0}
		/// </remarks>
		PackageNotFound,
		///<summary>
		/// Die Verbindung zu BITS konnte nicht aufgebaut werden
		/// </summary>
		///<remarks>
		/// The Error occurs when the LXBITS Downloadprocess couldn't been started
		/// The Error Message is in {0}
		/// </remarks>
		CouldNotStartBitsDownload,
		///<summary>
		/// Die XML Dateien konnten in der Datei {0} nicht zusammengeführt werden.
		/// </summary>
		///<remarks>
		/// Diese Fehlermeldung tritt auf wenn die Zusammenführung der XML
		/// LocalDownload.Xml und ServerDownload.xml wegen inkompatibler Versionen fehlschlägt.
		/// </remarks>
		MergeError,
		WebExceptionError,
		GeneralDownloadError,
		CoundNotFindUpdates,
		CoundNotLoadLDCList,
		GeneralCoundNotLoadLDCList,
		CouldNotDetermineUpdates,
		CouldNotStartDownload,
		DownloadThreadDownloadError,
		ErrorInternetThread,
		LxBitsStartDownloadError,
		InstallListError,
		LxWebAccessDownloadError,
		PiaDownloadThreadError,
		LxIntUpdRegEntry,
		ConfigFileInvalid,
		LxIntUpdMissing,
		DownloadThreadError,
		DownloadThreadError2,
		FeedManagerXmlException,
		FeedManagerException,
		ConditionalGet,
		InstallationGenerateXML,
		DiagnosticsMessage,
		FeedBack,
		ErrorNoWebAccess,
        /// <summary>
        /// Last member, value 31. Append new codes after it to keep existing values.
        /// </summary>
        LDCProcessingError
	}
}
