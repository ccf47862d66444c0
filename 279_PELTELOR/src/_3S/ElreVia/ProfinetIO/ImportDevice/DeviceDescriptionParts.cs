// The parts of a device description (DeviceDescription-1.0.xsd) that DeviceDescription names and no part holds, in
// the form of the generated set beside it; written from their callers: the members they use, the rest of each part
// kept as it was read.
namespace _3S.ElreVia.ProfinetIO.ImportDevice
{
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Serialization;
    using PELTELOR.ElreVia.ProfinetIO.ImportDevice;

    /// <summary>The element names of the type definitions, one for each item of DeviceDescriptionTypes.Items.</summary>
    [System.SerializableAttribute()]
    [XmlType(Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        ArrayType,
        BitfieldType,
        EnumType,
        RangeType,
        StructType,
        UnionType,
    }

    /// <summary>Content of a part that no caller reads into, kept as it was read.</summary>
    public abstract class DeviceDescriptionPart
    {
        [XmlAnyElement]
        public List<XmlElement> Any { get; set; }

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr { get; set; }
    }

    /// <summary>The filter flags of the parameters.</summary>
    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public class DeviceDescriptionParameterFilterFlags : DeviceDescriptionPart
    {
    }

    /// <summary>One string table: the texts of a namespace in each language.</summary>
    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public class DeviceDescriptionStrings : DeviceDescriptionPart
    {
    }

    /// <summary>The files (icons, images, further descriptions) the description refers to.</summary>
    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public class DeviceDescriptionFiles : DeviceDescriptionPart
    {
    }

    /// <summary>One module the device can hold.</summary>
    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public class DeviceDescriptionModule : DeviceDescriptionPart
    {
    }

    /// <summary>The device: its identification, its information and its connectors.</summary>
    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public class DeviceDescriptionDevice
    {
        [XmlElement("DeviceIdentification")]
        public DeviceIdentificationType DeviceIdentification { get; set; }

        [XmlElement("DeviceInfo")]
        public DeviceDescriptionDeviceDeviceInfo DeviceInfo { get; set; }

        [XmlElement("Connector")]
        public List<DeviceDescriptionDeviceConnector> Connector { get; set; }

        [XmlAnyElement]
        public List<XmlElement> Any { get; set; }
    }

    /// <summary>The device's name, vendor, order number, description and image.</summary>
    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public class DeviceDescriptionDeviceDeviceInfo : DeviceDescriptionPart
    {
    }

    /// <summary>A connector of the device.</summary>
    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public class DeviceDescriptionDeviceConnector : ConnectorType
    {
    }
}
