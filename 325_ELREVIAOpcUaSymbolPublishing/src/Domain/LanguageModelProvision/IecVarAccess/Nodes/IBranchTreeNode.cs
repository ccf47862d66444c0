using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes
{
	[ReleasedInterface]
	public interface IBranchTreeNode : IIecVarAccessNode, IAlphabeticallySortableNode
	{
		void AddVariableNode( IVariableNode variable );
		IEnumerable<IVariableNode> VariableNodes { get; }

		void AddBranch( IBranchTreeNode node );
		IEnumerable<IBranchTreeNode> Branches { get; }

		/// <summary>
		/// The name of the GVL holding the variable instances of this branche's child nodes.
		/// </summary>
		string ChildrenVarName { get; set; }

		/// <summary>
		/// Null at the root of the tree.
		/// </summary>
		IBranchTreeNode Father { get; }

		NamespaceNodeFlags NodeFlags { get; }
		/// <summary>
		/// bSetTrue false clears the given bits and leaves all the others as they are.
		/// </summary>
		void SetNodeFlag( NamespaceNodeFlags flags, bool bSetTrue );
	}
}
