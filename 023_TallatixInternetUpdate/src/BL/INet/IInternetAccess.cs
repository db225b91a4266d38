using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL;

namespace Tallatix.InternetUpdate.BL.INet
{
	/// <summary>
	/// The interface represents the http communication to a predefined URL.
	/// </summary>
	public interface IInternetAccess
	{
		/// <summary>
		/// Downloads a file.
		/// </summary>
		/// <param name="url">The url to request.</param>
		/// <param name="fileName">The destination path and filename.</param>
		/// <param name="manualMode">True for manual mode. User can see all error messages.</param>
		void DownloadFile( string url, string fileName, IContextMode manualMode );
	}
}
