/*
 * Writes and checks a small XML document whose root carries a SchemaVersion attribute and a Hash
 * attribute, where the hash is the Base64 SHA-512 of the root's child nodes serialized as text.
 * Write builds the root, computes the hash and streams the document as UTF-8. Read loads the XML
 * and returns a PackageMetaInfo only when a stored hash exists and matches a fresh computation,
 * otherwise null. Attributes are not child nodes, so they are outside the hash.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Security.Cryptography;
using System.Xml;

namespace DrameTro.MetaInfo
{
    public class PackageMetaInfo
    {
    }

    public static class PackageMetaInfoXml
    {
        private const string PackageMetaInfoElementName = "PackageMetaInfo";

        private const string SchemaVersionAttributeName = "SchemaVersion";
        private const string HashAttributeName = "Hash";

        public static PackageMetaInfo Read(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));

            var document = XDocument.Load(stream);
            if (document?.Root == null)
            {
                return null;
            }

            // The compared value comes from the Hash attribute; a missing attribute returns null
            // before any hashing.
            var schemaVersion = document.Root.Attribute(HashAttributeName)?.Value;
            if (schemaVersion == null)
            {
                return null;
            }

            var innerXmlToHash = InnerXml(document.Root);

            // Ordinal string comparison of the two Base64 strings, so any change in the child
            // nodes' text gives a mismatch.
            if (!ComputeHash(innerXmlToHash).Equals(schemaVersion))
            {
                // Hash computation doesn't match the hash stored in the file
                return null;
            }

            return new PackageMetaInfo();
        }

        public static void Write(Stream stream, PackageMetaInfo metaInfo)
        {
            var document = new XDocument();
            var rootElement = new XElement(PackageMetaInfoElementName);
            document.Add(rootElement);

            rootElement.Add(new XAttribute(SchemaVersionAttributeName, "1.0"));
            rootElement.Add(new XAttribute(HashAttributeName, ComputeHash(InnerXml(rootElement))));

            // Closing the writer also closes the stream passed in.
            var xmlTextWriter = new XmlTextWriter(stream, Encoding.UTF8);
            document.WriteTo(xmlTextWriter);
            xmlTextWriter.Close();
        }

        /// <summary>
        /// Concatenates each child node's ToString output, so the hash depends on that exact text,
        /// formatting included.
        /// </summary>
        private static string InnerXml(this XElement element)
        {
            if (element == null)
            {
                return string.Empty;
            }

            var innerXml = new StringBuilder();
            element.Nodes().ToList().ForEach(node => innerXml.Append(node));
            return innerXml.ToString();
        }

        private static string ComputeHash(string content)
        {
            byte[] bytes = new UTF8Encoding().GetBytes(content);
            return Convert.ToBase64String(SHA512.Create().ComputeHash(bytes));
        }
    }
}
