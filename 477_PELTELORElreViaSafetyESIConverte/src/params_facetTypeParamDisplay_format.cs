namespace PELTELOR.ElreVia.SafetyESIConverter {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum params_facetTypeParamDisplay_format {
        
        @default,
        
        hex,
    }
}
