/*
 * Loads feed descriptions from "*.feed" files, downloads the feeds they point to, and turns
 * downloaded RSS news into an in-memory list of news items whose read and hidden state is kept in
 * small per-feed XML files under the user's application data folder. LoadFeedList or
 * LoadFeedInfoForProductId fill the feed list first; CheckForNews and DownloadFeeds then fetch
 * each feed with conditional HTTP requests, cache linked files, unzip archives and rebuild the
 * news list with UpdateNewsList. MarkItemAsRead and MarkItemAsUnread change the in-memory items
 * and their stored state, then raise NewsStateChanged, while a download pass raises FeedModified.
 * Callers must load the feed list before downloading or building news, because every later step
 * iterates the feed list.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.INet;
using Tallatix.InternetUpdate.BL.Lisa;
using Hmg.Core.Diagnostics.Logging;
using System.Diagnostics;
using LxInfoService.General;


namespace Tallatix.InternetUpdate.BL.Marketing
{
    /// <summary>
    /// Holds two lists: feed descriptors, which are only appended to, and news items, which
    /// UpdateNewsList rebuilds. Instance exposes one shared object, but the constructor is public,
    /// so any other instance keeps its own separate lists.
    /// </summary>
    public class FeedManager : IFeedManager
    {
        #region Fields (8) 

        /// <summary>
        /// Feed descriptors appended by LoadFeedInfoFile, one per LxFeed or LxContextHelp node.
        /// Nothing here removes or deduplicates them, so loading the same feed file twice adds its
        /// items twice.
        /// </summary>
        private readonly List<IFeedItem> _feedItems;
        /// <summary>
        /// News list rebuilt by UpdateNewsList; GetNewsList hands out copies of it, but the items
        /// themselves are shared.
        /// </summary>
        private readonly List<INewsItem> _news = new List<INewsItem>();
        /// <summary>
        /// The false argument turns off user overrides, so parsing uses the fixed de-DE
        /// day-month-year rules and not the user's customised regional settings.
        /// </summary>
        private readonly CultureInfo _exactGermanCulture =
            new CultureInfo("de-DE", false);
        private static readonly Hmg.Core.Diagnostics.Logging.Logger logger = Hmg.Core.Diagnostics.Logging.LogManager.GetLogger("FeedManager");
        private static readonly IFeedManager _instance = new FeedManager();
        /// <summary>
        /// Gates the message boxes shown while loading feed files and by ShowErrorMessage; logging
        /// happens whatever its value.
        /// </summary>
        private bool _showErrors = true;

        private class Constants
        {
            /// <summary>
            /// Combined with the per-user ApplicationData folder in GetRssConfigPath to form the
            /// folder holding the read/hidden state files of news feeds.
            /// </summary>
            public const string RssConfigSubPath = @"Tallatix\Gemeinsame Dateien\UpdateManager";
        }

        #endregion Fields 

        #region Events (2) 

        public event FeedModifiedHandler FeedModified;
        public event EventHandler NewsStateChanged;

        #endregion Events 

        #region Constructors (1) 

        public FeedManager()
        {
            _feedItems = new List<IFeedItem>();
        }

        #endregion Constructors 

        #region Properties (4) 

        public bool ShowErrors
        {
            get { return _showErrors; }

            set { _showErrors = value; }
        }

        public static IFeedManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Counts only what the last UpdateNewsList produced; it does not reread any files.
        /// </summary>
        public int MessagesCount
        {
            get
            {
                var res = 0;
                if (_news != null)
                    res = _news.Count;
                return res;
            }
        }

        public List<IFeedItem> FeedItems
        {
            get { return _feedItems; }
        }

        /// <summary>
        /// Items share their IsRead flag with the copies handed out by GetNewsList, so
        /// MarkItemAsRead and MarkItemAsUnread change this count at once, before any file is
        /// written.
        /// </summary>
        public int UnreadMessagesCount
        {
            get
            {
                var res = 0;
                if (_news != null)
                {
                    foreach (INewsItem item in _news)
                    {
                        if (!item.IsRead)
                            res++;
                    }
                }
                return res;
            }
        }

        #endregion Properties 

        #region Methods (33) 

        // Protected Methods (1) 

        protected void OnFeedModified(FeedModifiedEventArgs e)
        {
            // Raised once at the end of every download pass by DownloadFeeds, whether or not any
            // feed changed.
            if (FeedModified != null)
            {
                FeedModified(this, e);
            }
        }

        protected void OnStateChanged()
        {
            // Copying the delegate first keeps a handler that unsubscribes between the null check
            // and the call from causing a NullReferenceException.
            var handler = NewsStateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        // Public Methods (22) 

        private static XmlDocument SecureLoadXml(String fileName)
        {
            // Returns null when the file is missing or cannot be read. A file that is not
            // well-formed XML is deleted, so a later load finds no file rather than failing again;
            // LoadFeedInfoFile recreates missing state files for news feeds on the next load.
            try
            {
                if (File.Exists(fileName))
                {
                    var doc = new XmlDocument();
                    doc.Load(fileName);
                    return doc;
                }
            }
            catch (XmlException)
            {
                try
                {
                    File.Delete(fileName);
                }
                catch (Exception ex)
                {
                    if (Error.IsCriticalException(ex))
                        throw;
                }
            }
            catch (Exception ex)
            {
                if (Error.IsCriticalException(ex))
                    throw;
                // Other read errors leave the file in place and are only logged; null is still
                // returned.
                logger.Error("Fehler beim Laden der Xml--Datei" + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Writes the new content to a ".tmp" file first and moves the old file aside as ".alt"
        /// before putting the new one in place. Until the first move the old file is untouched, so
        /// a failed save keeps the previous state.
        /// </summary>
        private static void SecureSave(XmlDocument doc, String confFileName)
        {
            var tmpFileName = confFileName + ".tmp";
            var oldFileName = confFileName + ".alt";
            try
            {
                doc.Save(tmpFileName);
                File.Move(confFileName, oldFileName);
                File.Move(tmpFileName, confFileName);
                File.Delete(oldFileName);
            }
            catch (Exception ex)
            {
                var message = String.Format("Fehler beim Speichern der Datei '{0}' :{1}", confFileName, ex.Message);
                logger.Error(message);
            }
        }

        /// <summary>
        /// Stores one child element of a news item's entry in its feed's state file, keyed by the
        /// item's guid. The entry is created on first use, so the file only holds entries for items
        /// whose state was ever changed.
        /// </summary>
        public void SetItemValue(INewsItem newsItem, String element, String value)
        {
            try
            {
                var Guid = newsItem.Guid;
                IFeedItem feedItem = newsItem.FeedItem;
                String confFileName = feedItem.RssConfigFullName;

                XmlDocument doc = SecureLoadXml(confFileName);
                if (doc == null)
                    return;

                // Any exception, for example when the state file lacks a channel element, ends in
                // the catch below and is dropped unless it is critical.
                var channel = doc.DocumentElement.SelectSingleNode("channel");

                var xpath = String.Format("item[guid='{0}']", Guid);
                var item = channel.SelectSingleNode(xpath);
                if (item == null)
                {
                    // A new entry holds only the guid; the requested element is added in the steps
                    // below.
                    item = doc.CreateElement("item");
                    var guid = channel.AppendChild(item).AppendChild(doc.CreateElement("guid"));
                    guid.InnerText = Guid;
                }
                var ele = (XmlElement)item.SelectSingleNode(element);
                if (ele == null)
                    ele = doc.CreateElement(element);
                ele.InnerText = value;

                // In the XML DOM, appending a node that is already a child moves it to the end and
                // does not duplicate it, so an existing element is updated in place.
                item.AppendChild(ele);
                SecureSave(doc, feedItem.RssConfigFullName);
            }
            catch (Exception ex)
            {
                if (Error.IsCriticalException(ex))
                    throw;
            }
        }

        /// <summary>
        /// Returns the text of one stored element of an item's entry, or an empty string when the
        /// feed, file, entry or element is missing. UpdateNewsList calls it twice per item, and
        /// each call loads the state file again.
        /// </summary>
        private static string GetItemValue(IFeedItem feedItem, String guid, String element)
        {
            if (feedItem == null)
                return string.Empty;
            try
            {
                XmlDocument doc = SecureLoadXml(feedItem.RssConfigFullName);
                if (doc == null)
                    return string.Empty;

                // For example, guid "abc" and element "read" give "channel/item[guid='abc']/read",
                // which matches the layout SetItemValue writes.
                var xpath = String.Format("channel/item[guid='{0}']/{1}", guid, element);
                var node = doc.DocumentElement.SelectSingleNode(xpath);
                if (node == null)
                    return string.Empty;
                return node.InnerText;
            }
            catch (XmlException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The in-memory flag changes even if the save fails, because SetItemValue swallows
        /// non-critical errors; listeners are notified in every case.
        /// </summary>
        public void MarkItemAsRead(INewsItem newsItem)
        {
            if (newsItem == null)
                return;

            newsItem.IsRead = true;
            SetItemValue(newsItem, "read", "1");
            OnStateChanged();
        }

        /// <summary>
        /// Unlike marking as read, this removes the item's whole entry, so a stored "dontshow" flag
        /// for that guid is cleared as well.
        /// </summary>
        public void MarkItemAsUnread(INewsItem newsItem)
        {
            if (newsItem == null)
                return;
            try
            {
                newsItem.IsRead = false;
                var Guid = newsItem.Guid;
                IFeedItem feedItem = newsItem.FeedItem;
                String confFileName = feedItem.RssConfigFullName;

                // We use SecureLoadXml because we cannot be sure
                // that the file does not exist.
                XmlDocument doc = SecureLoadXml(confFileName);
                // When the state file cannot be loaded, the method returns before NewsStateChanged
                // is raised, although IsRead has already been set to false.
                if (doc == null)
                    return;

                var channel = doc.DocumentElement.SelectSingleNode("channel");
                if (channel != null)
                {
                    String xpath = string.Format("item[guid='{0}']", Guid);
                    var selectSingleNode = channel.SelectSingleNode(xpath);
                    if (selectSingleNode != null)
                    {
                        selectSingleNode.ParentNode.RemoveChild(selectSingleNode);
                        SecureSave(doc, feedItem.RssConfigFullName);
                    }
                }
                // Only reached when no exception occurred; if the item had no stored entry,
                // nothing is saved but listeners are still notified.
                OnStateChanged();
            }
            catch (ArgumentOutOfRangeException) { }
            catch (XmlException) { }
            catch (Exception ex)
            {
                if (Error.IsCriticalException(ex))
                    throw;
            }
        }

        public string GetFileMapping(IFeedItem item, String link)
        {
            var mappedFileName = GetMappedFileName(item, link);
            String src;
            if (File.Exists(mappedFileName))
            {
                src = "file://" + mappedFileName;
            }
            else
            {
                src = link;
            }
            return src;
        }

        /// <summary>
        /// Returns null for null or empty input; any other text that does not parse as a German
        /// day-month-year date makes DateTime.Parse throw, which UpdateNewsList catches and logs.
        /// </summary>
        public DateTime? ParseAsGermanDate(String date)
        {
            if (String.IsNullOrEmpty(date))
                return null;
            var res = DateTime.Parse(date, _exactGermanCulture);
            return res;
        }

        /// <summary>
        /// Rebuilds the news list from scratch, using every feed marked as news and the stored
        /// state of each item. An item is skipped when its stored "dontshow" is "1" or when it has
        /// a non-empty category; it counts as read only when its stored "read" value is exactly
        /// "1".
        /// </summary>
        public void UpdateNewsList()
        {
            _news.Clear();

            // The loop variable is typed as the concrete FeedItem, so every entry of the list is
            // cast to it.
            foreach (FeedItem feedItem in _feedItems)
            {
                logger.Info("Bearbeite FeedDatei-Eintrag '{0}'", feedItem.DestinationPath);

                if (!feedItem.IsNews)
                    continue;

                String shortName = feedItem.Name;
                // The feed name with ".feed" removed is the key passed to the news lookup.
                shortName = shortName.Replace(".feed", "");

                XmlDocument xmlInfo;
                try
                {
                    xmlInfo = InternetUpdateAssistent.GetNews(shortName, "");
                }
                catch (Exception ex)
                {
                    Error.ErrorException("Die Nachrichten konnten nicht gelesen werden. Bitte stellen Sie sicher, das die Datei 'Lxiuum20.dll' geladen werden kann.", ex, true);
                    // A failure here stops the whole rebuild, so feeds after the failing one
                    // contribute no news in this pass.
                    break;
                }
                if (xmlInfo == null)
                    continue;

                String product = null;
                XmlNode itemNode = xmlInfo.SelectSingleNode("//channel/title");
                if (itemNode != null)
                    product = itemNode.InnerText;

                // Only items directly under rss/channel become news; the channel title found above
                // becomes the Product of each of them.
                XmlNodeList nodes = xmlInfo.SelectNodes("rss/channel/item");
                foreach (XmlElement element in nodes)
                {
                    var checkRead = 0;

                    String guid = null;
                    var itemGuid = element.SelectSingleNode("guid");
                    if (itemGuid != null)
                        guid = itemGuid.InnerText;
                    // Items without a guid are logged as "?" but still looked up and kept, with a
                    // null Guid.
                    var itemGuid1 = guid ?? "?";
                    logger.Info("Bearbeite Item Guid= '{0}'", itemGuid1);
                    try
                    {
                        var dontshow = GetItemValue(feedItem, guid, "dontshow");
                        if (dontshow == "1")
                            continue;

                        var isRead = GetItemValue(feedItem, guid, "read");
                        if (isRead == "1")
                            checkRead = 1;

                        String description = null;
                        DateTime? pubDate = null;
                        String link = null;
                        String title = null;

                        itemNode = element.SelectSingleNode("link");
                        if (itemNode != null)
                        {
                            link = itemNode.InnerText;
                            link = link.Trim();
                            link = GetFileMapping(feedItem, link);
                        }
                        itemNode = element.SelectSingleNode("description");
                        if (itemNode != null)
                        {
                            description = itemNode.InnerText;
                        }
                        itemNode = element.SelectSingleNode("pubDate");
                        if (itemNode != null)
                        {
                            try
                            {
                                pubDate = ParseAsGermanDate(itemNode.InnerText);
                            }
                            catch (Exception ex)
                            {
                                // A bad date is only logged; the item is still added, with a null
                                // Date.
                                String message = String.Format("ParseAsGerman Date: {0} Nachricht: {1}", ex.Message, description);
                                logger.Error(message);
                            }
                        }

                        itemNode = element.SelectSingleNode("title");
                        if (itemNode != null)
                        {
                            title = itemNode.InnerText;
                        }

                        var itemNode4 = element.SelectSingleNode("category");
                        // Nachrichten sind immer ohne Category, ueberspringe Nachrichten mit Category
                        if (itemNode4 != null && !string.IsNullOrEmpty(itemNode4.InnerText))
                            continue;

                        var item = new NewsItem
                                       {
                                           Product = product,
                                           Link = link,
                                           Date = pubDate,
                                           Description = description,
                                           IsRead = (checkRead == 1),
                                           Guid = guid,
                                           FeedItem = feedItem,
                                           Title = title
                                       };

                        _news.Add(item);
                    }
                    catch (Exception ex)
                    {
                        var message = String.Format(
                            "Es ist ein Fehler beim Verarbeiten der Nachrichten aufgetreten: {0}, Guid ='{1}'",
                            feedItem.DestinationPath, itemGuid1);
                        Error.ErrorException(message, ex, true);
                    }

                }
            }
        }

        public List<INewsItem> GetNewsList()
        {
            // The copy protects the internal list from callers adding or removing entries; the
            // items inside are the same objects.
            return new List<INewsItem>(_news);
        }

        /// <summary>
        /// Calls to this method are removed by the compiler in builds without the DEBUG symbol.
        /// </summary>
        [Conditional("DEBUG")]
        private static void DebugMessage(IWin32Window parent, String message)
        {
            Error.InfoMessage(parent, message);
        }

        /// <summary>
        /// The parent window is not used; the formatted text only goes to the log as a warning.
        /// </summary>
        private void Warn(IWin32Window parent, String formatMessage, params object[] par)
        {
            var message = String.Format(formatMessage, par);
            logger.Warn(message);
        }

        /// <summary>
        /// Turns a Destination or RegistryDestination element into a directory path; any other node
        /// yields an empty string. For Destination, the "#commonappdata#" token in the "dir"
        /// attribute is replaced with the machine-wide application data folder, so
        /// "#commonappdata#\Feeds" becomes "C:\ProgramData\Feeds" on a machine where that folder is
        /// C:\ProgramData.
        /// </summary>
        private static string ResolveDestination(XmlNode destNode)
        {
            string dir = string.Empty;
            var destElement = destNode as XmlElement;
            if (destElement != null)
            {
                switch (destNode.Name)
                {
                    case "Destination":
                        dir = destElement.GetAttribute("dir");
                        if (dir != null)
                            dir = dir.Replace("#commonappdata#",
                                              Environment.GetFolderPath(
                                                  Environment.SpecialFolder.CommonApplicationData));
                        break;
                    case "RegistryDestination":
                        // For RegistryDestination the element text names a registry value, and the
                        // directory is whatever RegUtil.GetRegString returns for it.
                        dir = LxInfoService.General.RegUtil.GetRegString(destElement.InnerText);
                        break;
                }
            }
            return dir;
        }

        /// <summary>
        /// Returns false without loading anything when the feed directory cannot be found in the
        /// configuration or the registry; the message is shown only when ShowErrors is set.
        /// </summary>
        public bool LoadFeedList(IWin32Window parent)
        {
            String feedPath;
            try
            {
                feedPath = GetDefaultFeedDirectory();
            }
            catch (ApplicationException e)
            {
                if (ShowErrors)
                    Error.InfoMessage(parent, e.Message);
                return false;
            }
            return LoadFeedListFromDirectory(parent, feedPath);
        }

        /// <summary>
        /// Loads every "*.feed" file found directly in the folder. The result is true once all
        /// files were visited, even if single files failed, because LoadFeedInfoFile logs its own
        /// errors.
        /// </summary>
        public bool LoadFeedListFromDirectory(IWin32Window parent, String feedPath)
        {
            if (string.IsNullOrEmpty(feedPath))
                return false;

            // The state folder is worked out once here and shared by all feed files in this pass.
            var rssConfigPath = GetRssConfigPath();
            var result = false;
            try
            {
                var di = new DirectoryInfo(feedPath);
                if (!di.Exists)
                {
                    Warn(parent,
                         "Das Verzeichnis '{0}', in dem die Feed-Dateien gesucht werden sollen existiert nicht .",
                         feedPath);
                    return false;
                }
                var fileInfos = di.GetFiles("*.feed");
                foreach (FileInfo fileInfo in fileInfos)
                {
                    logger.Info("lade xml aus" + fileInfo.FullName);
                    var feedInfoFullName = fileInfo.FullName;
                    LoadFeedInfoFile(parent, feedInfoFullName, rssConfigPath);
                }

                result = true;
            }
            catch (Exception ex)
            {
                logger.Warn(ex.StackTrace);
                ShowErrorMessage(parent, ErrorCode.FeedManagerException, "Fehler beim Laden der Feedliste", ex);
            }
            return result;
        }

        /// <summary>
        /// Creates the folder on first use. If creation fails, the failure is only logged and the
        /// path is still returned, so later writes into it fail and are handled by their own
        /// callers.
        /// </summary>
        private static String GetRssConfigPath()
        {
            var rssConfigPath = Path.Combine(
                Environment.GetFolderPath(
                    Environment.SpecialFolder.ApplicationData),
                Constants.RssConfigSubPath);

            if (!Directory.Exists(rssConfigPath))
            {
                try
                {
                    Directory.CreateDirectory(rssConfigPath);
                }
                catch (Exception exp)
                {
                    var message = String.Format("Das Verzeichnis '{0}' konnte nicht angelegt werden: {1}", rssConfigPath, exp.Message);
                    logger.Error(message);
                }
            }
            return rssConfigPath;
        }

        /// <summary>
        /// Loads just the feed file "&lt;prodId&gt;.feed" from the default feed directory. Unlike
        /// LoadFeedList, an ApplicationException from GetDefaultFeedDirectory reaches the caller
        /// here.
        /// </summary>
        public void LoadFeedInfoForProductId(IWin32Window parent, String prodId)
        {
            String feedPath = GetDefaultFeedDirectory();

            String feedInfoFullName = Path.Combine(feedPath, prodId + ".feed");
            String rssConfigPath = GetRssConfigPath();
            LoadFeedInfoFile(parent, feedInfoFullName, rssConfigPath);
        }

        private IFeedItem FindFeedItemById(string feedId)
        {
            // Returns the first item whose Id, taken from the node's "id" attribute, matches; null
            // when none does.
            IFeedItem feedItem = _feedItems.Find(delegate(IFeedItem item) { return item.Id == feedId; });
            return feedItem;
        }

        /// <summary>
        /// Returns an empty string for an unknown feed id; otherwise whatever the feed item reports
        /// for its last news response.
        /// </summary>
        public string GetResponseDate(string feedId)
        {
            IFeedItem feedItem = FindFeedItemById(feedId);
            if (feedItem == null)
                return string.Empty;

            return feedItem.GetResponseDateForNews();
        }

        /// <summary>
        /// Parses one feed file and appends a FeedItem for each LxFeed or LxContextHelp node. The
        /// destination of the first node sets the folder of the ".conf" file that all of the file's
        /// items share, while each node's own destination sets where its download is stored.
        /// </summary>
        private void LoadFeedInfoFile(IWin32Window parent, String feedInfoFullName, String rssConfigPath)
        {
            try
            {
                var doc = new XmlDocument();
                doc.Load(feedInfoFullName);
                var feedName = Path.GetFileName(feedInfoFullName);

                XmlElement rootElement = doc.DocumentElement;
                if (rootElement == null)
                    return;

                XmlNodeList feedNodes = rootElement.SelectNodes("LxFeed|LxContextHelp");
                if (feedNodes == null)
                    return;

                var feed = doc.DocumentElement.SelectSingleNode("LxFeed|LxContextHelp");
                // The parentheses group both names into one union, so the first matching child in
                // document order is taken.
                var destinationNode = feed.SelectSingleNode("(RegistryDestination|Destination)");
                if (destinationNode == null)
                {
                    Warn(parent, "Die Feed-Datei {0} hat kein Element 'LxFeeds/LxFeed/RegistryDestination oder Destination'",
                         feedInfoFullName);
                    return;
                }
                string destDir = ResolveDestination(destinationNode);
                if (string.IsNullOrEmpty(destDir))
                {
                    Warn(parent, "Der Registry Eintrag '{0}' ist leer. Feed Datei: '{1}'", destinationNode.InnerText,
                         feedInfoFullName);
                    return;
                }

                if (!Directory.Exists(destDir))
                {
                    // Unlike the same step inside the loop, a failure here ends processing of the
                    // whole feed file in the outer catch.
                    Directory.CreateDirectory(destDir);
                }

                // For example, "abc.feed" becomes "abc.conf", placed in the first node's
                // destination folder and passed to every item of this file as its
                // FeedConfigFullName.
                var feedConfigName = feedName.Replace(Path.GetExtension(feedName), ".conf");
                var feedConfigFullName = Path.Combine(destDir, feedConfigName);

                foreach (XmlElement feedNode in feedNodes)
                {
                    var urlNode = feedNode.SelectSingleNode("Url");
                    if (urlNode == null)
                    {
                        var errMsg = "In der Datei " + feedInfoFullName + " fehlt der Knoten 'Url'";
                        logger.Error(errMsg);
                        // This throw is outside the per-node try, so the outer catch logs it and
                        // the remaining nodes of the file are not processed; items added before it
                        // stay in the list.
                        throw new Exception(errMsg);
                    }
                    var sourceUrl = urlNode.InnerText;
                    var sourceUrlForTrace = sourceUrl;

                    destinationNode = feedNode.SelectSingleNode("RegistryDestination|Destination");
                    if (destinationNode == null)
                    {
                        var errMsg = "In der Datei " + feedInfoFullName + " fehlt der Knoten 'RegistryDestination' bzw. 'Destination'";
                        logger.Error(errMsg);
                        throw new Exception(errMsg);
                    }
                    logger.Info("Bearbeite Knoten in Feed-Datei '{0}': Knoten-Url:'{1}'", feedInfoFullName, sourceUrlForTrace);
                    try
                    {
                        destDir = ResolveDestination(destinationNode);
                        if (string.IsNullOrEmpty(destDir))
                        {
                            // An empty destination skips only this node; the other nodes of the
                            // file are still processed.
                            var message = string.Format("Feeddatei '{1}', Destination-Knoten '{2}', Das Verzeichnis '{0}' existiert nicht.", destDir, feedInfoFullName, destinationNode.OuterXml);
                            logger.Warn(message);
                            continue;
                        }
                        if (!Directory.Exists(destDir))
                        {
                            try
                            {
                                Directory.CreateDirectory(destDir);
                            }
                            catch (Exception ex)
                            {
                                var message = string.Format("Feeddatei '{1}', Destination-Knoten '{2}', Das Verzeichnis '{0}' konnte nicht erstellt werden: {3}",
                                                            destDir, feedInfoFullName, destinationNode.OuterXml,
                                                            ex.Message);
                                logger.Error(message);
                                continue;
                            }
                        }

                        var fileNameStart = sourceUrl.LastIndexOfAny("\\/".ToCharArray());
                        var destFileName = Path.Combine(destDir, sourceUrl.Substring(fileNameStart + 1));
                        var destInfo = new FileInfo(destFileName);

                        string rssConfigFullName = "";
                        // Only LxFeed nodes count as news; LxContextHelp items get an empty
                        // state-file path and are skipped by UpdateNewsList.
                        bool isNews = feedNode.Name == "LxFeed";
                        if (isNews)
                        {
                            // The state file is named after the downloaded file, so "news.xml" is
                            // tracked in "news.xml.conf" inside the per-user state folder.
                            String dummy = string.Format("{0}.conf", destInfo.Name);
                            rssConfigFullName = Path.Combine(rssConfigPath, dummy);
                            if (!File.Exists(rssConfigFullName))
                            {
                                var file = new XmlDocument();
                                // A new state file starts as an empty channel; SetItemValue later
                                // adds item entries to it.
                                file.LoadXml(
                                    @"<?xml version=""1.0"" encoding=""utf-8"" ?><rss><channel></channel></rss>");
                                file.Save(rssConfigFullName);
                            }
                        }
                        var item = new FeedItem(feedName, sourceUrl, destFileName, feedConfigFullName, rssConfigFullName, isNews);
                        item.Id = feedNode.GetAttribute("id");

                        // Sonderbehandlung fuer News:
                        if (item.IsNews && File.Exists(item.DestinationPath))
                        {
                            // Versuche XML-Datei zu laden
                            try
                            {
                                // Loading the already-downloaded file makes news content available
                                // before the next download; a parse error is shown only when
                                // ShowErrors is set, and the item is still added.
                                item.FeedContent.Load(item.DestinationPath);
                            }
                            catch (XmlException ex)
                            {
                                var message = string.Format(
                                    "Es ist ein Fehler beim Laden der RSS-Datei '{0}' aufgetreten: {1}",
                                    item.DestinationPath, ex.Message);
                                if (ShowErrors)
                                    Error.InfoMessage(parent, message);
                            }
                        }
                        _feedItems.Add(item);
                    }
                    catch (Exception ex)
                    {
                        // A failure for a single node is logged and the loop goes on with the next
                        // node.
                        logger.Error("Fehler beim Bearbeiten der Feed-Datei '{0}': Knoten-Url:'{1}' Fehler:{2}",
                            feedInfoFullName, sourceUrlForTrace, ex.Message);
                    }
                }
            }
            catch (XmlException ex)
            {
                logger.Error("Fehlerhafte Feedinfodatei '{0}' \n {1}", feedInfoFullName, ex.Message);
            }
            catch (Exception ex)
            {
                var errMsg = string.Format("Fehler beim Bearbeiten der FeedInfodatei '{0}':{1}", feedInfoFullName, ex.Message);
                logger.Error(errMsg);
            }
        }

        /// <summary>
        /// The text shown is fixed, and the stack trace of the exception is passed as details.
        /// </summary>
        public void ShowErrorMessage(IWin32Window parent, ErrorCode code, String message, Exception ex)
        {
            if (ShowErrors)
                Error.ShowErrorMessage(parent, code, "Fehler beim Laden der Feedliste", ex.StackTrace);
        }

        /// <summary>
        /// Returns true once at least two whole days lie between now and the last successful news
        /// update, in either direction. For example, 1.9 days truncate to 1 and give false, while
        /// 2.0 days give true; any exception during the calculation also gives true.
        /// </summary>
        public bool IsCheckNecessary()
        {
            var lastUpdateDate = ConfigManager.Instance.LastSuccessfulNewsUpdateDate;
            var checkTimeInterval = DateTime.Now - lastUpdateDate;
            int days;
            try
            {
                days = (int)Math.Abs(checkTimeInterval.TotalDays);
            }
            catch (Exception)
            {
                return true;
            }
            return (days > 1);
        }

        /// <summary>
        /// A download pass runs when the last update is old enough or the caller asks for a manual
        /// check.
        /// </summary>
        public void CheckForNews(IContextMode manualMode)
        {
            logger.Info("CheckForNews mit forcedSearch = " + manualMode.ManualMode);

            var forcedSearch = IsCheckNecessary();

            if (forcedSearch || manualMode.ManualMode)
            {
                DownloadFeeds(manualMode);
            }
        }

        /// <summary>
        /// Maps a link to a file in an "HtmlCache" folder beside the feed's downloaded file, named
        /// by PathUtil.GetFileName. Returns an empty string when there is no feed item or no file
        /// name, and the path is still returned when the cache folder could not be created.
        /// </summary>
        public string GetMappedFileName(IFeedItem item, String link)
        {
            if (item == null)
                return string.Empty;

            logger.Info("Getting Mapped File Name: Destination: '{0}', Link '{1}'", item.DestinationPath, link);

            var fileName = PathUtil.GetFileName(link);

            if (fileName == "")
                return "";

            var dstDir = Path.GetDirectoryName(item.DestinationPath);
            var cacheDir = Path.Combine(dstDir, "HtmlCache");

            logger.Info("Cache Dir = '{0}'", cacheDir);
            if (!Directory.Exists(cacheDir))
                try
                {
                    Directory.CreateDirectory(cacheDir);
                }
                catch (Exception ex)
                {
                    if (Error.IsCriticalException(ex))
                        throw;
                    logger.Error("Das Verzeichnis \"" + cacheDir + "\" konnte nicht angelegt werden. " + ex.Message);
                }

            logger.Info("File Name={0}", fileName);
            string dstName = Path.Combine(cacheDir, fileName);
            logger.Info("Mapped file Name={0}", dstName);
            return dstName;
        }

        /// <summary>
        /// Overload that takes the link and feed item from a news item; a null news item gives an
        /// empty string.
        /// </summary>
        public string GetMappedFileName(INewsItem newsItem)
        {
            if (newsItem == null)
                return "";

            string link = newsItem.Link;
            IFeedItem item = newsItem.FeedItem;

            return GetMappedFileName(item, link);
        }

        /// <summary>
        /// Files already in the cache are never downloaded again, so a changed file on the server
        /// is not fetched as long as the local copy exists.
        /// </summary>
        private static void DownloadMessage(string link, string mappedFileName, IContextMode manualMode)
        {
            if (File.Exists(mappedFileName)) return;
            try
            {
                IInternetAccess net = ConfigManager.Instance.InternetAccess;
                // When no internet access object is configured, nothing is downloaded and no error
                // is reported.
                if (net != null)
                    net.DownloadFile(link, mappedFileName, manualMode);
            }
            catch (Exception ex)
            {
                // Das File wird vermutlich nicht gebraucht, die Nachricht ist aber dennoch da.
                // Nicht abbrechen.
                if (Error.IsCriticalException(ex))
                    throw;

                var message = string.Format("Die Datei \"{0}\" konnte nicht nach \"{1}\" heruntergeladen werden. {2}", link, mappedFileName, ex.Message);
                logger.Error(message);
                // In manual mode the failure is shown to the user as well as logged; in background
                // mode it is only logged.
                if (manualMode.ManualMode)
                    Error.ShowError(manualMode.Window, message);
            }
        }

        /// <summary>
        /// Downloads the file behind every link of a news feed into the HtmlCache folder, plus any
        /// "file" children listed under a link. Links marked download="false", empty links, links
        /// with no cache name and links without a '/' are skipped.
        /// </summary>
        private void DownloadLinkedFiles(IFeedItem item, XmlDocument rssDoc, IContextMode manualMode)
        {
            // Links under rss/channel/lisa2/item are fetched too, although UpdateNewsList does not
            // show them as news.
            XmlNodeList nodeLink = rssDoc.SelectNodes("rss/channel/item/link|rss/channel/lisa2/item/link");
            foreach (XmlNode nodeChild in nodeLink)
            {
                var elem = nodeChild as XmlElement;
                if (elem == null || elem.GetAttribute("download") == "false")
                    continue;

                var link = nodeChild.InnerText.Trim();
                if (link == "")
                    continue;

                var mappedFileName = GetMappedFileName(item, link);
                if (mappedFileName == "")
                    continue;

                var slash = link.LastIndexOf('/');
                if (slash == -1)
                    continue;

                var pathPrefix = link.Substring(0, slash + 1);

                // Die Files referenzieren, auf die der 'a-Link' zeigt
                // .. z.B. die ini-Datei bei einer  exe.
                var linkedFiles = nodeChild.SelectNodes("file");

                foreach (XmlElement node in linkedFiles)
                {
                    var srcDir = node.GetAttribute("src");
                    if (string.IsNullOrEmpty(srcDir))
                    {
                        logger.Warn("Attribut 'src' wurde nicht gefunden (bei link/file:'" + link + "')");
                        continue;
                    }

                    var dstDirTmp = Path.GetDirectoryName(mappedFileName);
                    var fileName1 = Path.Combine(dstDirTmp, srcDir);
                    // A "src" such as "..\other.ini" that resolves outside the cache folder is
                    // skipped with a warning instead of being written there.
                    if (!IsInsideDirectory(dstDirTmp, fileName1))
                    {
                        logger.Warn("Attribut 'src' verweist auf einen Pfad ausserhalb von '" + dstDirTmp + "' (bei link/file:'" + link + "')");
                        continue;
                    }
                    var url = pathPrefix + srcDir;
                    var message = string.Format("Start: Lade verlinkte Dateien herunter: {0} nach {1}", url, fileName1);
                    logger.Info(message);
                    // Linked files are fetched before the link itself, each into the cache folder
                    // of the main link.
                    DownloadMessage(url, fileName1, manualMode);
                }

                var message1 = string.Format("Start: Lade Link herunter: {0} nach {1}", link, mappedFileName);
                logger.Info(message1);
                DownloadMessage(link, mappedFileName, manualMode);
            }
        }

        /// <summary>
        /// The separator added to the base path prevents prefix matches on sibling folders: with
        /// base "C:\A\HtmlCache", the path "C:\A\HtmlCache2\x" does not start with
        /// "C:\A\HtmlCache\" and is rejected. The comparison ignores case, as Windows paths do.
        /// </summary>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            var basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                           + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Only non-news downloads whose path ends in ".zip" are extracted, into the folder holding
        /// the archive; failures are logged as warnings and the archive stays.
        /// </summary>
        private static void CheckUnzipFile(IFeedItem item)
        {
            if (item.IsNews)
                return;

            if (item.DestinationPath.EndsWith(".zip") && System.IO.File.Exists(item.DestinationPath))
            {
                try
                {
                    var unzipper = new FileUnzipper(null);
                    var destPath = System.IO.Path.GetDirectoryName(item.DestinationPath);
                    unzipper.UnzipFile(item.DestinationPath, destPath);
                }
                catch (Exception e)
                {
                    logger.Warn("Datei {0} konnte nicht entpackt werden: {1}", item.DestinationPath, e.Message);
                }
            }
        }

        /// <summary>
        /// Does nothing unless web access is enabled in the configuration. The state passed from
        /// item to item only changes from up to date to update available, never back, so one
        /// updated feed is enough for the news list to be rebuilt.
        /// </summary>
        internal void DownloadFeeds(IContextMode manualMode)
        {
            if (!ConfigManager.Instance.UseLxWebAccess)
                return;
            logger.Info("Downloading news...");

            FEED_ITEM_STATE feedItemState = FEED_ITEM_STATE.STATE_FEED_UP_TO_DATE;
            foreach (IFeedItem item in _feedItems)
            {
                feedItemState = DownloadFeedItem(item, manualMode, feedItemState);
            }

            if (feedItemState == FEED_ITEM_STATE.STATE_UPDATE_AVAILABLE)
                UpdateNewsList();

            OnFeedModified(new FeedModifiedEventArgs("", feedItemState));
        }

        /// <summary>
        /// Fetches one feed and returns the state passed in, raised to update available when new
        /// content was written. The first download is unconditional; once the downloaded file and
        /// the ".conf" file both exist, the stored ETag and Last-Modified values make the request
        /// conditional, so an unchanged feed comes back as 304 Not Modified.
        /// </summary>
        private FEED_ITEM_STATE DownloadFeedItem(IFeedItem item, IContextMode manualMode, FEED_ITEM_STATE feedItemState)
        {
            logger.Info("Bearbeite item '{0}'", item.SourceUrl);
            try
            {
                var sourceUrl = item.SourceUrl;
                using (var webResp = LisaWebRequest.Create(sourceUrl, manualMode))
                {
                    var xmlDoc = new System.Xml.XmlDocument();
                    // The declaration is added before item.Load fills the document, so the file
                    // saved from it later carries a UTF-8 XML declaration.
                    xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));

                    if (System.IO.File.Exists(item.DestinationPath) && System.IO.File.Exists(item.FeedConfigFullName))
                    {
                        item.Load(xmlDoc);

                        var cond = item.GetOrCreateConditionalElement(xmlDoc);
                        if (cond != null)
                        {
                            var res = "";
                            var etagNode = cond.SelectSingleNode("ETag");

                            if (etagNode != null)
                            {
                                res = etagNode.InnerText;
                                if (!String.IsNullOrEmpty(res))
                                    webResp.AddHeader("If-None-Match", res);
                            }
                            var modDate = cond.GetAttribute("LastModifiedGmt");
                            if (!String.IsNullOrEmpty(modDate))
                                webResp.AddHeader("If-Modified-Since", modDate);

                            logger.Info("Conditional Request: Etag {0} Modified Since: {1}", res, modDate);
                        }
                    }

                    try
                    {
                        logger.Info("Excecuting request... '{0}'", item.SourceUrl);
                        webResp.ExecuteRequest();
                        logger.Info("Finished request");

                        // The response body replaces the previous download before the new
                        // validators are recorded.
                        webResp.WriteToFile(item.DestinationPath);

                        var lastModified = webResp.GetHeader("Last-Modified");
                        var eTag = webResp.GetHeader("ETag");

                        try
                        {
                            // The new ETag and Last-Modified values go into xmlDoc, which is saved
                            // later through SetResponseDateForNewsAndSave; failing to record them
                            // does not stop the download from counting as an update.
                            var cond = item.GetOrCreateConditionalElement(xmlDoc);
                            if (cond != null)
                            {
                                System.Xml.XmlNode etagNode = cond.SelectSingleNode("ETag");
                                if (etagNode == null)
                                    etagNode = cond.AppendChild(xmlDoc.CreateElement("ETag"));
                                etagNode.InnerText = eTag;
                                cond.SetAttribute("LastModifiedGmt", lastModified);
                            }
                        }

                        catch (XmlException ex)
                        {
                            if (manualMode.ManualMode)
                                Error.ShowErrorMessage(manualMode.Window, ErrorCode.ConditionalGet, "Fehler beim Speichern der ConditionalGet Daten fuer die Feeds", ex.StackTrace);
                        }
                        catch (Exception)
                        {
                            var message = string.Format("Fehler beim Speichern von ConditionalGet Datei: '{0}'", item.FeedConfigFullName);
                            logger.Info(message);
                            logger.Info("Fehler beim Speichern von ConditionalGet: Datei '{0}'", item.FeedConfigFullName);
                        }
                        // The state is raised here, so every later early return of this method
                        // already reports an update.
                        feedItemState = FEED_ITEM_STATE.STATE_UPDATE_AVAILABLE;

                        logger.Info("Written to file: {0}", item.DestinationPath);

                        var now = DateTime.Now;
                        ConfigManager.Instance.LastSuccessfulNewsUpdateDate = now;
                        CheckUnzipFile(item);

                    }
                    catch (LxWebException ex)
                    {
                        switch (ex.HttpStatusCode)
                        {
                            // Not Modified counts as a successful check: the last-update date
                            // moves forward, so IsCheckNecessary returns false for the next two
                            // days.
                            case System.Net.HttpStatusCode.NotModified:
                                var now = DateTime.Now;
                                ConfigManager.Instance.LastSuccessfulNewsUpdateDate = now;
                                item.SetResponseDateForNewsAndSave(manualMode, webResp, xmlDoc);
                                break;
                            case System.Net.HttpStatusCode.NotFound:
                                logger.Error("Der Server meldete '{0}' wurde nicht gefunden.", sourceUrl);
                                break;
                            default:
                                if (manualMode.ManualMode)
                                {
                                    var message = string.Format(
                                        "Es ist ein Fehler beim Herunterladen der Nachrichten von '{0} aufgetreten:",
                                        item.SourceUrl);
                                    Error.InfoException(manualMode.Window, message, ex);
                                }
                                break;
                        }
                        // Every HTTP error returns here without the news parsing and link
                        // downloads below.
                        return feedItemState;
                    }
                    item.SetResponseDateForNewsAndSave(manualMode, webResp, xmlDoc);
                    if (item.IsNews)
                    {
                        if (System.IO.File.Exists(item.DestinationPath))
                        {
                            var doc = new System.Xml.XmlDocument();
                            // With no resolver, loading the downloaded feed does not fetch
                            // external DTDs or entities.
                            doc.XmlResolver = null;
                            try
                            {
                                doc.Load(item.DestinationPath);
                            }
                            catch (Exception ex)
                            {
                                var message = String.Format("Die Datei {0} von {1} hat ein ungültiges Format: {2}",
                                                            item.DestinationPath, item.SourceUrl, ex.Message);
                                if (manualMode.ManualMode)
                                    Error.ShowError(manualMode.Window, message);
                                // An invalid feed file is reported in manual mode only, and its
                                // linked files are not downloaded.
                                return feedItemState;
                            }

                            // The parsed document replaces the item's in-memory content, which is
                            // then used to fetch the files linked from the feed.
                            item.FeedContent = doc;
                            feedItemState = FEED_ITEM_STATE.STATE_UPDATE_AVAILABLE;
                            try
                            {
                                DownloadLinkedFiles(item, doc, manualMode);
                            }
                            catch (Exception ex)
                            {
                                if (Error.IsCriticalException(ex))
                                    throw;

                                var message =
                                    string.Format(
                                        "Es trat ein Fehler beim Herunterladen der verknüpften Dateien von '{0}' auf ",
                                        item.DestinationPath);
                                Error.ErrorException(message, ex, manualMode.ManualMode);
                                return feedItemState;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Critical exceptions escape to DownloadFeeds and end the whole pass; any other
                // failure only affects this feed, and the loop continues with the next one.
                if (Error.IsCriticalException(ex))
                    throw;
                logger.Error(ex.Message);
                if (manualMode.ManualMode)
                    Error.ShowError(manualMode.Window,
                        "Es ist ein Fehler beim Herunterladen der Nachrichten aufgetreten: " + ex.Message);
                return feedItemState;
            }
            return feedItemState;
        }

        /// <summary>
        /// Reads the name of a registry value from the application resources, then that value from
        /// the registry, and throws an ApplicationException when either of them is empty.
        /// </summary>
        public string GetDefaultFeedDirectory()
        {
            var regPath = Properties.Resources.RegFeedDir;
            if (string.IsNullOrEmpty(regPath))
            {
                throw new ApplicationException("Der Eintrag RegFeedDir wurde nicht in der '.exe.config'-Datei gefunden.");
            }
            var dir = LxInfoService.General.RegUtil.GetRegString(regPath);
            if (string.IsNullOrEmpty(dir))
            {
                var message = string.Format("Der Eintrag '{0}' wurde nicht in der Registry gefunden oder ist leer.", regPath);
                throw new ApplicationException(message);
            }
            return dir;
        }

        #endregion Methods 
    }
}
