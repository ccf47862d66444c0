namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System.Xml.Serialization;

    /// <summary>
    /// The tool hint file: its checksum and the tools it names.
    /// </summary>
    [XmlRoot("LanrovelToolHints")]
    public class LanrovelToolHints
    {
        [XmlAttribute]
        public string SchemaVersion { get; set; }

        [XmlAttribute]
        public string Checksum { get; set; }

        [XmlElement("Tool")]
        public LanrovelToolHintsTool[] Tools { get; set; }
    }
}
