// The diagnosis lists of a GSDML device description (channel diagnosis and unit diagnosis types), beside
// GSDML/GSDML.cs: the elements and attributes that the diagnosis message factory reads.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public partial class ApplicationProcessT
    {
        /// <remarks/>
        [XmlArrayItem("ChannelDiagItem", typeof(ChannelDiagItemT), IsNullable = false)]
        [XmlArrayItem("ProfileChannelDiagItem", typeof(ProfileChannelDiagItemT), IsNullable = false)]
        public ChannelDiagItemT[] ChannelDiagList { get; set; }

        /// <remarks/>
        [XmlArrayItem("UnitDiagTypeItem", typeof(UnitDiagTypeItemT), IsNullable = false)]
        public UnitDiagTypeItemT[] UnitDiagTypeList { get; set; }
    }

    /// <remarks>A channel error type the device names, with its extended error types.</remarks>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ChannelDiagItemT
    {
        /// <remarks/>
        public ExternalTextRefT Name { get; set; }

        /// <remarks/>
        public ExternalTextRefT Help { get; set; }

        /// <remarks/>
        [XmlArrayItem("ExtChannelDiagItem", IsNullable = false)]
        public ExtChannelDiagItemT[] ExtChannelDiagList { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort ErrorType { get; set; }
    }

    /// <remarks>A channel error type of a profile: valid for the submodules of that API only.</remarks>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ProfileChannelDiagItemT : ChannelDiagItemT
    {
        /// <remarks/>
        [XmlAttribute]
        public uint API { get; set; }
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class ExtChannelDiagItemT
    {
        /// <remarks/>
        public ExternalTextRefT Name { get; set; }

        /// <remarks/>
        public ExternalTextRefT Help { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort ErrorType { get; set; }
    }

    /// <remarks>A manufacturer specific diagnosis (user structure identifier below 0x8000) and its values.</remarks>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile")]
    public partial class UnitDiagTypeItemT
    {
        /// <remarks/>
        public ExternalTextRefT Name { get; set; }

        /// <remarks/>
        public ExternalTextRefT Help { get; set; }

        /// <remarks/>
        [XmlElement("Ref")]
        public UnitDiagTypeItemTRef[] Ref { get; set; }

        /// <remarks/>
        [XmlAttribute]
        public ushort UserStructureIdentifier { get; set; }
    }
}
