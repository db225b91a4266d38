/*
 * Declares the delegate signatures for the download-complete, connection-notification and
 * updates-available events.
 */
namespace Tallatix.InternetUpdate.BL
{
    public delegate void LastDownloadCompleteHandler(object sender);
    public delegate void NotificationISCConnectionHandler(object sender, NotificationISCConnectionEventArgs e);
    public delegate void UpdatesAvailableHandler(object sender, UpdatesAvailableEventArgs e);
}
