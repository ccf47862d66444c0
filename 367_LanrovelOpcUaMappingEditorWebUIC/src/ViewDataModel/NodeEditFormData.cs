/*
 * Holds the attributes of one node for editing, in typed form: namespaces and value rank as ints,
 * access levels and event notifier as single bytes, and node class as a string. The add forms list
 * access levels as string arrays instead, so converting between the two shapes happens outside
 * this class.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    // https://reference.opcfoundation.org/v104/Core/docs/Part3/5.2/#ua-spec-attributes
    
    public class NodeEditFormData
    {
        public byte AccessLevel { get; set; }
        public string ArrayDimensions { get; set; }
        public string BrowseName { get; set; }
        public int BrowseNameNsIndex { get; set; }
        public string DataTypeNodeId { get; set; }
        public string Description { get; set; }
        public string DescriptionLocale { get; set; }
        public string DisplayName { get; set; }
        public string DisplayNameLocale { get; set; }
        public byte EventNotifier { get; set; }
        public bool Historizing { get; set; }
        public double MinimumSamplingInterval { get; set; }
        public int Namespace { get; set; }
        public string NodeClass { get; set; }
        public string ParentNodeId { get; set; }
        public string ParentReferenceTypeNodeId { get; set; }
        public string SymbolicName { get; set; }
        public string TypeDefinitionNodeId { get; set; }
        public byte UserAccessLevel { get; set; }
        /// <summary>
        /// In OPC UA, -1 marks a scalar and a positive value gives the number of array dimensions.
        /// </summary>
        public int ValueRank { get; set; }
        public string VariableTypeNodeId { get; set; }
    }
}
