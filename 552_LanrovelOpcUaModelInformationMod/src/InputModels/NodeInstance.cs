/*
 * A flat input record for one node. It holds object, variable and method attributes together in
 * one shape. NodeClass selects which kind of node it describes, and fields that do not apply
 * simply keep their defaults.
 */
using System.Collections.Generic;
using System.Xml;
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;

namespace Lanrovel.OpcUaModel.InformationModel.InputModels
{
    public class NodeInstance
    {
        public byte AccessLevel { get; set; }
        public string ArrayDimensions { get; set; }
        public string BrowseName { get; set; }
        /// <summary>
        /// The namespace index for BrowseName is carried apart from the name string, unlike the
        /// combined UaBrowseNameModel.
        /// </summary>
        public int BrowseNameNsIndex { get; set; }
        public NodeId DataType { get; set; }
        public string Description { get; set; }
        public string DescriptionLocale { get; set; }
        /// <summary>
        /// Each text and its locale arrive as two separate strings, not as the entry list that
        /// UaLocalizedTextModel uses.
        /// </summary>
        public string DisplayName { get; set; }
        public string DisplayNameLocale { get; set; }
        public byte EventNotifier { get; set; }
        public bool Historizing { get; set; }
        public double MinimumSamplingInterval { get; set; }
        public int Namespace { get; set; }
        /// <summary>
        /// NodeClassType.UaObject is an alias of Object, so both names set the same value.
        /// </summary>
        public NodeClassType NodeClass { get; set; }
        public NodeId Parent { get; set; }
        public NodeId ParentReferenceType { get; set; }
        public string SymbolicName { get; set; }
        public NodeId TypeDefinition { get; set; }
        public byte UserAccessLevel { get; set; }
        public int ValueRank { get; set; }
        public NodeId VariableType { get; set; }
        public IEnumerable<NodeId> OptionalComponents { get; set; }
        public XmlElement Value { get; set; }
        public bool ValueNull { get; set; }
        public XmlElement[] Extensions { get; set; }
    }
}
