/*
 * Turns option objects into XML files and back with XmlSerializer, one file per call, with no
 * state kept between calls.
 */
using System.Xml;
using System.Xml.Serialization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Services;

namespace Lanrovel.Implementations.Configuration
{
    /// <summary>
    /// Writes or reads xml configuration files.
    /// </summary>
    [Component]
    public class XmlConfigurationAccess : IXmlConfigurationAccess
    {
        /// <summary>
        /// A missing file, or XML that does not match T, throws from XmlReader or Deserialize.
        /// </summary>
        public T Read<T>(string filePath) where T : class, new()
        {
            XmlSerializer ser = new XmlSerializer(typeof(T));
            using (XmlReader rdr = XmlReader.Create(filePath))
            {
                return ser.Deserialize(rdr) as T;
            }
        }

        public void Write<T>(string filePath, T config) where T : class, new()
        {
            XmlSerializer ser = new XmlSerializer(typeof(T));

            // The output is indented and has no XML declaration. Through the single empty
            // namespace below, the root element also gets no xsi or xsd namespace attributes.
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
            using (XmlWriter writer = XmlWriter.Create(filePath, settings))
            {
                ser.Serialize(writer, config, ns);
            }
        }
    }
}
