/*
 * Builds a leaf tree-table node for one archive item, known only by its id string and its parent
 * category node. Its display name is looked up through the parent's category on every GetValue
 * call. The Checked flag is set from outside and drives both this node's icon and the parent's
 * three-state image. The tooltip asks the category, when it implements IProjectArchiveCategory4,
 * for attention text based on the id, Checked and the model's save flag.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>
    /// Nodes for the <see cref="IProjectArchiveItem">items</see> in a category.
    /// </summary>
    /// <remarks>
    /// Has no child nodes.
    /// </remarks>
    internal class ArchiveItemNode : ITreeTableNode2
    {
        private readonly ArchiveCategoryNode _parentNode;
        private readonly string _stId;

        internal ArchiveItemNode(ArchiveCategoryNode parentNode, string stId)
        {
            System.Diagnostics.Debug.Assert(parentNode != null);
            System.Diagnostics.Debug.Assert(stId != null);

            _parentNode = parentNode;
            _stId = stId;
        }

        /// <summary>
        /// Also read by the parent's GetValue to choose the category's combined check image.
        /// </summary>
        internal bool Checked { get; set; }

        internal string Id
        {
            get { return _stId; }
        }

        #region ITreeTableNode2

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // A leaf has no children, so every index is out of range.
            throw new System.ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                string stName = _parentNode.Category.GetArchiveItemDisplayName(_stId);
                return new IconLabelTreeTableViewCellData(Checked ? Common.IMAGE_CHECKED : Common.IMAGE_UNCHECKED, stName);
            }
            else
            {
                throw new System.ArgumentOutOfRangeException("nColumnIndex");
            }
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
            get { return _parentNode; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new System.InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // With no children there is nothing to swap, so any call throws.
            throw new System.ArgumentOutOfRangeException("nIndex1");
        }

        #endregion

        public string GetToolTipText(int nColumnIndex)
        {
            // Yields null when the category does not implement IProjectArchiveCategory4; the
            // parent then skips this text and the renderer keeps its default color.
            return (_parentNode.Category as IProjectArchiveCategory4)?.GetRequiredUserAttention(_stId, Checked,
                _parentNode.SaveArchive);
        }
    }
}
