/*
 * Loads feed descriptions from *.feed files into a list of feed items. It downloads each item's
 * source with conditional HTTP requests and turns the downloaded RSS documents into a list of news
 * entries for display. LoadFeedList or LoadFeedListFromDirectory must run first, because
 * DownloadFeeds and UpdateNewsList only walk the _feedItems those calls fill. DownloadFeeds,
 * usually reached through CheckForNews, fetches every item, caches the pages linked from news
 * feeds in an HtmlCache folder, unpacks zip payloads and rebuilds the news list when new data
 * arrived. Read and hidden flags for each entry are kept in a separate rss config file per news
 * feed: GetItemValue reads them, and SetItemValue and MarkItemAsUnread write them through
 * SecureLoadXml and SecureSave.
 */
using Hmg.Core.Diagnostics.Logging;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.INet;
using Tallatix.InternetUpdate.BL.Properties;
using Tallatix.InternetUpdate.BL.SpecialServices;
using LxInfoService.General;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;

namespace Tallatix.InternetUpdate.BL.Marketing
{
    public class FeedManager : IFeedManager
    {
        /// <summary>
        /// One logger is shared by the static helpers and the instance methods, so all messages
        /// from this class appear under the same logger name.
        /// </summary>
        static readonly Logger logger = LogManager.GetLogger("FeedManager");

        /// <summary>
        /// Feed descriptions built by LoadFeedInfoFile. Entries are only appended; nothing in this
        /// class clears the list, so loading the same directory again adds each feed a second time.
        /// DownloadFeeds and UpdateNewsList walk it in insertion order. FeedItems hands out this
        /// same list instance, not a copy.
        /// </summary>
        private readonly List<IFeedItem> _feedItems;
        /// <summary>
        /// Controls the dialogs raised from LoadFeedList, LoadFeedInfoFile and ShowErrorMessage;
        /// logging happens either way. Download errors use IContextMode.ManualMode instead of this
        /// flag.
        /// </summary>
        private bool _showErrors = true;
        /// <summary>
        /// News entries built by UpdateNewsList, which clears and refills the list on each call.
        /// The counters read it directly, and GetNewsList returns a copy.
        /// </summary>
        private readonly List<INewsItem> _news = new List<INewsItem>();
        /// <summary>
        /// The German culture is created with useUserOverride set to false. ParseAsGermanDate
        /// therefore uses the built-in de-DE formats and ignores any changes the user made in the
        /// system's regional settings.
        /// </summary>
        private readonly System.Globalization.CultureInfo _exactGermanCulture = new System.Globalization.CultureInfo("de-DE", false);

        public bool ShowErrors
        {
            get
            {
                return _showErrors;
            }
            set { _showErrors = value; }
        }

        /// <summary>
        /// The shared instance is created when the type is initialized. The public constructor
        /// still allows separate instances, each with its own lists and event handlers.
        /// </summary>
        private static readonly IFeedManager _instance = new FeedManager();

        class Constants
        {
            public readonly string RssConfigSubPath = ResourcesEx.RssConfigSubPath;
        }

        /// <summary>
        /// Erstellt den Feed-Manager
        /// </summary>
        public FeedManager()
        {
            _feedItems = new List<IFeedItem>();

        }

        /// <summary>
        /// Total number of entries from the last UpdateNewsList, read and unread alike. It stays 0
        /// until that method has run.
        /// </summary>
        public int MessagesCount
        {
            get
            {
                int result = 0;
                if (_news != null)
                {
                    result = _news.Count;
                }
                return result;
            }
        }

