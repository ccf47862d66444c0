/*
 * Walks a node tree from a root branch and turns its tags into values of any type through the
 * supplied factory.
 */
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace ELREVIA.OpcUaSymbolPublishing
{
	[ReleasedInterface]
	public interface IIecVarAccessTagTraverser
	{
		IEnumerable<T> TraverseTags<T>(IBranchTreeNode rootNode, TagFactory<T> factory);
	}
}
