/*
 * Describes one feed source and keeps its conditional-get state in an XML config file at
 * FeedConfigFullName. Load reads that file into a caller's document. GetOrCreateConditionalElement
 * finds or adds a ConditionalGet entry for SourceUrl under the /config root.
 * GetResponseDateForNews chains the two to read the stored ServerDate.
 * SetResponseDateForNewsAndSave records a response Date header for news feeds and writes the
 * document back to the same file.
 */
using System;
using System.Xml;
using Tallatix.InternetUpdate.BL.ErrorHandling;

namespace Tallatix.InternetUpdate.BL.Marketing
{
	class FeedItem : IFeedItem
	{
		#region Properties

		public string Name { get; private set; }

		public string DestinationPath { get; private set; }

		public string SourceUrl { get; private set; }

		public string ServerDate { get; set; }

		public XmlDocument FeedContent { get; set; }

		public bool IsNews { get; private set; }
		
		public string RssConfigFullName { get; private set; }
		
		public string FeedConfigFullName { get; private set; }
		
		public String Id { get; set; }
		
		#endregion
	
		#region Constructors
		
		public FeedItem(string name, string url, string destination, string feedConfigFullName, string rssConfigFullName, bool isNews)
		{
			Name = name;
			SourceUrl = url;
			DestinationPath = destination;
			ServerDate = "";
			FeedContent = new XmlDocument();
			FeedConfigFullName = feedConfigFullName;
			RssConfigFullName = rssConfigFullName;
			IsNews = isNews;
		}
		#endregion
		
		#region GetOrCreateConditionalElement
		public XmlElement GetOrCreateConditionalElement(XmlDocument feedConfigDocument)
		{
			// The root must be "config". If the document already has a different root element,
			// appending a second root throws.
			XmlNode configNode = feedConfigDocument.SelectSingleNode("/config");

			if (configNode == null)
			{
				configNode = feedConfigDocument.CreateElement("config");
				feedConfigDocument.AppendChild(configNode);
			}

			XmlElement result = null;

			foreach (XmlNode node in configNode.SelectNodes("ConditionalGet"))
			{
				XmlElement element = node as XmlElement;
				// Entries are matched on their Url attribute. A null SourceUrl is compared as "",
				// so it matches an entry whose Url is empty.
				if (element != null && element.HasAttribute("Url") && element.GetAttribute("Url") == (SourceUrl ?? ""))
				{
					result = element;
					break;
				}
			}

			if (result == null)
			{
				result = (XmlElement)configNode.AppendChild(feedConfigDocument.CreateElement("ConditionalGet"));
				result.SetAttribute("Url", SourceUrl);
			}

			return result;
		}
		#endregion

		#region GetResponseDateForNews
		public string GetResponseDateForNews()
		{
			XmlDocument feedConfigDocument = new XmlDocument();

			// If loading fails, the document stays empty, so the lookup below builds a new entry
			// in memory only. Nothing is saved here.
			Load(feedConfigDocument);

			XmlElement result = GetOrCreateConditionalElement(feedConfigDocument);

			// Returns "" when no date has been recorded yet, because GetAttribute yields an empty
			// string for a missing attribute.
			return result.GetAttribute("ServerDate");
		}
		#endregion
		
		#region SetResponseDateForNewsAndSave(IContextMode manualMode, LisaWebRequest webRequest, XmlDocument feedConfigDocument)
		
		public void SetResponseDateForNewsAndSave(IContextMode manualMode, LisaWebRequest webRequest, XmlDocument feedConfigDocument)
		{
			XmlElement conditionalElement = GetOrCreateConditionalElement(feedConfigDocument);
			if (IsNews)
			{
				var responseServerDate = webRequest.GetHeader("Date");
				
				if (string.IsNullOrEmpty(responseServerDate))
				{
					// Retries with a colon-suffixed header name when the plain "Date" lookup gives
					// nothing.
					responseServerDate = webRequest.GetHeader("Date:");
				}
				ServerDate = responseServerDate;
				conditionalElement.SetAttribute("ServerDate", ServerDate);
			}

			// Saving runs even for non-news feeds, so a newly created ConditionalGet entry is
			// persisted either way.
			try
			{
				feedConfigDocument.Save(FeedConfigFullName);
			}
			catch (Exception ex)
			{
				// Save failures are shown only in manual mode; otherwise they are silently
				// dropped.
				if (manualMode.ManualMode)
				{
					var infoText = String.Format("Fehler beim Speichern der Datei {0}. ", FeedConfigFullName);

					Error.InfoException(manualMode.Window, infoText, ex);
				}
			}
		}
		
		#endregion
		
		#region Load(XmlDocument feedConfigDocument)
		
		public void Load(XmlDocument feedConfigDocument)
		{
			try
			{
				feedConfigDocument.Load(FeedConfigFullName);
			}
			catch (Exception)
			{
				// An unreadable config file is deleted, so the next save writes a fresh file.
				// Errors from the delete are ignored.
				try
				{
					System.IO.File.Delete(FeedConfigFullName);
				}
				catch (Exception)
				{
				}
			}
		}
		
		#endregion

		#region GetExtractSubPath 
		public string ExtractSubPath	{ get; set;}
		
		#endregion 
	}
}
