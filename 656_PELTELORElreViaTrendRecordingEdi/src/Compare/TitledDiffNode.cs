/*
 * Heading node in the compare tree that is paired with its counterpart only by title text, so
 * headings with the same caption match whatever their children or icon. It meets the list-member
 * contract with no effect: list edits change nothing.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.TrendRecordingEditors.Compare {
    internal class TitledDiffNode : ParentDiffNode, IDiffGenericListMemberNode {
        private readonly string _stTitle;
        private readonly Icon _icon;

        internal TitledDiffNode(string stTitle, Icon icon) {
            _stTitle = stTitle;
            _icon = icon;
        }

        public override bool EqualsFlat(IDiffGenericNode other) {
            // Uses string ==, so two null titles also match.
            return other is TitledDiffNode titledNode && titledNode.GetString() == GetString();
        }

        public override Icon Icon => _icon;

        public override string GetString() {
            return _stTitle;
        }

        public virtual void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions) {
            // nothing to do
        }

        /// <summary>
        /// Reads are always 0 and assignments are discarded.
        /// </summary>
        public virtual int VirtualIndex {
            get {
                return 0;
            }
            set {
                // Ignore assignment.
            }
        }
    }
}
