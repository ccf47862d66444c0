using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// A node that the generic diff view sets against its counterpart even where both hold changes.
	/// </summary>
	[ReleasedInterface]
	public interface IDiffGenericNodeOpposeDespiteChanges
	{
	}

	/// <summary>
	/// A list node whose members the generic diff view does not set against each other when it compares the list.
	/// </summary>
	[ReleasedInterface]
	public interface IDiffGenericListComparisonDisableOpposeChanges
	{
	}

	/// <summary>
	/// A node whose children the generic diff view (632) compares as a list, like those of a list node.
	/// </summary>
	[ReleasedInterface]
	public interface IDiffGenericListComparisonChildrenNode
	{
	}

	/// <summary>
	/// A node that the generic diff view (632) leaves out, with its subtree, where it equals its counterpart.
	/// </summary>
	[ReleasedInterface]
	public interface IDiffGenericNodeShowOnlyIfDifferent
	{
	}
}
