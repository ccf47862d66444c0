namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/Primitives")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    public enum APL_IntrinsicallySafeProtectionClassEnumT    {

        /// <remarks/>
        A,

        /// <remarks/>
        C,

        /// <remarks/>
        X,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/Primitives")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    public enum APL_PortClassEnumT    {

        /// <remarks/>
        PowerSource,

        /// <remarks/>
        PowerLoad,

        /// <remarks/>
        PowerCascade,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/Primitives")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    public enum APL_PowerClassEnumT    {

        /// <remarks/>
        A,

        /// <remarks/>
        C,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.profibus.com/GSDML/2003/11/Primitives")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    public enum APL_SegmentClassEnumT    {

        /// <remarks/>
        Spur,

        /// <remarks/>
        Trunk,
    }
}
