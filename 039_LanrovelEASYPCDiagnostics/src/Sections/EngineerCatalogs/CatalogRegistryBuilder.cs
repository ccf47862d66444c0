/*
 * Builds an XML catalog index in memory and returns it as a stream positioned at its start. The
 * index has a Catalogs root and one Catalog element per .afc file found, with the file's name,
 * version and folder as attributes. Build resets the shared static document, Search walks the
 * folders, and AppendCatalog adds one element per file. Both helpers depend on Build having
 * created the document first.
 */
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using System;
using System.IO;
using System.Xml;

namespace Lanrovel.EASYPCDiagnostics.Sections.EngineerCatalogs
{
    public sealed class CatalogRegistryBuilder
    {
        /// <summary>
        /// Shared by all calls and replaced on each Build. Search and AppendCatalog write into
        /// whichever document Build created last.
        /// </summary>
        private static XmlDocument doc;

        private CatalogRegistryBuilder() { }

        public static Stream Build(string path, bool recursive)
        {
            doc = new XmlDocument();
            doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            var root = doc.CreateElement("Catalogs");
            doc.AppendChild(root);
            Search(path, recursive);

            var stream = new MemoryStream();
            doc.Save(stream);
            // Rewinds after saving so the caller reads the XML from its first byte instead of from
            // the end of the stream.
            stream.Seek(0, SeekOrigin.Begin);

            return stream;
        }

        /// <summary>
        /// Works depth-first: a folder's own files are added before its subfolders are visited. A
        /// missing folder makes Directory.GetFiles throw out to Build's caller.
        /// </summary>
        private static void Search(string path, bool recursive)
        {
            foreach (string file in Directory.GetFiles(path, "*.afc"))
            {
                AppendCatalog(file);
            }

            if (recursive)
            {
                foreach (string subdir in Directory.GetDirectories(path))
                {
                    Search(subdir, recursive);
                }
            }
        }

        private static void AppendCatalog(string filename)
        {
            if (!File.Exists(filename))
            {
                return;
            }

            var xdoc = new XmlDocument();
            xdoc.Load(filename);

            // If reading the name fails, the version stays null as well, because the try block
            // stops at the first failure. The Catalog element is still written.
            string _Name = null;
            string _Version = null;
            try
            {
                _Name = xdoc.DocumentElement["name"].InnerText;
                _Version = xdoc.DocumentElement["version"].InnerText;
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }

            try
            {
                var xElement = doc.CreateElement("Catalog");

                doc.DocumentElement.AppendChild(xElement);

                XmlAttribute xName = doc.CreateAttribute("name");
                xName.Value = _Name;
                xElement.Attributes.Append(xName);
                XmlAttribute xVersion = doc.CreateAttribute("version");
                xVersion.Value = _Version;
                xElement.Attributes.Append(xVersion);
                XmlAttribute xLocation = doc.CreateAttribute("location");
                xLocation.Value = Path.GetDirectoryName(filename);
                xElement.Attributes.Append(xLocation);
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }
    }
}
