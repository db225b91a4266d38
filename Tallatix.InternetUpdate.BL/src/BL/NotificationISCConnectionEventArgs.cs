using System;

namespace Tallatix.InternetUpdate.BL
{

	/// <summary>
	/// NotificationISCConnectionHandler class.
	/// </summary>
	public delegate void NotificationISCConnectionHandler(object sender, NotificationISCConnectionEventArgs e);

	/// <summary>
    /// Events that are raised by the updater itself or fired via the IDownloadManager.
    /// </summary>
  	public class NotificationISCConnectionEventArgs : EventArgs
	{
		/// <summary>
		/// Weather or not the notification element should indicate a connection error.
		/// </summary>
        public bool ConnectionErrorSignaled { get; private set; }

		/// <summary>
		/// The message that is to be displayed in the notification pane indicating a connection problem.
		/// </summary>
        public string ConnectionErrorMessage { get; private set; }


		/// <summary>
		/// Initializes an instance of the NotificationISCConnectionEventArgs class.
		/// </summary>
		/// <param name="connectionError">
        /// Weather or not the notification element should indicate a connection error.
        /// </param>
		/// <param name="errorMessage">
		/// The message that is to be displayed in the notification pane indicating a connection problem.
		/// </param>
        public NotificationISCConnectionEventArgs(bool connectionError, string errorMessage)
            : base()
		{
            // The setters are private, so the values are fixed at construction.
            this.ConnectionErrorSignaled = connectionError;
            this.ConnectionErrorMessage = errorMessage;
		}
  	}
}
