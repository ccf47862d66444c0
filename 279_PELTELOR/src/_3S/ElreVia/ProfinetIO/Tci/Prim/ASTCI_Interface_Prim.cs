/*
 * The XML names match the member names, so serializing C2 writes "C2"; Declarations only carries
 * the schema namespace constant.
 */
namespace _3S.ElreVia.ProfinetIO.Tci.Prim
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
        public const string SchemaVersion = "http://www.profibus.com/TCI/2006/03/Primitives";
    }
}
