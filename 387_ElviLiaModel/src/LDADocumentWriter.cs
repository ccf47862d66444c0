using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace ElviLia.Model
{
    /// <summary>
    /// Writes an LDA document to an XML file.
    /// </summary>
    internal class LDADocumentWriter
    {
        /// <summary>
        /// Writes the document and its children as indented UTF-8 XML, replacing the file.
        /// </summary>
        public void Write(LDADocument document, FileInfo ldaFile)
        {
            using (Stream stream = new FileStream(ldaFile.FullName, FileMode.Create))
            {
                Write(document, stream);
            }
        }

        /// <summary>
        /// Writes the document and its children as indented UTF-8 XML to the stream.
        /// </summary>
        public void Write(LDADocument document, Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 };
            using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
            {
                xmlWriter.WriteStartDocument();
                document.Write(xmlWriter, document.Culture ?? CultureInfo.InvariantCulture);
                xmlWriter.WriteEndDocument();
            }
        }
    }
}
