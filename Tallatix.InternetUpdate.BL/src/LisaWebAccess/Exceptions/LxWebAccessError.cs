namespace Tallatix.InternetUpdate.LisaWebAccess.Exceptions
{
	/// <summary>
	/// Specefies errors codes that can be returned by an WebAccessException exception.
	/// </summary>
	public enum LxWebAccessError
	{
		/// <summary>
		/// Indicates the beginning of the InternetApi HRESULT range.
		/// </summary>
		ErrorBase = unchecked((int) (0x80040200)),
		/// <summary>
		///		The service provider could not be located. 
		/// </summary>
		HostNotFound = ErrorBase + 1, 
		/// <summary>
		/// The service provider is not available at the moment. 
		/// </summary>
		UnableToConnect = ErrorBase + 2, 
		/// <summary>
		///  The service provider indicated the end of the HTTP headers section 
		/// before the complete HTTP header was received from the service provider.
		/// </summary>
		PrematureEndOfResponse = ErrorBase + 3, 
		/// <summary>
		///  User credentials invalid.
		/// </summary>
		AuthorizationFailed = ErrorBase + 4, 
		/// <summary>
		///		The URL is not valid. 
		/// </summary>
		InvalidUrl = ErrorBase + 5, 
		/// <summary>
		///		The HTTP method is not supported.
		/// </summary>
		HttpMethodNotSupported = ErrorBase + 6, 
		/// <summary>
		/// The changes to the proxy settings have not been committed. 
		/// </summary>
		PropertyEditingDisabled = ErrorBase + 7, 
		/// <summary>
		/// RAS connecting canceled.
		/// </summary>
		RasConnectingCanceled = ErrorBase + 8, 
		/// <summary>
		/// Error establishing a RAS connection.
		/// </summary>
		RasConnectFailed = ErrorBase + 9, 
		/// <summary>
		/// Error disconnecting a RAS connection.
		/// </summary>
		RasDisconnectFailed = ErrorBase + 10, 
		/// <summary>
		/// Could not find the URL of a .pac proxy file. 
		/// </summary>
		WPADLocationNotFound = ErrorBase + 11, 
		/// <summary>
		/// Error downloading pac proxy file.
		/// </summary>
		WPADDownloadFailed = ErrorBase + 12, 
		/// <summary>
		/// The proxy file does not have a valid format.
		/// </summary>
		WPADWrongFormat = ErrorBase + 13, 
		/// <summary>
		/// The JavaScript file could not be located. 
		/// </summary>
		ProxyScriptNotFound = ErrorBase + 14, 
		/// <summary>
		/// The JavaScript file does not have a valid format.
		/// </summary>
		ProxyScriptWrongFormat = ErrorBase + 15, 
		/// <summary>
		/// Error occoured while processing LXWEBACC.CFG.
		/// </summary>
		ConfigFileParsingError = ErrorBase + 16, 
		/// <summary>
		/// The stream does not support writing.
		/// </summary>
		StreamReadOnly = ErrorBase + 17, 
		/// <summary>
		/// The stream does not support reading.
		/// </summary>
		StreamWriteOnly = ErrorBase + 18, 
		/// <summary>
		/// ErrorBase is 0x80040200 forced unchecked into int, which makes it negative
		/// (-2147220992), an HRESULT with the failure bit set. Each code is ErrorBase plus n, so
		/// this one is 0x80040213; cast to uint to see the hex form. New codes go after
		/// FileIncomplete (ErrorBase + 22) so existing values stay put.
		/// </summary>
		UnableToDecompressGzip = ErrorBase + 19,
		/// <summary>
		/// Unable to load DLL.
		/// </summary>
		UnableToLoadDLL = ErrorBase + 20,
		/// <summary>
		/// The creation of new connection was not possible.
		/// </summary>
		UnableToCreateConnection = ErrorBase + 21,
		/// <summary>
		/// A file was only partily recieved because the connection was lost.
		/// </summary>
		FileIncomplete = ErrorBase + 22
		
	}
}
