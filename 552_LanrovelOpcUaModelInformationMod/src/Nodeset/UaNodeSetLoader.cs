/*
 * Turns nodeset XML into UANodeSet objects and back. Loading from a file or from a string both end
 * in LoadNodeSetFromXml, which hands the text to InformationModelPersistor, and saving goes
 * through the same persistor. CreateEmptyNodeSet instead fills an embedded XML template by text
 * substitution and deserializes it directly with XmlSerializer, so it does not pass through the
 * persistor.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using OpcInformationModel;
using OpcUaMappingEditor.Persistence.Contracts.Helper;

namespace Lanrovel.OpcUaModel.InformationModel.Nodeset
{
    /// <summary>
    /// A class that loads UANodeSet objects.
    /// </summary>
    public static class UaNodeSetLoader
    {
        /// <summary>
        /// Loads a <see cref="UANodeSet"/> from a file.
        /// </summary>
        /// <exception cref="ArgumentNullException">The file is null.</exception>
        /// <exception cref="ArgumentException">The file does not exist.</exception>
        public static UANodeSet LoadNodeSetFromFile(string file)
        {
            // The file is checked to exist before it is read, so an absent path raises
            // ArgumentException rather than FileNotFoundException.
            if (file == null) throw new ArgumentNullException(nameof(file));
            if (!File.Exists(file)) throw new ArgumentException("Specified file does not exist.",nameof(file));
            var xml = File.ReadAllText(file);
            return LoadNodeSetFromXml(xml);
        }

        /// <summary>
        /// Domain serves as namespace URI, model URI, browse name and display name. The version
        /// string is inserted as given, and String.Replace with a null value simply removes the
        /// placeholder.
        /// </summary>
        public static UANodeSet CreateEmptyNodeSet(string domain, string version, DateTime publicationDate) {
            if (String.IsNullOrEmpty(domain)) {
                throw new ArgumentException("Value cannot be null or empty.", nameof(domain));
            }

            // The template is read from a manifest resource named after this class's namespace. If
            // the resource cannot be found, the stream is null and the StreamReader constructor
            // throws.
            string xml;
            using (var streamReader =
                new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(UaNodeSetLoader)
                    .Namespace + ".EmptyModel.xml"))) {
                xml = streamReader.ReadToEnd();
            }

            var namespaceUri = domain;
            var modelUri = domain;
            // Only the date part is kept. The text is always midnight UTC, with the year padded to
            // four digits and the month and day to two.
            var modelPublicationDate = $"{publicationDate.Year:D4}-{publicationDate.Month:D2}-{publicationDate.Day:D2}T00:00:00Z";
            var symbolicName = "";
            // Every character that is not a Unicode letter or digit becomes an underscore. For
            // example, "my.domain-x" becomes "my_domain_x".
            foreach (var c in domain) {
                if (!Char.IsLetterOrDigit(c)) {
                    symbolicName += "_";
                    continue;
                }

                symbolicName += c.ToString();
            }
            var modelBrowseName = domain;
            var modelDisplayName = domain;
            // The namespace version is fixed and does not follow the version argument.
            var namespaceVersion = "1.0.0";
            
            // Values are inserted as raw text with no XML escaping. Characters such as & or < in
            // domain therefore reach the XML reader unchanged.
            xml = xml.Replace("$NamespaceUri$", namespaceUri);
            xml = xml.Replace("$ModelUri$", modelUri);
            xml = xml.Replace("$ModelPublicationDate$", modelPublicationDate);
            xml = xml.Replace("$ModelVersion$", version);
            xml = xml.Replace("$SymbolicName$", symbolicName);
            xml = xml.Replace("$ModelBrowseName$", modelBrowseName);
            xml = xml.Replace("$ModelDisplayName$", modelDisplayName);
            xml = xml.Replace("$NamespaceVersion$", namespaceVersion);
            
            var textReader = new StringReader(xml);
            var serializer = new XmlSerializer(typeof(UANodeSet));
            UANodeSet o;
            using (var reader = XmlReader.Create(textReader)) {
                o = (UANodeSet)serializer.Deserialize(reader);
            }

            // Items is never null on return, so callers can read or extend it without a null
            // check.
            if (o.Items == null) {
                o.Items = new UANode[] { };
            }
            return o;
        }
        
        /// <summary>
        /// Loads a <see cref="UANodeSet"/> from a string with xml encoding.
        /// </summary>
        public static UANodeSet LoadNodeSetFromXml(string xml) {
            // All string-based loading goes through this one call.
            return InformationModelPersistor.LoadFromXml(xml);
        }

        /// <summary>
        /// Serializes a <see cref="UANodeSet"/> to a string with xml encoding.
        /// </summary>
        public static string SaveNodeSet(UANodeSet uaNodeSet, XmlSerializerNamespaces xmlNamespaces = null)
        {
            // When xmlNamespaces is omitted, null is passed on to the persistor.
            return InformationModelPersistor.SaveToXml(uaNodeSet, xmlNamespaces);
        }
    }
}
