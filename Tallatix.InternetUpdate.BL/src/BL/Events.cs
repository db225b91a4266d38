/*
 * Delegate types for update events. The progress, completion, error, availability and installation
 * handlers carry an EventArgs subclass, while the three batch-boundary handlers pass only the
 * sender.
 */
namespace Tallatix.InternetUpdate.BL {

  public delegate void DownloadModifiedHandler(object sender, DownloadModifiedEventArgs e);

  public delegate void DownloadCompleteHandler(object sender, DownloadCompleteEventArgs e);

  public delegate void DownloadErrorHandler(object sender, DownloadErrorEventArgs e);

  public delegate void UpdatesAvailableHandler(object sender, UpdatesAvailableEventArgs e);

  public delegate void BeforeDownloadsStartedHandler(object sender);

  public delegate void LastDownloadCompleteHandler(object sender);

  public delegate void AfterLastDownloadHandler(object sender);

  public delegate void AfterLastInstallationHandler(object sender, AfterLastInstallationEventArgs e);
}
