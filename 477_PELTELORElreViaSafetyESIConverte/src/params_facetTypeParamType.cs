namespace PELTELOR.ElreVia.SafetyESIConverter {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum params_facetTypeParamType {
        
        int_32,
        
        int_64,
        
        @enum,
        
        blob,
        
        text,
        
        float_32,
        
        float_64,
    }
}
