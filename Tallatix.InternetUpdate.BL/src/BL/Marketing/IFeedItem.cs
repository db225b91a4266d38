/*
 * Describes one feed item: its identifiers, its source and destination locations, its server date
 * and its loaded XML content. Its methods load the item from a feed configuration XmlDocument and
 * read or write the item's conditional element and news response date in that document.
 */
using System.Xml;
using Tallatix.InternetUpdate.BL.INet;
using Tallatix.Lisa.Interfaces;

namespace Tallatix.InternetUpdate.BL.Marketing
{
  public interface IFeedItem
  {
    string Id { get; set; }

    bool IsNews { get; }

    string Name { get; }

    string DestinationPath { get; }

    string SourceUrl { get; }

    string ServerDate { get; set; }

    XmlDocument FeedContent { get; set; }

    string RssConfigFullName { get; }

    string FeedConfigFullName { get; }

    string ExtractSubPath { get; }

    XmlElement GetOrCreateConditionalElement(XmlDocument feedConfigDocument);

    string GetResponseDateForNews();

    void SetResponseDateForNewsAndSave(IContextMode manualMode, LisaWebRequest webRequest, XmlDocument feedConfigDocument);

    void Load(XmlDocument feedConfigDocument);
  }
}
