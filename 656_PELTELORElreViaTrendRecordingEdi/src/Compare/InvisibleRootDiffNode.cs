/*
 * Top container of each compare tree that shows no text or icon; it never matches another node,
 * and list insert or delete requests change nothing.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.TrendRecordingEditors.Compare {
    internal sealed class InvisibleRootDiffNode : ParentDiffNode, IDiffGenericListNode {
        public override string GetString() {
            return null;
        }

        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions) {
            // nothing to do
        }

        public override bool EqualsFlat(IDiffGenericNode other) {
            return false;
        }

        public override System.Drawing.Icon Icon => null;
    }
}
