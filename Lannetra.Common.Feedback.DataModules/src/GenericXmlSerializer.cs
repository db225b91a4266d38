using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Lannetra.Common.Feedback.DataModules {
    
    /// <summary>
    /// The generic XML serializer.
    /// </summary>
    /// <typeparam name="T">
    /// The return value
    /// </typeparam>
    public class GenericXmlSerializer<T> where T: new() {
        /// <summary>
        /// Loads generic data from an XML data stream.
        /// </summary>
        /// <param name="xmlDataStream">
        /// The XML data stream for deserialization.
        /// </param>
        /// <returns>
        /// An instance of type <typeparamref name="T"/> if the deserialization was
        /// successful; otherwise a dedicated class instance of <typeparamref name="T"/>.
        /// </returns>
        public T LoadFromXml(Stream xmlDataStream)
        {
            // A null or empty stream yields a fresh T rather than a deserialization error; for
            // value types default(T) is returned, for reference types new T().
            if (xmlDataStream == null || xmlDataStream.Length == 0)
                return default(T) != null ? default(T) : new T();

            // Deserialize throws InvalidOperationException on malformed XML; only the empty case
            // is mapped to a default instance.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            return (T) xmlSerializer.Deserialize(xmlDataStream);
        }

        /// <summary>
        /// Loads generic data from an XML data string.
        /// </summary>
        /// <param name="xmlData">
        /// The raw XML data for deserialization.
        /// </param>
        /// <returns>
        /// An instance of type <typeparamref name="T"/> if the deserialization was
        /// successful; otherwise a dedicated class instance of <typeparamref name="T"/>.
        /// </returns>
        public T LoadFromXml(string xmlData)
        {
            // The XML is turned into UTF-8 bytes, so a declared encoding other than UTF-8 in the
            // string would not match the actual bytes.
            byte[] byteArray = Encoding.UTF8.GetBytes(xmlData);
            using (MemoryStream stream = new MemoryStream(byteArray))
            {
                return LoadFromXml(stream);
            }
        }

        /// <summary>
        /// Loads generic data from a specified XML data file.
        /// </summary>
        /// <param name="xmlFile">
        /// The XML data file to deserialize.
        /// </param>
        /// <returns>
        /// An instance of type <typeparamref name="T"/> if the deserialization was
        /// successful; otherwise a dedicated class instance of <typeparamref name="T"/>.
        /// </returns>
        public T LoadFromXml(FileInfo xmlFile)
        {
            // A null file follows the same rule as an empty stream: the caller gets a default
            // instance, not an exception.
            if (xmlFile == null)
                return default(T) != null ? default(T) : new T();

            // OpenOrCreate creates an empty file when none exists; the zero-length check in the
            // stream overload then returns a new T instead of throwing.
            Stream xmlDataStream = xmlFile.Open(FileMode.OpenOrCreate, FileAccess.Read);
            try
            {
                return LoadFromXml(xmlDataStream);
            }
            finally
            {
                if (xmlDataStream != null) xmlDataStream.Dispose();
            }
        }

        /// <summary>
        /// Serializes an <see cref="object"/> of type <typeparamref name="T"/> into an XML data stream.
        /// </summary>
        /// <param name="serializableObject">
        /// The serializable object.
        /// </param>
        /// <param name="xmlDataStream">
        /// The XML data stream that should receive the serialized object.
        /// </param>
        public void SaveToXml(T serializableObject, Stream xmlDataStream)
        {
            // A null target stream silently writes nothing.
            if (xmlDataStream == null)
                return;

            XmlSerializer xmlSerializer = new XmlSerializer(typeof (T));
            xmlSerializer.Serialize(xmlDataStream, serializableObject);
        }

        /// <summary>
        /// Serializes an <see cref="object"/> of type <typeparamref name="T"/> into an XML data string.
        /// </summary>
        /// <param name="serializableObject">
        /// The serializable object.
        /// </param>
        /// <returns>
        /// The serialized <see cref="object"/> as a string.
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times",
                         Justification = "The object will never be disposed twice!")]
        public string SaveToXml(T serializableObject)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                SaveToXml(serializableObject, stream);
                // The stream must be rewound after serializing, otherwise ReadToEnd starts at the
                // end and returns an empty string.
                stream.Position = 0;
                // Disposing the reader also disposes the memory stream, which the outer using
                // disposes again.
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Serializes an <see cref="object"/> of type <typeparamref name="T"/> into a specified XML data file.
        /// </summary>
        /// <param name="serializableObject">
        /// The serializable object.
        /// </param>
        /// <param name="xmlFile">
        /// The XML data file that should receive the serialized object.
        /// </param>
        public void SaveToXml(T serializableObject, FileInfo xmlFile)
        {
            if (xmlFile == null)
                return;
            
            // FileMode.Create truncates an existing file, so a shorter document leaves no trailing
            // bytes from the old content.
            using (Stream xmlDataStream = xmlFile.Open(FileMode.Create, FileAccess.Write)) {
                SaveToXml(serializableObject, xmlDataStream);
            }
        }
    }
}
