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
}
