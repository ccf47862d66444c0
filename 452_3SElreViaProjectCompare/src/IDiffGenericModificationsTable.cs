/*
 * Records the changes accepted in a generic diff, keyed by node. These are new values, deletions
 * from and insertions into lists, and child replacements, each with a matching TryGet lookup.
 * AssignModifications carries them over to a modifiable object.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	[ReleasedInterface]
	public interface IDiffGenericModificationsTable
	{
		bool IsDirty();

		void AssignModifications(IObject modifiableObject);

		void AcceptValueModification(IDiffGenericNodePair nodes);
		/// <summary>
		/// The TryGet methods follow the Try pattern: they return false when nothing is recorded
		/// for the node.
		/// </summary>
		bool TryGetAcceptValue(IDiffGenericNode node, out object value);
		void AcceptDeletionFromList(IDiffGenericListNode listNode, IDiffGenericListMemberNode deletedLeftNode);
		bool TryGetDeletions(IDiffGenericListNode listNode, out IEnumerable<IDiffGenericListMemberNode> deletedNodes);
		void AcceptInsertionToList(IDiffGenericListNode listNode, IDiffGenericListMemberNode insertedNode);
		bool TryGetInsertions(IDiffGenericListNode listNode, out IEnumerable<IDiffGenericListMemberNode> insertedNodes);
		void AcceptChildReplacements(IDiffGenericNodeWithReplacableChildren nodeParent, int childIndex, IDiffGenericNode replacementChild);
		bool TryGetChildReplacements(IDiffGenericNodeWithReplacableChildren parent, out IEnumerable<IDiffGenericChildReplacement> replacements);
	}
}
