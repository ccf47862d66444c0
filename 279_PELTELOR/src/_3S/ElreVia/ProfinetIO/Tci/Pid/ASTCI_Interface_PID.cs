/*
 * Conformance class values C1 to C3, serialized under their own names, plus the schema namespace
 * string as a compile-time constant.
 */
namespace _3S.ElreVia.ProfinetIO.Tci.Pid
{
    using ProfinetIO;
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public enum ConformanceClassEnumT
    {
        [XmlEnum("C1")]
        C1,
        [XmlEnum("C2")]
        C2,
        [XmlEnum("C3")]
        C3,
    }

    public struct Declarations
    {
        public const string SchemaVersion = "http://www.profibus.com/TCI/2006/03/PID";
    }
}
