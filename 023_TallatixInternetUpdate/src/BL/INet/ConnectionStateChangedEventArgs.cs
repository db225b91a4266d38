using System;

namespace Tallatix.InternetUpdate.BL.INet
{
	/// <summary>
	/// Enthält den geänderten Status.
	/// </summary>
	public class ConnectionStateChangedEventArgs : EventArgs
	{
		// Connection State
		private eConnectionState _connectionState;

		// Getter für die Property
		public eConnectionState ConnectionState
		{
			get
			{
				return _connectionState;
			}
		}

		/// <summary>
		/// The state is fixed at construction; there is no setter, so handlers all see the same
		/// value.
		/// </summary>
		public ConnectionStateChangedEventArgs(eConnectionState connectionState)
		{
			_connectionState = connectionState;
		}
	}
}
