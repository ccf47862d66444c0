namespace _3S.ElreVia.ProfinetIO.ImportDevice
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public enum ParameterTypeAttributesOnlineaccess {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("none")]
        None,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("read")]
        Read,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("write")]
        Write,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("readwrite")]
        Readwrite,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public enum StructdefTypeComponentOfflineaccess
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("none")]
        None,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("read")]
        Read,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("write")]
        Write,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("readwrite")]
        Readwrite,

    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public enum StructdefTypeComponentOnlineaccess {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("none")]
        None,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("read")]
        Read,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("write")]
        Write,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("readwrite")]
        Readwrite,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable = false)]
    public enum StopResetBehaviourType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KeepCurrentValues")]
        KeepCurrentValues,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("SetToDefault")]
        SetToDefault,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ExecuteProgram")]
        ExecuteProgram,
    }
}
