using System;
using System.Xml;

namespace Tallatix.InternetUpdate.BL.Marketing
{
	public interface IFeedItem
	{
		String Id { get; set; }
		Boolean IsNews { get; }
		String Name { get; }
		String DestinationPath { get; }
		String SourceUrl { get; }
		
		/// <summary>
		/// Kept as text, not DateTime.
		/// </summary>
		String ServerDate { get; set; }
		XmlDocument FeedContent { get; set; }
		
		/// <summary>
		/// Gets RSS feed configuration file full name, including path.
		/// </summary>
		String RssConfigFullName { get; }
		
		/// <summary>
		/// Gets RSS feed content file full name, including path.
		/// </summary>
		String FeedConfigFullName { get; }
		
		/// <summary>
		/// As named, it may add an element to the caller's document, so the passed document can
		/// change.
		/// </summary>
		XmlElement GetOrCreateConditionalElement(XmlDocument feedConfigDocument);
		String GetResponseDateForNews();
		/// <summary>
		/// Works on the same feed config document the caller passes to Load and
		/// GetOrCreateConditionalElement.
		/// </summary>
		void SetResponseDateForNewsAndSave(IContextMode manualMode, Communication.LisaWebRequest webRequest, XmlDocument feedConfigDocument);
		void Load(XmlDocument feedConfigDocument);
	}
}
