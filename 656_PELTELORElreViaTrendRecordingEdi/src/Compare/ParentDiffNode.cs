/*
 * Abstract base for compare nodes with children: it keeps an ordered list that AddChild appends
 * to, and leaves equality, icon and text to subclasses.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TrendRecordingEditors.Compare {
    internal abstract class ParentDiffNode : IDiffGenericNode {
        private LList<IDiffGenericNode> _children;

        internal ParentDiffNode() {
            _children = new LList<IDiffGenericNode>();
        }

        /// <summary>
        /// Returns the live list itself, so children added later are visible through it.
        /// </summary>
        public IList<IDiffGenericNode> ChildNodes => _children;

        internal void AddChild(IDiffGenericNode node) {
            _children.Add(node);
        }

        public abstract bool EqualsFlat(IDiffGenericNode other);

        public abstract Icon Icon { get; }

        public abstract string GetString();
    }
}
