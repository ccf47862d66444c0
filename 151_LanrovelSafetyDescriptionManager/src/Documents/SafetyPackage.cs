/*
 * Reads safety packages, zip archives of safety document XML files and images, into a
 * SafetyDocument. Open walks the archive once, parses each document entry into an element tree
 * through ReadDocument and ReadChildren, and closes the archive; the package keeps only the file,
 * so GetImageFile and GetImage reopen the archive on each call and need the file still at its
 * path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument;

namespace Lanrovel.Safety.Documents
{
    /// <summary>
    /// A safety package (.lsp): a zip archive holding the safety documents (*.lsd, XML with the
    /// root LanrovelSafetyDocument) and the image files they name. The document without a Resource
    /// element is the main document; the others are its resource documents.
    /// </summary>
    public class SafetyPackage
    {
        private const string DocumentExtension = ".lsd";

        private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(nameof(SafetyPackage));

        private readonly FileInfo packageFile;

        private SafetyPackage(FileInfo packageFile, SafetyDocument safetyDocument)
        {
            this.packageFile = packageFile;
            SafetyDocument = safetyDocument;
        }

        public SafetyDocument SafetyDocument { get; private set; }

        /// <summary>
        /// Opens a package; null when the file is no readable package or holds no main document.
        /// </summary>
        public static SafetyPackage Open(FileInfo packageFile)
        {
            // Only I/O, zip format, XML and access errors are caught and logged with a null
            // result; any other exception leaves this method.
            try
            {
                var documents = new List<SafetyDocumentElement>();
                using (var archive = ZipFile.OpenRead(packageFile.FullName))
                {
                    // Entries are chosen by file-name extension, case-insensitive, anywhere in the
                    // archive; a document whose root is not LanrovelSafetyDocument yields null and
                    // is left out.
                    foreach (var entry in archive.Entries.Where(e => e.Name.EndsWith(DocumentExtension, StringComparison.OrdinalIgnoreCase)))
                    {
                        using (var stream = entry.Open())
                        {
                            var document = ReadDocument(stream);
                            if (document != null)
                            {
                                documents.Add(document);
                            }
                        }
                    }
                }

                // The first non-resource document in archive order is the main one; further
                // non-resource documents are dropped, and every resource document is passed on.
                var mainDocument = documents.FirstOrDefault(d => !d.IsResource);
                if (mainDocument == null)
                {
                    return null;
                }

                return new SafetyPackage(packageFile, new SafetyDocument(mainDocument, documents.Where(d => d.IsResource)));
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is XmlException || ex is UnauthorizedAccessException)
            {
                Logger.Warn(ex, "Cannot open safety package {0}", packageFile.FullName);
                return null;
            }
        }

        /// <summary>
        /// The bytes of a file in the package; null when the package holds no such file.
        /// </summary>
        public byte[] GetImageFile(string fileName)
        {
            using (var archive = ZipFile.OpenRead(packageFile.FullName))
            {
                // Zip entry names use forward slashes, so a path such as images\a.png becomes
                // images/a.png before the case-insensitive match on the full entry name; a null
                // name is treated as empty.
                var name = (fileName ?? string.Empty).Replace('\\', '/');
                var entry = archive.Entries.FirstOrDefault(e => string.Equals(e.FullName, name, StringComparison.OrdinalIgnoreCase));
                if (entry == null)
                {
                    return null;
                }

                using (var stream = entry.Open())
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return memory.ToArray();
                }
            }
        }

        public Image GetImage(string fileName)
        {
            var bytes = GetImageFile(fileName);
            // The stream stays open for the image's lifetime, as GDI+ requires.
            return bytes == null ? null : Image.FromStream(new MemoryStream(bytes));
        }

        private static SafetyDocumentElement ReadDocument(Stream stream)
        {
            var xml = new XmlDocument();
            xml.Load(stream);
            var root = xml.DocumentElement;
            if (root == null || root.Name != "LanrovelSafetyDocument")
            {
                return null;
            }

            var language = root.GetAttribute("Lang");
            // A missing or unparsable SchemaVersion attribute leaves schemaVersion null, and the
            // document falls back to version 1.0.
            Version.TryParse(root.GetAttribute("SchemaVersion"), out var schemaVersion);
            var document = new SafetyDocumentElement(new CultureInfo(language), schemaVersion ?? new Version(1, 0));
            ReadChildren(root, document);
            return document;
        }

        private static void ReadChildren(XmlElement xmlElement, ElementBase parent)
        {
            // Each child element, with its attributes as properties, is offered to the parent; a
            // null from CreateChildElement skips that element and its whole subtree.
            foreach (var child in xmlElement.ChildNodes.OfType<XmlElement>())
            {
                var properties = child.Attributes.Cast<XmlAttribute>().Select(a => new ElementProperty(a.Name, a.Value)).ToList();
                var element = parent.CreateChildElement(child.Name, properties);
                if (element == null)
                {
                    continue;
                }

                // Only text and CDATA nodes count, so whitespace and comment nodes are left out;
                // for <T>a<![CDATA[b]]></T> the text becomes ab.
                var textNodes = child.ChildNodes.OfType<XmlCharacterData>().Where(n => n is XmlText || n is XmlCDataSection).ToList();
                if (element is TextElement textElement && textNodes.Count > 0)
                {
                    textElement.Text = string.Concat(textNodes.Select(n => n.Value));
                }

                // The child's own subtree is read before it is added, so the parent receives a
                // fully built element.
                ReadChildren(child, element);
                parent.AddElement(element);
            }
        }
    }
}
