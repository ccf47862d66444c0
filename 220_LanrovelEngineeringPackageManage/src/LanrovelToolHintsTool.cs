namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System.Xml.Serialization;

    /// <summary>
    /// A tool named in the server hint file.
    /// </summary>
    public class LanrovelToolHintsTool
    {
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string Version { get; set; }
    }
}
