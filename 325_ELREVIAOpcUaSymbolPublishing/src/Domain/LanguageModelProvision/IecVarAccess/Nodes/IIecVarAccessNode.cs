/*
 * Declares the common shape of tree nodes: a display name, a settable implicit language model
 * variable name and settable metadata.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes
{
	[ReleasedInterface]
	public interface IIecVarAccessNode : IAlphabeticallySortableNode
	{
		string DisplayName { get; }

		string ImplicitLmVariableName { get; set; }

		INodeMetadata Metadata { get; set; }
	}
}
