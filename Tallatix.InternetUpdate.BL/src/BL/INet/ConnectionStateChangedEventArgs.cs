using System;

namespace Tallatix.InternetUpdate.BL.INet
{
    /// <summary>
    /// A container for the state of the Internet connection. It is passed as an event argument within the ConnectionStateChange event.
    /// </summary>
    /// <example>
    /// SampleEvent (object Sender, ConnectionStateChangedEventArgs ec)
    /// {
    ///     string state = ec.ConnectionState.ToString();
    /// }
    /// </example>
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        private eConnectionState _connectionState;

        /// <summary>
        /// Read-only, so the state cannot change after the event is raised.
        /// </summary>
        public eConnectionState ConnectionState
        {
            get { return _connectionState; }
        }

        /// <summary>
        /// Constructor of ConnectionStateChangedEventArgs.
        /// </summary>
        public ConnectionStateChangedEventArgs(eConnectionState connectionState)
        {
            _connectionState = connectionState;
        }
    }
}
