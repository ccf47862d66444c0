/*
 * A leaf row of the itemizing tree table that shows one localized text next to a bullet icon. It
 * has no parent and no children, and it is read-only.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace ELREVIA.OpcUaInformationModelRepository
{
    /// <summary>
    /// Node for <see cref="ItemizingTreeTableModel"/>.
    /// </summary>
    internal class ItemizingTreeTableNode : ITreeTableNode
    {
        /// <summary>
        /// The icon is loaded once for the type from an embedded resource and shared by every node.
        /// The engine's resource manager must be available when the class is first used.
        /// </summary>
        private static readonly Image IMAGE_BULLET = Bitmap.FromHicon(
            APEnvironment.Engine.ResourceManager.GetIcon(
                typeof(ItemizingTreeTableNode),
                "ELREVIA.OpcUaInformationModelRepository.Resources.Bullet.ico").Handle);

        private readonly String _stLocalizedItem;

        /// <summary/>
        internal ItemizingTreeTableNode(String stLocalizedItem)
        {
            _stLocalizedItem = stLocalizedItem;
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Returns -1 for any node, since this node has no children.
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            // Any column index gives the same cell, and a new cell object is built on each call.
            return new IconLabelTreeTableViewCellData(IMAGE_BULLET, _stLocalizedItem);
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // IsEditable is false for every column, so callers should check it before writing.
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Does nothing, because there are no children to swap.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion

    }
}
