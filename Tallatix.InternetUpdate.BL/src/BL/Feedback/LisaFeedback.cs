/*
 * Holds feedback about an operation's outcome, the calling method, the version and error details,
 * and turns itself into an XmlDocument through XmlSerializer. The serializer writes through a
 * writer appended to the new document's navigator; a failure is logged as fatal and rethrown.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using Hmg.Core.Diagnostics.Logging;

namespace Tallatix.InternetUpdate.BL.Feedback
{
    public class LisaFeedback
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public Operation Operation { get; set; }
        public ActionResult Result { get; set; }
        public string Method { get; set; }
        public string Parameter { get; set; }
        public string LisaVersion { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorType { get; set; }
        public string ErrorDescription { get; set; }

        public FeedbackUpdate Update { get; set; }

        private static readonly CultureInfo Ci = CultureInfo.InvariantCulture;

        public XmlDocument ToXmlDocument()
        {
            try
            {
                XmlDocument document = new XmlDocument();
                XPathNavigator outnav = document.CreateNavigator();
                // The using block must close the writer before the document is returned, since the
                // appended content is committed to the document when the writer closes.
                using (XmlWriter xw = outnav.AppendChild())
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof (LisaFeedback));
                    xmlSerializer.Serialize(xw, this);
                }

                return document;

            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception in ToXmlDocument: {0}, {1}", ex.GetType(), ex.Message);
                throw;
            }
        }
    }
}
