// The classes of the device description schema (DeviceDescription-1.0.xsd) that its other classes here name and no part
// holds, in the form of the generated set beside them; written from their callers: only the members they use. The
// custom data and the file reference kind are the device repository's (PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass).
namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>Who may change a parameter while the device is offline.</summary>
    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public enum ParameterTypeAttributesOfflineaccess
    {
        [XmlEnum("none")]
        None,
        [XmlEnum("read")]
        Read,
        [XmlEnum("write")]
        Write,
        [XmlEnum("readwrite")]
        Readwrite,
    }

    /// <summary>The IO channel a parameter is mapped to.</summary>
    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public enum ParameterTypeAttributesChannel
    {
        [XmlEnum("none")]
        None,
        [XmlEnum("input")]
        Input,
        [XmlEnum("output")]
        Output,
    }

    /// <summary>One named element of a structured value: its own elements, or its text.</summary>
    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public class ValueTypeElement
    {
        [XmlElement("Element")]
        public List<ValueTypeElement> Element { get; set; }

        [XmlText]
        public List<string> Text { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    /// <summary>A section of a parameter list: parameters and further sections.</summary>
    [System.SerializableAttribute()]
    [XmlType(Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public class ParameterSectionType : ParameterListType
    {
    }

    /// <summary>One bit range of a bit field type.</summary>
    [System.SerializableAttribute()]
    [XmlType(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public class BitfielddefTypeComponent : StructdefTypeComponent
    {
    }

    /// <summary>
    /// A connector of a device or module: the interface it offers and the parameters it holds for its host. Its other
    /// elements and attributes are kept as they were read.
    /// </summary>
    [System.SerializableAttribute()]
    [XmlType(Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public class ConnectorType
    {
        [XmlArray("HostParameterSet")]
        [XmlArrayItem("Parameter", typeof(ParameterType))]
        [XmlArrayItem("ParameterSection", typeof(ParameterSectionType))]
        public List<object> HostParameterSet { get; set; }

        [XmlAnyElement]
        public List<System.Xml.XmlElement> Any { get; set; }

        [XmlAttribute("interface")]
        public string Interface { get; set; }

        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr { get; set; }
    }
}
