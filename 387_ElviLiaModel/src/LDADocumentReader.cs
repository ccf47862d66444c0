using System.IO;
using System.Xml;

namespace ElviLia.Model
{
    /// <summary>
    /// Reads an LDA document from its XML file.
    /// </summary>
    internal class LDADocumentReader
    {
        /// <summary>
        /// Reads the root element of the file and all its children into a new document of type T.
        /// </summary>
        public T Read<T>(FileInfo ldaFile) where T : LDADocument, new()
        {
            using (XmlReader xmlReader = XmlReader.Create(ldaFile.FullName))
            {
                xmlReader.MoveToContent();
                T document = new T();
                document.Read(xmlReader);
                return document;
            }
        }
    }
}
