using System.IO;
using System.Xml.Serialization;

namespace PlcDesigner.OpcUaMappingEditor.PlugIn.Generator
{
    /// <summary>
    /// The files of the OPC UA server package, written from its caller in BackEnd: the package's
    /// Manifest.manifest names its node sets, the main one and the base models it needs.
    /// </summary>
    public static class OpcUaServerFilesHandler
    {
        private static readonly XmlSerializer ManifestSerializer = new XmlSerializer(typeof(PackageManifest));

        public static PackageManifest ReadZipFilePackageManifest(Stream manifestStream)
        {
            using (manifestStream)
            {
                return (PackageManifest)ManifestSerializer.Deserialize(manifestStream);
            }
        }
    }

    public enum NodeSetType
    {
        Main,
        Base
    }

    public class PackageManifest
    {
        public ManifestNodeSet[] NodeSets { get; set; } = new ManifestNodeSet[0];
    }

    public class ManifestNodeSet
    {
        public NodeSetType Type { get; set; }

        public string FileName { get; set; }

        public string Uri { get; set; }

        public string Version { get; set; }

        public string[] BaseModels { get; set; } = new string[0];
    }
}
