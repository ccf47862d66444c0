using System.Xml.Serialization;

namespace DataSource.SymbolConfiguration.Persistence.Interface.SerializationModel
{
    /// <summary>
    /// Root of a symbol configuration file: the types of the symbols and the tree of symbol nodes.
    /// </summary>
    [XmlRoot("Symbolconfiguration")]
    public class Symbolconfiguration : Lanrovel.OpcUaModel.DataSources.Contracts.IDataSourceModel
    {
        [XmlArrayItem("TypeSimple", typeof(TypeSimple))]
        [XmlArrayItem("TypeArray", typeof(TypeArray))]
        [XmlArrayItem("TypeUserDef", typeof(TypeUserDef))]
        [XmlArrayItem("TypeCallable", typeof(TypeCallable))]
        public object[] TypeList { get; set; }

        [XmlArrayItem("Node", IsNullable = false)]
        public Node[] NodeList { get; set; }

        /// <summary>
        /// Checksum of the file the configuration was read from; it is not part of the file.
        /// </summary>
        [XmlIgnore]
        public uint SymbolFileCheckSum { get; set; }
    }

    /// <summary>
    /// A symbol node; nodes nest under their parent in Node1.
    /// </summary>
    public class Node
    {
        [XmlElement("Comment")]
        public Comment[] Comment { get; set; }

        [XmlElement("Node")]
        public Node[] Node1 { get; set; }

        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string type { get; set; }

        [XmlAttribute]
        public string access { get; set; }
    }

    /// <summary>
    /// One comment line of a node.
    /// </summary>
    public class Comment
    {
        [XmlText]
        public string Value { get; set; }
    }

    public class TypeSimple
    {
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string size { get; set; }

        [XmlAttribute]
        public string swapsize { get; set; }

        [XmlAttribute]
        public string typeclass { get; set; }

        [XmlAttribute]
        public string iecname { get; set; }

        [XmlAttribute]
        public string bitoffset { get; set; }
    }

    public class TypeArray
    {
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string basetype { get; set; }
    }

    /// <summary>
    /// A structure, union, function block or enumeration with its elements.
    /// </summary>
    public class TypeUserDef
    {
        [XmlElement("UserDefElement")]
        public UserDefElement[] UserDefElement { get; set; }

        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string typeclass { get; set; }

        [XmlAttribute]
        public string pouclass { get; set; }

        [XmlAttribute]
        public string basetype { get; set; }
    }

    public class UserDefElement
    {
        [XmlAttribute]
        public string iecname { get; set; }

        [XmlAttribute]
        public string type { get; set; }

        [XmlAttribute]
        public string vartype { get; set; }

        [XmlAttribute]
        public string access { get; set; }

        [XmlAttribute]
        public string inherited_from { get; set; }

        [XmlAttribute]
        public string enumvalue { get; set; }
    }

    public class TypeCallable
    {
        [XmlAttribute]
        public string name { get; set; }
    }
}
