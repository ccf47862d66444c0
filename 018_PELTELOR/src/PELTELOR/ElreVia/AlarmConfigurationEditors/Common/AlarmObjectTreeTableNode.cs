using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
    /// Serves as base class for nodes of type <see cref="TreeTableView"/>.
    /// Can be used for displaying hierarchical union structures of any given editors (e.g. <see cref="IAlarmClassEditorController"/>).
    /// </summary>
    internal abstract class AlarmObjectTreeTableNode
    {
        #region ITreeTableNode Members

        /// <summary>
        ///  Returns if this node has any children.
        /// For performance reason, don't compute the <see cref="ChildCount"/> or the <see cref="GetChild"/>
        /// -Method of a node, just to determine if has any child nodes.
        /// </summary>
        public bool HasChildren { get { return false; } }

        /// <summary>
        /// Returns the number of child nodes beneath this node or 0 if the node has no child nodes.
        /// </summary>
        public int ChildCount
        {
            // Always 0, matching HasChildren returning false, so these nodes are leaves.
            get { return 0; }
        }

        /// <summary>
        /// Returns the new child at the given index or null if no child node exists at the given index.
        /// </summary>
        /// <param name="nIndex">The index of the child node to return.</param>
        /// <returns></returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // Every index yields null because there are no children, including negative and
            // out-of-range indices.
            return null;
        }

        /// <summary>
        /// Returns the parent of this node. Returns null if no parent node exists.
        /// </summary>
        public ITreeTableNode Parent
        {
            // No parent is tracked. Callers walking upward from these nodes stop here at once.
            get { return null; }
        }

        /// <summary>
        /// Moves the given children around without informing the view.
        /// </summary>
        /// <param name="nIndex1">the index of the first child</param>
        /// <param name="nIndex2">the index of the second child</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            //// Empty
        }

        #endregion
    }
}
