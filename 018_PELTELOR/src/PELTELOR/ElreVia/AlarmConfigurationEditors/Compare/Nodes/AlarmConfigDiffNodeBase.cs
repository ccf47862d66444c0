namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Diagnostics;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Base class of the alarm configuration diff nodes.
    /// </summary>
    internal abstract class AlarmConfigDiffNodeBase : IDiffGenericNode
    {
        /// <summary>
        /// Starts with an empty child list. Children are added only through AddChild.
        /// </summary>
        protected AlarmConfigDiffNodeBase()
        {
        }

        #region IDiffGenericNodeWithChildren Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithChildren.ChildNodes"/>
        /// </summary>
        public IList<IDiffGenericNode> ChildNodes
        {
            // Returns the live child list rather than a copy, so callers see later additions.
            get { return this._children; }
        }

        #endregion

        #region IDiffGenericNodeWithIcon Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodeWithIcon.Icon"/>
        /// </summary>
        public virtual Icon Icon
        {
            // By default a node has no icon. Subclasses override this to supply one.
            get { return null; }
        }

        #endregion

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode.EqualsFlat(PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode)"/>
        /// </summary>
        public abstract bool EqualsFlat(IDiffGenericNode other);

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode.GetString"/>
        /// </summary>
        public abstract string GetString();

        /// <summary>
        /// Adds the given node to the list of child nodes.
        /// </summary>
        /// <param name="node">Child node.</param>
        internal void AddChild(IDiffGenericNode node)
        {
            // Null children are caught only by this debug assertion. In release builds a null
            // would be added to the list.
            Debug.Assert(node != null, "node != null");
            _children.Add(node);
        }

        /// <summary>
        /// The list of child nodes.
        /// </summary>
        protected LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();
    }
}
