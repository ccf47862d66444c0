// The safety device description (SDD) the converter writes: the schema classes its SDDBuilder fills
// and GSDMLConverter serializes, with the members they set (the schema enums are in SafetyDeviceFacetEnums.cs).
namespace PELTELOR.ElreVia.SafetyGSDMLConverter
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// XmlRoot with an empty namespace makes the serializer write the root element as
    /// safety_device_facet with no namespace.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class safety_device_facet
    {
        /// <summary>
        /// Public fields without attributes become child elements named after the field, written in
        /// declaration order; a null field writes no element.
        /// </summary>
        public safety_device_facetInfo info;
        public safety_device_facetProtocol_info protocol_info;
        public safety_device_facetIo_structure io_structure;
        /// <summary>
        /// An XmlElement on an array writes one parameters element per item with no wrapping
        /// element, and a null array writes none.
        /// </summary>
        [XmlElement("parameters")]
        public params_facetType[] parameters;
        /// <summary>
        /// A null string writes no attribute.
        /// </summary>
        [XmlAttribute]
        public string name;
    }

    [Serializable]
    public class safety_device_facetInfo
    {
        public string file_id;
        public string device_info;
        public string creator_info;
    }

    [Serializable]
    public class safety_device_facetProtocol_info
    {
        public safety_device_facetProtocol_infoProtocol_type protocol_type;
        [XmlElement("stack_params_info")]
        public safety_device_facetProtocol_infoBlob_section[] stack_params_info;
        [XmlAttribute]
        public string name;
        /// <summary>
        /// The serializer writes this attribute only when protocol_params_facetSpecified is true,
        /// following the name-plus-Specified convention; on reading, it sets that flag when the
        /// attribute is present.
        /// </summary>
        [XmlAttribute]
        public uint protocol_params_facet;
        [XmlIgnore]
        public bool protocol_params_facetSpecified;
        /// <summary>
        /// The same Specified convention governs module_adr_param through
        /// module_adr_paramSpecified.
        /// </summary>
        [XmlAttribute]
        public uint module_adr_param;
        [XmlIgnore]
        public bool module_adr_paramSpecified;
    }

    [Serializable]
    public class safety_device_facetProtocol_infoProtocol_type
    {
        [XmlAttribute]
        public bool fail_safe;
        /// <summary>
        /// XmlText writes the number as the element's text content, next to the fail_safe
        /// attribute.
        /// </summary>
        [XmlText]
        public int Value;
    }

    [Serializable]
    public class safety_device_facetProtocol_infoBlob_section
    {
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public string type;
        /// <summary>
        /// Unsigned attributes with no Specified companion are always written, even when they are
        /// zero.
        /// </summary>
        [XmlAttribute]
        public uint bit_offset;
        [XmlAttribute]
        public uint bit_length;
    }

    [Serializable]
    public class safety_device_facetIo_structure
    {
        public io_sectionType inputs;
        public io_sectionType outputs;
        [XmlAttribute]
        public bool pritatro;
    }

    [Serializable]
    public class io_sectionType
    {
        /// <summary>
        /// Unwrapped array: each channel element sits directly under inputs or outputs.
        /// </summary>
        [XmlElement("channel")]
        public channelType[] channel;
        [XmlAttribute]
        public uint bit_length;
    }

    [Serializable]
    public class channelType
    {
        /// <summary>
        /// Channels can hold child channel elements, so the channel tree may nest to any depth.
        /// </summary>
        [XmlElement("channel")]
        public channelType[] channel;
        /// <summary>
        /// An enum attribute is written as the member's name, or as its XmlEnum name where one is
        /// set.
        /// </summary>
        [XmlAttribute]
        public channelTypeType type;
        [XmlAttribute]
        public string logical_type;
        [XmlAttribute]
        public uint bit_offset;
        [XmlAttribute]
        public uint bit_length;
        [XmlAttribute]
        public string description;
        [XmlAttribute]
        public string unit;
        /// <summary>
        /// Written only when elementsSpecified is true.
        /// </summary>
        [XmlAttribute]
        public uint elements;
        [XmlIgnore]
        public bool elementsSpecified;
    }

    [Serializable]
    public class params_facetType
    {
        public params_facetTypeCrc_info crc_info;
        /// <summary>
        /// The field name differs from the XML name: each item is written as a param element.
        /// </summary>
        [XmlElement("param")]
        public params_facetTypeParam[] param_list;
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public uint blob_size;
        [XmlAttribute]
        public bool has_unit;
        [XmlAttribute]
        public bool pritatro;
    }

    [Serializable]
    public class params_facetTypeParam
    {
        /// <summary>
        /// Items mixes two kinds, written in array order: a params_facetTypeParamEnum_value item
        /// becomes an enum_value element and a params_facetTypeParamRange item becomes a range
        /// element. An object of any other type makes serialization throw.
        /// </summary>
        [XmlElement("enum_value", typeof(params_facetTypeParamEnum_value))]
        [XmlElement("range", typeof(params_facetTypeParamRange))]
        public object[] Items;
        [XmlAttribute]
        public uint id;
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public params_facetTypeParamType type;
        [XmlAttribute]
        public uint bit_offset;
        [XmlAttribute]
        public uint bit_length;
        [XmlAttribute]
        public string default_value;
        [XmlAttribute]
        public string description;
        [XmlAttribute]
        public string unit;
        [XmlAttribute]
        public bool hide;
        [XmlAttribute]
        public bool read_only;
    }

    [Serializable]
    public class params_facetTypeParamEnum_value
    {
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public int value;
    }

    [Serializable]
    public class params_facetTypeParamRange
    {
        [XmlAttribute]
        public long lower;
        [XmlAttribute]
        public long upper;
    }

    [Serializable]
    public class params_facetTypeCrc_info
    {
        /// <summary>
        /// Unwrapped: one blob_section element per item, each giving a bit offset and length.
        /// </summary>
        [XmlElement("blob_section")]
        public params_facetTypeCrc_infoBlob_section[] blob_section;
        [XmlAttribute]
        public uint bit_offset;
        [XmlAttribute]
        public uint bit_length;
        [XmlAttribute]
        public uint polynom;
        [XmlAttribute]
        public uint start_value;
        [XmlAttribute]
        public uint xor_mask;
        [XmlAttribute]
        public uint null_substitute;
        /// <summary>
        /// Like every enum attribute here, written by member name.
        /// </summary>
        [XmlAttribute]
        public params_facetTypeCrc_infoModification modification;
        [XmlAttribute]
        public params_facetTypeCrc_infoDirection direction;
    }

    [Serializable]
    public class params_facetTypeCrc_infoBlob_section
    {
        [XmlAttribute]
        public uint bit_offset;
        [XmlAttribute]
        public uint bit_length;
    }
}
