using Tallatix.Lisa.Interfaces;

namespace Tallatix.InternetUpdate.BL.INet
{
  /// <summary>
  /// Handler for connection state changes, reported as eConnectionState values.
  /// </summary>
  public delegate void ConnectionStateChangedHandler(object sender, ConnectionStateChangedEventArgs e);

  public interface IInternetAccess
  {
    /// <summary>
    /// Downloads the file.
    /// </summary>
    /// <param name="url">The url.</param>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="manualMode">The manual mode.</param>
    void DownloadFile(string url, string fileName, IContextMode manualMode);
  }

  /// <summary>
  /// The values are 0, 1, 2 and 4, so 3 belongs to no named member. Compare states for equality and
  /// do not treat them as an ordered scale.
  /// </summary>
  public enum eConnectionState : int
  {
    NotConnected = 0,
    Connected = 1,
    ServerStatusOK = 2,
    ServerStatusOverloaded = 4
  }
}
