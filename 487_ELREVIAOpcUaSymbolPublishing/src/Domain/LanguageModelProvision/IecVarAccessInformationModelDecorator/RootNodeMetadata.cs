/*
 * Node metadata for a namespace root; ForNode emits its NodeId as entryPoint.
 */
namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccessInformationModelDecorator
{
    public class RootNodeMetadata : NodeMetadata
    {
        public RootNodeMetadata(string nodeId)
        {
            NodeId = nodeId;
        }

        public string NodeId { get; }
    }
}
