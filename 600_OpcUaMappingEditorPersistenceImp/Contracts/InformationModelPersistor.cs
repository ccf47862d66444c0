// The project's own node set reader and writer (namespace OpcUaMappingEditor.Persistence.Contracts.Helper),
// which no part holds: 552's UaNodeSetLoader and 600's InformationModelPersistence hand on to it.
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using OpcInformationModel;

namespace OpcUaMappingEditor.Persistence.Contracts.Helper
{
    /// <summary>
    /// Each call builds its own XmlSerializer for UANodeSet; neither method keeps state.
    /// </summary>
    public static class InformationModelPersistor
    {
        public static UANodeSet LoadFromXml(string xml)
        {
            var serializer = new XmlSerializer(typeof(UANodeSet));
            // A document that does not fit the UANodeSet model makes Deserialize throw
            // InvalidOperationException.
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                return (UANodeSet)serializer.Deserialize(reader);
            }
        }

        public static string SaveToXml(UANodeSet uaNodeSet, XmlSerializerNamespaces xmlNamespaces)
        {
            var serializer = new XmlSerializer(typeof(UANodeSet));
            // UTF8Encoding(false) writes no byte order mark, so the decoded string does not start
            // with one.
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (var stream = new MemoryStream())
            {
                // The writer is disposed before ToArray so its buffered output is flushed into the
                // stream.
                using (var writer = XmlWriter.Create(stream, settings))
                {
                    // The given namespaces decide which prefixes the written elements carry.
                    serializer.Serialize(writer, uaNodeSet, xmlNamespaces);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