        /// <summary>
        /// Liefert die Anzahl der ungelesenen Nachrichten
        /// </summary>
        public int UnreadMessagesCount
        {
            // Counts the entries whose IsRead is false. UpdateNewsList sets IsRead from the stored
            // read flag, and MarkItemAsRead and MarkItemAsUnread change it in memory, so the count
            // follows those calls without a reload. Example: 5 entries with 2 marked read give 3.
            get
            {
                int result = 0;
                if (_news != null)
                {
                    foreach (INewsItem item in _news)
                    {
                        if (!item.IsRead)
                        {
                            result++;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Lädt die XML-Datei.
        /// Falls die XML-Datei nicht validiert, dann wird die Datei gelöscht und es wird
        ///  ein leerer doc zurückgegeben
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static XmlDocument SecureLoadXml(string fileName)
        {
            // Returns the loaded document, or null when the file does not exist, when it cannot be
            // parsed, or on any other non-critical error. Callers treat null as "nothing stored"
            // and stop without writing.
            try
            {
                if (File.Exists(fileName))
                {
                    XmlDocument result = new XmlDocument();
                    // With no resolver, the parser does not fetch external DTDs or entities that
                    // the file refers to.
                    result.XmlResolver = null;
                    result.Load(fileName);
                    return result;
                }
            }
            /* catch the xml exception and delete the file */
            catch (XmlException)
            {
                // A malformed config file is deleted so it cannot block later reads.
                // LoadFeedInfoFile writes a fresh skeleton the next time it finds the file
                // missing. Until then, reads return empty values and writes do nothing, because
                // both give up on a null document. A failed delete is ignored unless it is
                // critical.
                try
                {
                    File.Delete(fileName);
                }
                catch (Exception exception)
                {
                    if (Error.IsCriticalException(exception))
                    {
                        throw;
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions that Error.IsCriticalException classifies as critical are rethrown.
                // All others are logged, and the method returns null.
                if (Error.IsCriticalException(exception))
                {
                    throw;
                }
                logger.Error("Fehler beim Laden der Xml--Datei" + exception.Message);
            }
            return null;
        }

        /// <summary>
        /// Sichert das Speichern der XML-Datei.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="confFileName"></param>
        private static void SecureSave(XmlDocument doc, string confFileName)
        {
            /* since there is no transaction save for xml files at just operation
                * first save into a tmp file, then move things around
                */
            string tmpFile = confFileName + ".tmp";
            // Steps in order: write the new content to name.tmp, rename the current file to
            // name.alt, rename the .tmp file into place, then delete the .alt copy. If doc.Save
            // fails, the existing file is left untouched. The callers only reach this after
            // SecureLoadXml returned a document, so confFileName exists when the first move runs.
            // Exceptions are logged and not rethrown, so callers cannot tell whether the save
            // worked.
            string altFileName = confFileName + ".alt"; //backup
            try
            {
                doc.Save(tmpFile);
                File.Move(confFileName, altFileName);
                File.Move(tmpFile, confFileName);
                File.Delete(altFileName);
            }
            catch (Exception exception)
            {
                string message = string.Format("Fehler beim Speichern der Datei '{0}' :", exception.Message);
                logger.Error(message);
            }
        }

        /// <summary>
        /// Setzt den Wert eines Knotens.
        /// Falls der Knoten nicht vorhanden ist wird er angelegt.
        /// </summary>
        /// <param name="newsItem"></param>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public void SetItemValue(INewsItem newsItem, string element, string value)
        {
            // Writes one child element below the channel item whose guid child equals
            // newsItem.Guid, in the feed's rss config file, and creates that item if it is
            // missing. Example: element "read" with value "1" for guid G turns <channel/> into
            // <channel><item><guid>G</guid><read>1</read></item></channel>. Non-critical
            // exceptions are swallowed, including the one caused by a missing channel element. The
            // in-memory state the caller already set therefore stays changed even when nothing was
            // stored.
            try
            {
                string guid = newsItem.Guid;
                IFeedItem feedItem = newsItem.FeedItem;
                XmlDocument doc = SecureLoadXml(feedItem.RssConfigFullName);
                if (doc == null) { return; }
                XmlNode channelNode = doc.DocumentElement.SelectSingleNode("channel");
                // GetItemValue and MarkItemAsUnread build their XPath with the same guid pattern,
                // so all three methods address the same stored item.
                string strXPath = string.Format("item[guid='{0}']", guid);
                XmlNode itemNode = channelNode.SelectSingleNode(strXPath);
                if (itemNode == null)
                {
                    itemNode = doc.CreateElement("item");
                    channelNode.AppendChild(itemNode).AppendChild(doc.CreateElement("guid")).InnerText = guid;
                }
                // An existing element with this name is reused, so repeated calls overwrite the
                // value instead of adding duplicates.
                XmlElement readOption = (XmlElement)itemNode.SelectSingleNode(element);
                if (readOption == null)
                {
                    readOption = doc.CreateElement(element);
                }
                readOption.InnerText = value;
                // AppendChild on a node that is already under itemNode moves it to the end rather
                // than copying it. For an existing element this only reorders the children; a new
                // element is attached here.
                itemNode.AppendChild(readOption);
                SecureSave(doc, feedItem.RssConfigFullName);
            }
            catch (Exception exception)
            {
                if (Error.IsCriticalException(exception))
                {
                    throw;
                }
                /* ignored */
            }
        }

        /// <summary>
        /// Liefert den Rückgabewert eines in der Config-Datei gespeicherten Knotens
        /// </summary>
        /// <param name="feedItem"></param>
        /// <param name="guid"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        private static string GetItemValue(IFeedItem feedItem, string guid, string element)
        {
            if (feedItem == null)
            {
                return string.Empty;
            }
            try
            {
                XmlDocument doc = SecureLoadXml(feedItem.RssConfigFullName);
                if (doc == null)
                {
                    return string.Empty;
                }
                string strXPath = string.Format("channel/item[guid='{0}']/{1}", guid, element);
                XmlNode retNode = doc.DocumentElement.SelectSingleNode(strXPath);
                if (retNode == null)
                { return string.Empty; }
                return retNode.InnerText;
            }
            catch (XmlException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// OnStateChanged
        /// </summary>
        protected void OnStateChanged()
        {
            // Notifies listeners, such as views showing the unread count, after a news entry's
            // read state changed. Nothing happens when no handler is attached.
            if (NewsStateChanged != null)
            {
                NewsStateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Markiert die Nachricht als gelesen
        /// </summary>
        /// <param name="newsItem"></param>
        public void MarkItemAsRead(INewsItem newsItem)
        {
            // A null entry is ignored. The in-memory flag is set first and the "read" element is
            // stored afterwards. SetItemValue swallows storage errors, so the event still fires
            // and the entry still shows as read when the file could not be written.
            if (newsItem == null) { return; }
            newsItem.IsRead = true;
            SetItemValue(newsItem, "read", "1");   //im XML merken für die Zukunft...
            OnStateChanged();
        }

        /// <summary>
        /// Markiert die Nachricht als ungelesen
        /// </summary>
        /// <param name="newsItem"></param>
        public void MarkItemAsUnread(INewsItem newsItem)
        {
            // Clears the flag by deleting the whole stored item element instead of writing read=0.
            // This also drops any other values stored for this guid, such as dontshow.
            // UpdateNewsList only treats "1" as read, so an entry with no stored element reads as
            // unread.
            if (newsItem == null) { return; }
            try
            {
                newsItem.IsRead = false;
                string guid = newsItem.Guid;
                IFeedItem feedItem = newsItem.FeedItem;
                XmlDocument doc = SecureLoadXml(feedItem.RssConfigFullName);
                // When the config file is missing or unreadable, the method returns before
                // OnStateChanged. The in-memory flag then changes without the event firing.
                if (doc == null) { return; }
                XmlNode channelNode = doc.DocumentElement.SelectSingleNode("channel");
                if (channelNode != null)
                {
                    string strXPath = string.Format("item[guid='{0}']", guid);
                    XmlNode itemNode = channelNode.SelectSingleNode(strXPath);
                    if (itemNode != null)
                    {
                        itemNode.ParentNode.RemoveChild(itemNode);
                        SecureSave(doc, feedItem.RssConfigFullName);
                    }
                }
                // Fires whether or not a stored item was found and removed.
                OnStateChanged();
            }
            catch (ArgumentOutOfRangeException) { /* ignored */ }
            catch (XmlException) { /* ignored */ }
            catch (Exception exception)
            {
                if (Error.IsCriticalException(exception))
                {
                    throw;
                }
                /* ignored */
            }
        }

        public string GetFileMapping(IFeedItem item, string link)
        {
            string mappedFileName = GetMappedFileName(item, link);
            string url;

            if (File.Exists(mappedFileName))
            {
                url = "file://" + mappedFileName;
            }
            else
            {
                url = link;
            }

            return url;
        }

        /// <summary>
        /// Interne Konvertierungsfunktion, die ein Datum in der Form
        /// "Vr., 06 Aug 2004 07:50:00 GMT" in ein DateTime-Objekt konvertiert.
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public DateTime? ParseAsGermanDate(string date)
        {
            // Null or empty input gives null. Any other text is parsed by DateTime.Parse under the
            // fixed de-DE culture, which throws FormatException when the text does not match.
            // UpdateNewsList catches that and leaves the entry's date null.
            if (string.IsNullOrEmpty(date))
            {
                return null;
            }
            DateTime result = DateTime.Parse(date, _exactGermanCulture);
            return result;
        }

        /// <summary>
        /// Laedt die gespeicherte Feed-Datei
        /// </summary>
        /// <returns></returns>
        public void UpdateNewsList()
        {
            // Rebuilds _news from scratch on every call. For each news feed item, the RSS document
            // comes from InternetUpdateAssistent.GetNews with the product id. Each channel item
            // becomes a NewsItem unless it is hidden by a stored dontshow=1 or carries a non-empty
            // category. Entries are appended in feed order.
            _news.Clear();
            // The loop variable is typed FeedItem, so every entry of _feedItems is cast to that
            // class; LoadFeedInfoFile only adds FeedItem instances.
            foreach (FeedItem item in _feedItems)
            {
                logger.Info("Bearbeite FeedDatei-Eintrag '{0}'", item.DestinationPath);
                if (item.IsNews)
                {
                    // The product id is the item name with every ".feed" occurrence removed; for
                    // example "abc.feed" gives "abc".
                    string prodId = item.Name.Replace(".feed", "");
                    XmlDocument rssDoc;
                    try
                    {
                        rssDoc = InternetUpdateAssistent.GetNews(prodId, "", ResourcesEx.RegFeedDir);

                    }
                    catch (Exception exception)
                    {
                        // A failed fetch reports the error and breaks out of the loop. The
                        // remaining feed items are skipped, and _news keeps only the entries
                        // collected before this feed.
                        Error.ErrorException("Die Nachrichten konnten nicht gelesen werden. Bitte stellen Sie sicher, das die Datei 'Lxiuum20.dll' geladen werden kann.", exception, true);
                        break;
                    }

                    if (rssDoc != null)
                    {
                        string productName = null;
                        // The product title comes from the first channel/title anywhere in the
                        // document, while entries are read only from rss/channel/item. A document
                        // with a different root can therefore supply a title but no entries.
                        XmlNode titleNo = rssDoc.SelectSingleNode("//channel/title");
                        if (titleNo != null)
                        {
                            productName = titleNo.InnerText;
                        }
                        XmlNodeList nodes = rssDoc.SelectNodes("rss/channel/item");
                        foreach (XmlElement node in nodes)
                        {
                            int isRead = 0;
                            XmlNode guidNode;
                            string guid = null;

                            // A missing guid leaves guid null. string.Format turns null into an
                            // empty string, so the config lookups then search for an item with an
                            // empty guid, and the log shows '?'.
                            guidNode = node.SelectSingleNode("guid");
                            if (guidNode != null)
                            {
                                guid = guidNode.InnerText;
                            }
                            string guidtext = guid ?? "?";
                            logger.Info("Bearbeite Item Guid= '{0}'", guidtext);

                            try
                            {
                                // Hidden entries are skipped before any other field is read. The
                                // continue is inside the try, so the catch below plays no part in
                                // it.
                                string dontShow = GetItemValue(item, guid, "dontshow");
                                if (dontShow == "1")
                                {
                                    continue;
                                }

                                string readValue = GetItemValue(item, guid, "read");
                                if (readValue == "1")
                                {
                                    isRead = 1;
                                }
                                // Description, Date und Link sollen immer aus der letzten Datei kommen!
                                string description = null;
                                DateTime? date = null;
                                string link = null;
                                string title = null;
                                guidNode = node.SelectSingleNode("link");
                                if (guidNode != null)
                                {
                                    link = guidNode.InnerText;
                                    link = link.Trim();
                                    link = GetFileMapping(item, link);
                                }
                                guidNode = node.SelectSingleNode("description");
                                if (guidNode != null)
                                {
                                    description = guidNode.InnerText;
                                }
                                guidNode = node.SelectSingleNode("pubDate");
                                if (guidNode != null)
                                {
                                    try
                                    {
                                        // A bad date is logged together with the description, and
                                        // the entry is still added with a null date.
                                        date = ParseAsGermanDate(guidNode.InnerText);
                                    }
                                    catch (Exception exception)
                                    {
                                        logger.Error("ParseAsGerman Date: {0} Nachricht: {1}", exception.Message, description);
                                    }
                                }
                                guidNode = node.SelectSingleNode("title");
                                if (guidNode != null)
                                {
                                    title = guidNode.InnerText;
                                }
                                guidNode = node.SelectSingleNode("category");
                                // Entries with a non-empty category are left out of this list; an
                                // empty category element does not exclude an entry.
                                if (guidNode != null && !string.IsNullOrEmpty(guidNode.InnerText))
                                {
                                    continue;
                                }
                                // FeedItem links the entry back to its feed, so the Mark methods
                                // and GetMappedFileName can find the rss config file and the cache
                                // folder.
                                NewsItem news = new NewsItem();
                                news.Product = productName;
                                news.Link = link;
                                news.Date = date;
                                news.Description = description;
                                news.IsRead = (isRead == 1);
                                news.Guid = guid;
                                news.FeedItem = item;
                                news.Title = title;
                                _news.Add(news);
                            }
                            catch (Exception exception)
                            {
                                // A failure in one entry is reported, and the loop continues with
                                // the next entry of the same feed.
                                string errorMessage = string.Format("Es ist ein Fehler beim Verarbeiten der Nachrichten aufgetreten: {0}, Guid ='{1}'", item.DestinationPath, guidtext);
                                Error.ErrorException(errorMessage, exception, true);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Informationen
        ///  </summary>
        /// <returns></returns>
        public List<INewsItem> GetNewsList()
        {
            // Returns a shallow copy, so callers can sort or remove entries without changing
            // _news. The NewsItem objects themselves are shared, so setting IsRead on them changes
            // UnreadMessagesCount.
            return new List<INewsItem>(_news);
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), the compiler drops every call to this method in other
        /// builds, including the evaluation of its arguments.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void DebugMessage(IWin32Window parent, string message)
        {
            Error.InfoMessage(parent, message);
        }

        /// <summary>
        /// Formats the message with string.Format and writes it as a log warning; no dialog is
        /// shown. The placeholders must match par, or string.Format throws FormatException.
        /// </summary>
        private void Warn(IWin32Window parent, string formatMessage, params object[] par)
        {
            string message = string.Format(formatMessage, par);
            logger.Warn(message);
        }

        /// <summary>
        /// Turns a Destination or RegistryDestination element into a directory path. Destination
        /// uses its dir attribute and replaces the case-sensitive placeholder #commonappdata# with
        /// the common application data folder; "#commonappdata#\Feeds" becomes that folder followed
        /// by \Feeds. RegistryDestination treats its text as a registry entry and returns what
        /// RegUtil.GetRegString reads from it. Any other node gives an empty string, which
        /// LoadFeedInfoFile treats as a missing directory.
        /// </summary>
        private static string ResolveDestination(XmlNode destNode)
        {
            string strPath = string.Empty;
            XmlElement destElement = destNode as XmlElement;
            if (destElement != null)
            {
                switch (destNode.Name)
                {
                    case "Destination":
                        strPath = destElement.GetAttribute("dir");
                        strPath = strPath.Replace("#commonappdata#", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                        break;
                    case "RegistryDestination":
                        strPath = RegUtil.GetRegString(destElement.InnerText);
                        break;
                }
            }
            return strPath;
        }

        public bool LoadFeedList(IWin32Window parent)
        {
            // Resolves the feed directory from configuration and registry. A missing entry
            // surfaces as ApplicationException, which is shown only when ShowErrors is set and
            // becomes a false result. Other exception types from GetDefaultFeedDirectory are not
            // caught here.
            string registryEntry;
            try
            {
                registryEntry = GetDefaultFeedDirectory();
            }
            catch (ApplicationException exception)
            {
                if (ShowErrors)
                {
                    Error.InfoMessage(parent, exception.Message);
                }
                return false;
            }

            return LoadFeedListFromDirectory(parent, registryEntry);
        }

        public bool LoadFeedListFromDirectory(IWin32Window parent, string feedPath)
        {
            // Returns false for an empty path or a missing directory, and true once every *.feed
            // file has been handed to LoadFeedInfoFile. That method logs its own errors, so true
            // does not mean that each file produced feed items.
            if (string.IsNullOrEmpty(feedPath))
            {
                return false;
            }
            // The rss config folder is prepared once and shared by every feed file in the
            // directory.
            string rssConfigPath = GetRssConfigPath();

            bool success = false;
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(feedPath);
                if (!dirInfo.Exists)
                {
                    Warn(parent, "Das Verzeichnis '{0}', in dem die Feed-Dateien gesucht werden sollen existiert nicht .", feedPath);
                    return false;
                }
                // DirectoryInfo.GetFiles does not guarantee any order, so the order of _feedItems
                // can differ between machines.
                FileInfo[] feedFileInfos = dirInfo.GetFiles("*.feed");
                foreach (FileInfo fileinfo in feedFileInfos)
                {
                    logger.Info("lade xml aus" + fileinfo.FullName);
                    string feedInfoFullName = fileinfo.FullName;
                    LoadFeedInfoFile(parent, feedInfoFullName, rssConfigPath);
                }
                success = true;
            }
            catch (Exception exception)
            {
                logger.Warn(exception.StackTrace);
                // Errors while enumerating the directory are logged with their stack trace and
                // shown through ShowErrorMessage, which respects ShowErrors.
                ShowErrorMessage(parent, ErrorCode.FeedManagerException, "Fehler beim Laden der Feedliste", exception);
            }
            return success;
        }

        private static string GetRssConfigPath()
        {
            // The rss config folder lies under the user's roaming application data folder, joined
            // with ResourcesEx.RssConfigSubPath. If it cannot be created, the failure is only
            // logged and the path is returned anyway; later writes into it then fail inside their
            // own handlers.
            string rssConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ResourcesEx.RssConfigSubPath);

            if (!Directory.Exists(rssConfigPath))
            {
                try { Directory.CreateDirectory(rssConfigPath); }
                catch (Exception exception)
                {
                    string message = string.Format("Das Verzeichnis '{0}' konnte nicht angelegt werden: {1}", rssConfigPath, exception.Message);
                    logger.Error(message);
                }
            }
            return rssConfigPath;
        }

        public void LoadFeedInfoForProductId(IWin32Window parent, string prodId)
        {
            // Loads the feed file of a single product: prodId "abc" reads "abc.feed" from the
            // default feed directory. Unlike LoadFeedList, this method does not catch the
            // ApplicationException from GetDefaultFeedDirectory, so it reaches the caller.
            string feedDir = GetDefaultFeedDirectory();
            string feedInfoFullName = Path.Combine(feedDir, prodId + ".feed");
            string rssConfigPath = GetRssConfigPath();

            LoadFeedInfoFile(parent, feedInfoFullName, rssConfigPath);
        }

        private IFeedItem FindFeedItemById(string feedId)
        {
            // Returns the first item whose Id equals feedId, or null. Ids come from the id
            // attribute, which reads as empty when absent, so an empty feedId matches the first
            // feed that has no id.
            IFeedItem feedItem = _feedItems.Find(item => item.Id == feedId);

            return feedItem;
        }

        public string GetResponseDate(string feedId)
        {
            // An unknown id gives an empty string; otherwise the result is whatever the item's
            // GetResponseDateForNews returns.
            IFeedItem feedItem = FindFeedItemById(feedId);

            if (feedItem == null)
            {
                return string.Empty;
            }

            return feedItem.GetResponseDateForNews();
        }

        /// <summary>
        /// Lädt die Infos ueber die idividuell zu laedenden Dateien
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="feedInfoFullName"></param>
        /// <param name="rssConfigPath"></param>
        private void LoadFeedInfoFile(IWin32Window parent, string feedInfoFullName, string rssConfigPath)
        {
            // Reads one .feed XML file and adds a FeedItem for every LxFeed or LxContextHelp child
            // of its root. LxFeed children become news feeds, and LxContextHelp children become
            // plain downloads. A child without Url, or without Destination or RegistryDestination,
            // throws out of the loop. The outer handler then logs it, and the remaining children
            // of that file are skipped. Problems inside the inner try only skip the one child.
            try
            {
                XmlDocument doc = new XmlDocument();
                // External resources that the feed file refers to are not resolved.
                doc.XmlResolver = null;
                doc.Load(feedInfoFullName);
                string configFileName = Path.GetFileName(feedInfoFullName);
                XmlElement rootNode = doc.DocumentElement;

                if (rootNode == null) { return; }

                // The union XPath returns nodes in document order, so items are added in the order
                // they appear in the file.
                XmlNodeList feedNodes = rootNode.SelectNodes("LxFeed|LxContextHelp");
                if (feedNodes == null) { return; }
                foreach (XmlElement feedOption in feedNodes)
                {
                    #region url
                    XmlNode urlNode = feedOption.SelectSingleNode("Url");
                    if (urlNode == null)
                    {
                        string missingUrlMessage = "In der Datei " + feedInfoFullName + " fehlt der Knoten 'Url'";
                        logger.Error(missingUrlMessage);
                        throw new Exception(missingUrlMessage);
                    }
                    string url = urlNode.InnerText;
                    #endregion

                    #region destination
                    // If both elements are present, the one that comes first in the document is
                    // used.
                    XmlElement destElement = (XmlElement)feedOption.SelectSingleNode("RegistryDestination|Destination");
                    if (destElement == null)
                    {
                        string missingDestinationMessage = "In der Datei " + feedInfoFullName + " fehlt der Knoten 'RegistryDestination' bzw. 'Destination'";
                        logger.Error(missingDestinationMessage);
                        throw new Exception(missingDestinationMessage);
                    }
                    #endregion

                    logger.Info("Bearbeite Knoten in Feed-Datei '{0}': Knoten-Url:'{1}'", feedInfoFullName, url);
                    try
                    {
                        string destinationDirectory = ResolveDestination(destElement);

                        if (string.IsNullOrEmpty(destinationDirectory))
                        {
                            // The directory value in {0} is empty here, and the node is skipped
                            // with a warning.
                            string missingDirectoryMessage = string.Format("Feeddatei '{1}', Destination-Knoten '{2}', Das Verzeichnis '{0}' existiert nicht.", destinationDirectory, feedInfoFullName, destElement.OuterXml);
                            logger.Warn(missingDirectoryMessage);
                            continue;
                        }

                        string extractSubPath = destElement.GetAttribute("extractSubPath");
                        int pos = url.LastIndexOfAny("\\/".ToCharArray());
                        string onlyFileName = url.Substring(pos + 1);
                        string onlyConfigFileName = Path.GetFileNameWithoutExtension(onlyFileName) + ".conf";
                        string destinationConfigFullName = Path.Combine(destinationDirectory, onlyConfigFileName);

                        // The destination directory is created on demand; if that fails, this node
                        // is skipped.
                        if (!Directory.Exists(destinationDirectory))
                        {
                            try { Directory.CreateDirectory(destinationDirectory); }
                            catch (Exception exception)
                            {

                                string createDirectoryFailedMessage = string.Format("Feeddatei '{1}', Destination-Knoten '{2}', Das Verzeichnis '{0}' konnte nicht erstellt werden: {3}", destinationDirectory, feedInfoFullName, destElement.OuterXml, exception.Message);
                                logger.Error(createDirectoryFailedMessage);
                                continue;
                            }
                        }

                        string destinationFullName = Path.Combine(destinationDirectory, onlyFileName);
                        string rssConfigFullName = "";
                        // Only LxFeed nodes are news. Context help items get an empty rss config
                        // name and never use the read and hidden store.
                        bool isNews = (feedOption.Name == "LxFeed");

                        if (isNews)
                        {
                            rssConfigFullName = Path.Combine(rssConfigPath, onlyFileName + ".conf");
                            // A new rss config starts as an empty rss/channel skeleton.
                            // SetItemValue needs the channel element to append items under it, and
                            // SecureSave needs the file to exist for its first rename.
                            if (!File.Exists(rssConfigFullName))
                            {
                                XmlDocument config = new XmlDocument();
                                config.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><rss><channel></channel></rss>");
                                config.Save(rssConfigFullName);
                            }

                        }
                        // ExtractSubPath and Id are set after construction; a missing attribute
                        // gives an empty string for each.
                        FeedItem feedItem = new FeedItem(configFileName, url, destinationFullName, destinationConfigFullName, rssConfigFullName, isNews);
                        feedItem.ExtractSubPath = extractSubPath;
                        feedItem.Id = feedOption.GetAttribute("id");
                        // An already downloaded news feed is loaded so that its content is
                        // available before the next download. Only an XmlException is tolerated
                        // here: it is shown when ShowErrors is set, and the item is still added.
                        // Other load errors fall to the handler below, and the item is not added.
                        if (feedItem.IsNews && File.Exists(feedItem.DestinationPath))
                        {
                            try
                            {
                                feedItem.FeedContent.XmlResolver = null;
                                feedItem.FeedContent.Load(feedItem.DestinationPath);
                            }
                            catch (XmlException exception)
                            {
                                string message = string.Format("Es ist ein Fehler beim Laden der RSS-Datei '{0}' aufgetreten: {1}", feedItem.DestinationPath, exception.Message);
                                if (ShowErrors)
                                {
                                    Error.InfoMessage(parent, message);
                                }
                            }
                        }
                        _feedItems.Add(feedItem);
                    }
                    catch (Exception exception)
                    {
                        logger.Error("Fehler beim Bearbeiten der Feed-Datei '{0}': Knoten-Url:'{1}' Fehler:{2}", feedInfoFullName, url, exception.Message);
                    }
                }
            }
            catch (XmlException exception)
            {
                // A malformed .feed file adds nothing and is only logged.
                logger.Error("Fehlerhafte Feedinfodatei '{0}' \n {1}", feedInfoFullName, exception.Message);
            }
            catch (Exception exception)
            {
                string message = string.Format("Fehler beim Bearbeiten der FeedInfodatei '{0}':{1}", feedInfoFullName, exception.Message);
                logger.Error(message);
            }
        }


        /// <summary>
        /// When ShowErrors is set, shows a dialog with a fixed heading and the exception's stack
        /// trace; otherwise nothing happens.
        /// </summary>
        public void ShowErrorMessage(IWin32Window parent, ErrorCode code, string message, Exception ex)
        {
            if (ShowErrors)
            {
                Error.ShowErrorMessage(parent, code, "Fehler beim Laden der Feedliste", ex.StackTrace);
            }
        }

        /// <summary>
        /// Trifft die Entscheidung, ob eine Aktualisierung ueberhaupt noetig ist.
        /// Die Aktualisierung soll maximal einmal alle 3  Stunden durchgefuehrt werden.
        /// </summary>
        /// <returns></returns>
        public bool IsCheckNecessary()
        {
            // Returns true once at least three whole hours lie between now and the last successful
            // update. Math.Abs makes a stored time in the future count the same way. Examples: an
            // update 2.9 hours ago gives (int)2.9 = 2 and false; 3.1 hours ago gives 3 and true; a
            // stored time 4 hours ahead of the clock gives 4 and true.
            DateTime lastUpdate = ConfigManager.Instance.LastSuccessfulNewsUpdateDate;
            TimeSpan span = DateTime.Now - lastUpdate;
            int hours;
            try
            {
                hours = (int)Math.Abs(span.TotalHours);
            }
            catch (Exception)
            {
                return true;
            }
            return (hours >= 3);
        }

        /// <summary>
        /// Startet die Suche nach aktuellen Nachrichten
        /// </summary>
        /// <param name="manualMode"></param>
        public void CheckForNews(IContextMode manualMode)
        {
            // Downloads when the three-hour interval has passed or when manual mode requests it;
            // otherwise the method returns without any network access.
            logger.Info("CheckForNews mit forcedSearch = " + manualMode.ManualMode);
            bool perform = IsCheckNecessary();
            if (perform || manualMode.ManualMode)
            {
                DownloadFeeds(manualMode);
            }
        }

        /// <summary>
        /// Maps a link to a path in the HtmlCache folder next to the item's download. Example:
        /// DestinationPath C:\feeds\news.xml and a link for which PathUtil.GetFileName returns
        /// page.html give C:\feeds\HtmlCache\page.html. Returns empty for a null item or when no
        /// file name is found. The cache folder is created here as a side effect; if that fails,
        /// the error is logged and the path is still returned.
        /// </summary>
        public string GetMappedFileName(IFeedItem item, string link)
        {
            if (item == null)
            {
                return string.Empty;
            }
            logger.Info("Getting Mapped File Name: Destination: '{0}', Link '{1}'", item.DestinationPath, link);

            string fileName = PathUtil.GetFileName(link);

            if (fileName == "")
                return "";

            string dir = Path.GetDirectoryName(item.DestinationPath);
            string mappedFileName = Path.Combine(dir, "HtmlCache");

            logger.Info("Cache Dir = '{0}'", mappedFileName);

            if (!Directory.Exists(mappedFileName))
            {
                try { Directory.CreateDirectory(mappedFileName); }
                catch (Exception exception)
                {
                    if (Error.IsCriticalException(exception))
                    {
                        throw;
                    }
                    logger.Error("Das Verzeichnis \"" + mappedFileName + "\" konnte nicht angelegt werden. " + exception.Message);
                }
            }

            logger.Info("File Name={0}", fileName);

            string result = Path.Combine(mappedFileName, fileName);
            logger.Info("Mapped file Name={0}", result);
            return result;
        }

        /// <summary>
        /// Overload that uses the entry's own link and feed item; it returns an empty string for
        /// null.
        /// </summary>
        public string GetMappedFileName(INewsItem newsItem)
        {
            if (newsItem == null)
                return "";

            string link = newsItem.Link;
            IFeedItem feedItem = newsItem.FeedItem;

            return GetMappedFileName(feedItem, link);
        }

        /// <summary>
        /// Versucht die Datei an der linkName vom Internet zu bekommen und im
        /// lokalen Zwischenspeicher abzulegen.
        /// </summary>
        /// <param name="link"></param>
        /// <param name="mappedFileName">Verzeichnis in dem die Datei abgespeichert werden soll</param>
        private static void DownloadMessage(string link, string mappedFileName, IContextMode manualMode)
        {
            //Die Datei ist noch nicht im lokalen Zwischenspeicher
            if (!File.Exists(mappedFileName))
            {
                // A file already in the cache is not downloaded again, so a page that changed on
                // the server keeps its old cached copy until that file is deleted. Without a
                // configured InternetAccess nothing happens. Non-critical errors are logged and
                // shown only in manual mode.
                try
                {
                    IInternetAccess inet = ConfigManager.Instance.InternetAccess;
                    if (inet != null) { inet.DownloadFile(link, mappedFileName, manualMode); }
                }
                catch (Exception exception)
                {
                    if (Error.IsCriticalException(exception))
                    {
                        throw;
                    }
                    string message = string.Format("Die Datei \"{0}\" konnte nicht nach \"{1}\" heruntergeladen werden. {2}", link, mappedFileName, exception.Message);
                    logger.Error(message);
                    if (manualMode.ManualMode)
                    {
                        Error.ShowError(manualMode.Window, message);
                    }
                }
            }
        }

        /// <summary>
        /// Lädt die in der Feed-Datei verlinkten Dateien herunter
        /// </summary>
        /// <param name="item"></param>
        /// <param name="rssDoc"></param>
        /// <param name="manualMode"></param>
        private void DownloadLinkedFiles(IFeedItem item, XmlDocument rssDoc, IContextMode manualMode)
        {
            // Walks every item link in the channel and in the channel's lisa2 section. Links with
            // download="false" are skipped, as are empty links, links without a mapped name and
            // links without a slash. For each remaining link, every file child with a src
            // attribute is fetched relative to the link's folder into the cache, and then the link
            // target itself is fetched.
            XmlNodeList nodes = rssDoc.SelectNodes("rss/channel/item/link|rss/channel/lisa2/item/link");

            foreach (XmlNode node in nodes)
            {
                XmlElement linkElement = node as XmlElement;

                if (linkElement != null && linkElement.GetAttribute("download") != "false")
                {
                    string linkPath = node.InnerText.Trim();
                    if (linkPath == "")
                    {
                        continue;
                    }
                    string mappedFileName = GetMappedFileName(item, linkPath);
                    if (mappedFileName == "")
                    {
                        continue;
                    }
                    int index = linkPath.LastIndexOf('/');
                    if (index == -1)
                    {
                        continue;
                    }
                    string basePath = linkPath.Substring(0, index + 1);
                    XmlNodeList fileList = node.SelectNodes("file");
                    foreach (XmlElement fileNode in fileList)
                    {
                        string relLink = fileNode.GetAttribute("src");
                        if (!string.IsNullOrEmpty(relLink))
                        {
                            string mappedDir = Path.GetDirectoryName(mappedFileName);
                            string mappedFile = Path.Combine(mappedDir, relLink);
                            // A src such as "..\..\x" that resolves outside the cache folder is
                            // refused, so downloads stay inside HtmlCache.
                            if (!IsInsideDirectory(mappedDir, mappedFile))
                            {
                                logger.Warn("Attribut 'src' verweist auf einen Pfad ausserhalb des Zwischenspeichers (bei link/file:'" + linkPath + "')");
                                continue;
                            }
                            string link = basePath + relLink;
                            string infomsg = string.Format("Start: Lade verlinkte Dateien herunter: {0} nach {1}", link, mappedFile);
                            logger.Info(infomsg);
                            DownloadMessage(link, mappedFile, manualMode);
                        }
                        else
                        {
                            logger.Warn("Attribut 'src' wurde nicht gefunden (bei link/file:'" + linkPath + "')");
                        }
                    }
                    string downloadStartMessage = string.Format("Start: Lade Link herunter: {0} nach {1}", linkPath, mappedFileName);
                    logger.Info(downloadStartMessage);
                    // Linked files are fetched before the page itself. By the time the page exists
                    // in the cache, and GetFileMapping starts pointing at it, its resources have
                    // already been attempted.
                    DownloadMessage(linkPath, mappedFileName, manualMode);
                }
            }
        }

        /// <summary>
        /// Both paths are made absolute, so ".." segments are resolved before the comparison. The
        /// trailing separator stops a sibling such as C:\cache2\x from passing as inside C:\cache.
        /// Case is ignored. Example: base C:\c\HtmlCache with path C:\c\HtmlCache\img\a.png gives
        /// true, while C:\c\HtmlCache\..\a.png becomes C:\c\a.png and gives false.
        /// </summary>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            string fullBase = Path.GetFullPath(baseDir);
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullBase += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Unpacks a downloaded non-news zip into its own folder or into ExtractSubPath below it.
        /// The ".zip" check is case-sensitive, so a name ending in ".ZIP" is left packed. An empty
        /// ExtractSubPath makes Path.Combine return dir itself. Failures are logged as warnings.
        /// </summary>
        private static void CheckUnzipFile(IFeedItem item)
        {
            if (item.IsNews)
            {
                return; //news brauchen nicht entpackt werden
            }

            if (item.DestinationPath.EndsWith(".zip") && File.Exists(item.DestinationPath))
            {
                try
                {
                    FileUnzipper unzipper = new FileUnzipper(null);
                    string dir = Path.GetDirectoryName(item.DestinationPath);

                    string extractSubPath = item.ExtractSubPath;

                    string targetDir = Path.Combine(dir, extractSubPath);

                    if (!Directory.Exists(targetDir))
                    {
                        Directory.CreateDirectory(targetDir);
                    }

                    unzipper.UnzipFile(item.DestinationPath, targetDir);
                }
                catch (Exception exception)
                {
                    logger.Warn("Datei {0} konnte nicht entpackt werden: {1}", item.DestinationPath, exception.Message);
                }
            }
        }

        /// <summary>
        /// The state starts as up to date and is passed through every DownloadFeedItem call. That
        /// method only ever changes it to STATE_UPDATE_AVAILABLE, so one item with new data keeps
        /// it there. Example: of three items, only the second downloads new data; the run still
        /// ends with update available. Only in that case is the news list rebuilt, and FeedModified
        /// fires either way.
        /// </summary>
        internal void DownloadFeeds(IContextMode manualMode)
        {
            logger.Info("Downloading news...");
            FEED_ITEM_STATE state = FEED_ITEM_STATE.STATE_FEED_UP_TO_DATE;
            foreach (IFeedItem item in _feedItems)
            {
                state = DownloadFeedItem(item, manualMode, state);
            }
            if (state == FEED_ITEM_STATE.STATE_UPDATE_AVAILABLE)
            {
                UpdateNewsList();
            }
            OnFeedModified(new FeedModifiedEventArgs("", state));
        }

        /// <summary>
        /// Das HTTP-Conditional-Request Verhalten findet hier statt.
        /// Speichert die Feed-Datei und versucht die durch die Feed-Datei verlinkten Dateien herunterzuladen
        /// </summary>
        /// <param name="item"></param>
        /// <param name="manualMode"></param>
        /// <param name="feedItemState"> </param>
        private FEED_ITEM_STATE DownloadFeedItem(IFeedItem item, IContextMode manualMode, FEED_ITEM_STATE feedItemState)
        {
            // Returns the incoming state, or STATE_UPDATE_AVAILABLE once new data was written. The
            // request headers come from the item's earlier conf data, so a server that answers 304
            // sends no body. Failures are handled inside: they are logged and shown only in manual
            // mode, and critical ones are rethrown.
            logger.Info("Bearbeite item '{0}'", item.SourceUrl);
            try
            {
                string reqPath = item.SourceUrl;
                
                // The request is disposed when the using block ends, including on the early
                // returns.
                using (LisaWebRequest req = LisaWebRequest.Create(reqPath, manualMode))
                {
                    XmlDocument doc = new XmlDocument();
                    // doc collects this item's conditional-request data. It starts with only an
                    // XML declaration and is filled by item.Load when earlier data exists.
                    doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));

                    // Conditional headers are sent only when both the earlier download and its
                    // conf file exist. Otherwise a 304 answer would leave no local copy to fall
                    // back on.
                    if (File.Exists(item.DestinationPath) && File.Exists(item.FeedConfigFullName))
                    {
                        // Falls alte conf-Datei vorhanden: Attributwerte auslesen und fuer Request verwenden
                        item.Load(doc);
                        XmlElement conditionalElem = item.GetOrCreateConditionalElement(doc);
                        if (conditionalElem != null)
                        {
                            string etag = "";
                            XmlNode eTagElem = conditionalElem.SelectSingleNode("ETag");
                            if (eTagElem != null)
                            {
                                etag = eTagElem.InnerText;
                                if (!String.IsNullOrEmpty(etag))
                                {
                                    req.AddHeader("If-None-Match", etag);
                                }
                            }
                            // The ETag goes into If-None-Match and the stored LastModifiedGmt
                            // attribute into If-Modified-Since, each only when it is non-empty.
                            string lastModified = conditionalElem.GetAttribute("LastModifiedGmt");
                            if (!String.IsNullOrEmpty(lastModified))
                            {
                                req.AddHeader("If-Modified-Since", lastModified);
                            }
                            logger.Info("Conditional Request: Etag {0} Modified Since: {1}", etag, lastModified);
                        }
                    }

                    try
                    {

                        logger.Info("Excecuting request... '{0}'", item.SourceUrl);
                        req.ExecuteRequest();
                        logger.Info("Finished request");
                        // The response body is written to DestinationPath and replaces the earlier
                        // download.
                        req.WriteToFile(item.DestinationPath);
                        string lastModifiedNew = req.GetHeader("Last-Modified");
                        string eTagNew = req.GetHeader("ETag");

                        // Falls Datei in XML geschrieben wurde, conf-Datei erstellen bzw. updaten
                        try
                        {
                            // The validators from the new response replace the old ones in doc,
                            // and the element is created when absent. XML errors are reported in
                            // manual mode and other errors are only logged; in both cases the
                            // download still counts as successful.
                            XmlElement conditionalElem = item.GetOrCreateConditionalElement(doc);
                            if (conditionalElem != null)
                            {
                                XmlNode eTagElem = conditionalElem.SelectSingleNode("ETag");
                                if (eTagElem == null)
                                {
                                    eTagElem = conditionalElem.AppendChild(doc.CreateElement("ETag"));
                                }
                                eTagElem.InnerText = eTagNew;
                                conditionalElem.SetAttribute("LastModifiedGmt", lastModifiedNew);
                            }
                        }
                        catch (XmlException exception)
                        {
                            if (manualMode.ManualMode)
                            {
                                Error.ShowErrorMessage(manualMode.Window, ErrorCode.ConditionalGet, "Fehler beim Speichern der ConditionalGet Daten fuer die Feeds", exception.StackTrace);
                            }
                        }
                        catch (Exception)
                        {
                            string message = string.Format("Fehler beim Speichern von ConditionalGet Datei: '{0}'", item.FeedConfigFullName);
                            logger.Info(message);
                            logger.Info("Fehler beim Speichern von ConditionalGet: Datei '{0}'", item.FeedConfigFullName);
                        }

                        // IsCheckNecessary reads this timestamp, so the next automatic check waits
                        // three hours from now.
                        feedItemState = FEED_ITEM_STATE.STATE_UPDATE_AVAILABLE;
                        logger.Info("Written to file: {0}", item.DestinationPath);
                        ConfigManager.Instance.LastSuccessfulNewsUpdateDate = DateTime.Now;
                        // Zip payloads of non-news items are unpacked right after the download.
                        CheckUnzipFile(item);
                    }
                    /* catch the WebException of the Request*/
                    catch (LxWebException exception)
                    {
                        // Non-success HTTP answers arrive as LxWebException. A 304 means the local
                        // copy is current: the timestamp is refreshed, the response data are
                        // passed to the item, and the state stays unchanged. A 404 is only logged,
                        // and other codes are shown in manual mode. All three cases return without
                        // touching the news content.
                        switch (exception.HttpStatusCode)
                        {
                            case HttpStatusCode.NotModified:
                                ConfigManager.Instance.LastSuccessfulNewsUpdateDate = DateTime.Now;
                                item.SetResponseDateForNewsAndSave(manualMode, req, doc);
                                break;
                            case HttpStatusCode.NotFound:
                                logger.Error("Der Server meldete '{0}' wurde nicht gefunden.", reqPath);
                                break;
                            default:
                                if (manualMode.ManualMode)
                                {
                                    string message = string.Format("Es ist ein Fehler beim Herunterladen der Nachrichten von '{0} aufgetreten:", item.SourceUrl);
                                    Error.InfoException(manualMode.Window, message, exception);
                                }
                                break;
                        }
                        return feedItemState;
                    }
                    // Reached only after a successful download. The request and the conditional
                    // data are handed to the item.
                    item.SetResponseDateForNewsAndSave(manualMode, req, doc);
                    // News feeds are parsed again from disk so that FeedContent matches the new
                    // file, and their linked pages are cached. A parse failure returns before
                    // FeedContent changes, but the state already says update available because of
                    // the download above.
                    if (item.IsNews)
                    {
                        if (File.Exists(item.DestinationPath))
                        {
                            XmlDocument rssDoc = new XmlDocument();
                            rssDoc.XmlResolver = null;
                            try
                            {
                                rssDoc.Load(item.DestinationPath);
                            }
                            catch (Exception exception)
                            {
                                string message = string.Format("Die Datei {0} von {1} hat ein ungültiges Format: {2}", item.DestinationPath, item.SourceUrl, exception.Message);
                                if (manualMode.ManualMode)
                                {
                                    Error.ShowError(manualMode.Window, message);
                                }
                                return feedItemState;
                            }

                            item.FeedContent = rssDoc;
                            feedItemState = FEED_ITEM_STATE.STATE_UPDATE_AVAILABLE;

                            try
                            {
                                // A failure while caching linked files leaves the state as update
                                // available. It is reported through ErrorException, and manual
                                // mode decides whether a dialog appears.
                                DownloadLinkedFiles(item, rssDoc, manualMode);
                            }
                            catch (Exception exception)
                            {
                                if (Error.IsCriticalException(exception))
                                {
                                    throw;
                                }
                                string message = string.Format("Es trat ein Fehler beim Herunterladen der verknüpften Dateien von '{0}' auf ", item.DestinationPath);
                                Error.ErrorException(message, exception, manualMode.ManualMode);
                                return feedItemState;
                            }
                        }
                        return feedItemState;
                    }
                }// Using
            }
            catch (Exception exception)
            {
                // Any other non-critical failure, such as creating the request or writing files,
                // is logged and shown in manual mode. The method returns the state reached so far,
                // which may already be update available.
                if (Error.IsCriticalException(exception))
                {
                    throw;
                }
                logger.Error(exception.Message);
                if (manualMode.ManualMode)
                {
                    Error.ShowError(manualMode.Window, "Es ist ein Fehler beim Herunterladen der Nachrichten aufgetreten: " + exception.Message);
                }
                return feedItemState;
            }
            // Non-news items end here after a successful download.
            return feedItemState;
        }

        /// <summary>
        /// Gibt den Dateinamen bzw. Pfadnamen des Defaultpfads zureuck in dem die Feed-Dateien
        /// abgelegt sind
        /// </summary>
        /// <returns></returns>
        public string GetDefaultFeedDirectory()
        {
            // Two-step lookup: ResourcesEx.RegFeedDir names a registry entry, and
            // RegUtil.GetRegString reads the directory from that entry. If either step yields
            // nothing, an ApplicationException names the missing piece, and LoadFeedList shows
            // that message.
            string registryEntry = ResourcesEx.RegFeedDir;
            if (string.IsNullOrEmpty(registryEntry))
            {
                throw new ApplicationException("Der Eintrag RegFeedDir wurde nicht in der '.exe.config'-Datei gefunden.");
            }
            string feedDir = RegUtil.GetRegString(registryEntry);
            if (string.IsNullOrEmpty(feedDir))
            {
                string message = string.Format("Der Eintrag '{0}' wurde nicht in der Registry gefunden oder ist leer.", registryEntry);
                throw new ApplicationException(message);
            }
            return feedDir;
        }

        #region IFeedManager Members

        /// <summary>
        /// Raised at the end of every DownloadFeeds call with the combined state of all items.
        /// </summary>
        public event FeedModifiedHandler FeedModified;

        /// <summary>
        /// Raised by OnStateChanged after a read flag changed.
        /// </summary>
        public event EventHandler NewsStateChanged;

        /// <summary>
        /// Returns the live list, so callers that add or remove items change what DownloadFeeds and
        /// UpdateNewsList process.
        /// </summary>
        public List<IFeedItem> FeedItems
        {
            get { return _feedItems; }
        }

        /// <summary>
        /// Handlers run on the calling thread; in DownloadFeeds this happens after the news list
        /// was rebuilt.
        /// </summary>
        protected void OnFeedModified(FeedModifiedEventArgs e)
        {
            if (FeedModified != null) { FeedModified(this, e); }
        }

        public static IFeedManager Instance
        {
            get { return _instance; }
        }

        #endregion
    }
}
