using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat.EtherCATDiagClass
{
    [Serializable]
    [GeneratedCode("xsd", "4.6.1590.0")]
    [XmlType(AnonymousType = true)]
    public enum DiagnosticsTypeDiagMessageFlagsDiagClass
    {
        error = 0,
        warning = 1,
        information = 2
    }
}
