/*
 * List support for the generic diff. Members carry a virtual index, and a list node applies
 * insertions and deletions to an object. A modification algorithm rebuilds list content through an
 * adapter. The adapter maps original members to their content and assigns the resulting sequence
 * of entries.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.ProjectCompare
{
	[ReleasedInterface]
	public interface IDiffGenericListMemberNode : IDiffGenericNode
	{
		int VirtualIndex { get; set; }
	}

	[ReleasedInterface]
	public interface IDiffGenericListNode : IDiffGenericNode
	{
		void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions);
	}

	[ReleasedInterface]
	public interface IDiffGenericListModificationAlgorithm
	{
		void ExecuteListModifications(IDiffGenericListModificationAdapter adapter, IDiffGenericListNode list,
			IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions);
	}

	[ReleasedInterface]
	public interface IDiffGenericListModificationAdapter
	{
		object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember);
		/// <summary>
		/// Entries may be plain values or original list members, as the two assignment interfaces
		/// below show.
		/// </summary>
		void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList);
	}

	[ReleasedInterface]
	public interface IDiffGenericListModificationAssignmentValue : IDiffGenericListModificationAssignmentBase
	{
		object Value { get; }
	}

	[ReleasedInterface]
	public interface IDiffGenericListModificationAssignmentListMember : IDiffGenericListModificationAssignmentBase
	{
		IDiffGenericListMemberNode ListMember { get; }
	}
}
