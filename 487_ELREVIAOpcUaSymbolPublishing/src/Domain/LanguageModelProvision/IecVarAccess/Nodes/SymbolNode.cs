/*
 * Base for symbol tree nodes; LowerCaseName lowers DisplayName invariantly on each read and throws
 * when DisplayName is null.
 */
namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes
{
    public abstract class SymbolNode : IIecVarAccessNode
    {
        public string ImplicitLmVariableName { get; set; }
        public string DisplayName { get; set; }

        public string LowerCaseName => DisplayName.ToLowerInvariant();

        public INodeMetadata Metadata { get; set; }
    }
}
