/*
 * A text-only node of the comparison tree that groups child nodes under a caption; it carries no
 * icon and no value.
 */
using _3S.ElreVia.ProjectCompare;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskConfigDiffViewer
{
    class DiffNodeLabel : IDiffGenericNode
    {
        private readonly Utilities.LList<IDiffGenericNode> _children;
        private readonly string _label;

        public DiffNodeLabel(string label)
        {
            _children = new Utilities.LList<IDiffGenericNode>();
            _label = label;
        }

        public IList<IDiffGenericNode> ChildNodes
        {
            get
            {
                return _children;
            }
        }

        /// <summary>
        /// Matches only another DiffNodeLabel with the same caption; children are not compared, so
        /// two labels with different subtrees are still flat-equal.
        /// </summary>
        public bool EqualsFlat(IDiffGenericNode other)
        {
            var l = other as DiffNodeLabel;
            return l != null && l.GetString() == _label;
        }

        public string GetString()
        {
            return _label;
        }

        public System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }

        internal void AddChild(IDiffGenericNode node)
        {
            // Children must be non-null, but this check exists only in debug builds.
            System.Diagnostics.Debug.Assert(node != null);
            _children.Add(node);
        }
    }
}
