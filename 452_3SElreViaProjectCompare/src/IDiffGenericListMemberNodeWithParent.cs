using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// A list member that knows the list it stands in, so that a content provider can accept a member's change through
	/// its list (573's library manager diff nodes); declared by no part, written from its callers.
	/// </summary>
	[ReleasedInterface]
	public interface IDiffGenericListMemberNodeWithParent : IDiffGenericListMemberNode
	{
		IDiffGenericListNode Parent { get; }
	}
}
