/*
 * Declares a tree node that stands for one IEC variable, with its father branch, settable type
 * description, effective access and variable path.
 */
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes
{
	[ReleasedInterface]
	public interface IVariableNode : IIecVarAccessNode, IAlphabeticallySortableNode
	{
		IBranchTreeNode Father { get; }

		IIecVarAccessTypeDesc TypeDesc { get; set; }

		SymbolAccess EffectiveAccess { get; }

		string VariablePath { get; }
	}
}
