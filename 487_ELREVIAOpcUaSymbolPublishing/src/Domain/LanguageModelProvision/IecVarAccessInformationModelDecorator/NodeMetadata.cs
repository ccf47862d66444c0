/*
 * Holds the OPC UA naming, node class, type definition and parent reference id for one type
 * member; the type description decorator fills it only when it finds a matching UA node or a known
 * type in a folder.
 */
using Opc.Ua;

using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator
{
    public class NodeMetadata : INodeMetadata
    {
        public string DisplayNameFormatted { get; set; }
        public string BrowseNameFormatted { get; set; }
        public NodeClass NodeClass { get; set; }
        public string TypeDefinitionId { get; set; }
        public string ReferenceIdToParent { get; set; }
    }
}
