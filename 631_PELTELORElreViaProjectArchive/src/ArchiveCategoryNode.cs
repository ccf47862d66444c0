/*
 * Builds the top-level tree-table node for one archive category, whose item nodes are added after
 * construction through AddItemNode and kept in display order. Column 0 shows the category name
 * with a three-state check image, worked out on each call from the children's Checked flags. The
 * tooltip joins the non-blank tooltips of all children, one per line. SaveArchive reads through to
 * the model so that child nodes can pass it on when they ask for their tooltip text. The node
 * reports no parent and refuses edits, so it acts as a read-only root.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>
    /// Nodes for the category, containing <see cref="ArchiveItemNode"/>.
    /// </summary>
    /// <remarks>
    /// Overrides all method from <see cref="ITreeTableNode2"/> to act like a root node (the category will be displayed
    /// on top level).
    /// </remarks>
    internal class ArchiveCategoryNode : ITreeTableNode2
    {
        private readonly AbstractArchiveModel _model;
        private readonly IProjectArchiveCategory _category;
        /// <summary>
        /// List order is the order the view shows; SwapChildren reorders it in place.
        /// </summary>
        private readonly LList<ArchiveItemNode> _childNodes = new LList<ArchiveItemNode>();

        internal ArchiveCategoryNode(AbstractArchiveModel model, IProjectArchiveCategory category)
        {
            System.Diagnostics.Debug.Assert(model != null);
            System.Diagnostics.Debug.Assert(category != null);

            _model = model;
            _category = category;
        }

        internal IProjectArchiveCategory Category => _category;

        internal void AddItemNode(ArchiveItemNode itemNode)
        {
            System.Diagnostics.Debug.Assert(itemNode != null);

            _childNodes.Add(itemNode);
        }

        #region ITreeTableNode2

        public int ChildCount
        {
            get { return _childNodes.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _childNodes[nIndex];
        }

        /// <summary>
        /// Only ArchiveItemNode instances can match; any other node type, or an item not in this
        /// list, yields -1.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            if (node is ArchiveItemNode nArchiveItemNode)
            {
                return _childNodes.IndexOf(nArchiveItemNode);
            }

            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                // The two flags record whether at least one child is checked and at least one is
                // not, e.g. children checked, unchecked sets both and gives the indeterminate
                // image.
                bool nOneIsChecked = false;
                bool nOneIsNotChecked = false;
                foreach (ArchiveItemNode nChildNode in _childNodes)
                {
                    if (nChildNode.Checked)
                    {
                        nOneIsChecked = true;
                    }
                    else
                    {
                        nOneIsNotChecked = true;
                    }
                }

                Image nImage;
                // With no children both flags stay false, so an empty category shows the unchecked
                // image.
                if (nOneIsChecked && nOneIsNotChecked)
                {
                    nImage = Common.IMAGE_INDETERMINATE;
                }
                else if (nOneIsChecked)
                {
                    nImage = Common.IMAGE_CHECKED;
                }
                else
                {
                    nImage = Common.IMAGE_UNCHECKED;
                }

                return new IconLabelTreeTableViewCellData(nImage, _category.Name);
            }
            else
            {
                // Only column 0 exists; every other index is rejected.
                throw new System.ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return ChildCount > 0; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            // Returning null is what places the category at the top level of the tree.
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new System.InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Swapping an index with itself leaves the list unchanged.
            ArchiveItemNode nItemNodeTemp = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = nItemNodeTemp;
        }

        #endregion

        public string GetToolTipText(int nColumnIndex)
        {
            // Children whose tooltip is null, empty or whitespace are dropped, e.g. tooltips "A",
            // null, "B" give "A" and "B" on two lines; with nothing left the result is an empty
            // string.
            IEnumerable<string> nResult = _childNodes.Select(node => node.GetToolTipText(nColumnIndex)).Where(
                text => !string.IsNullOrWhiteSpace(text));
            return string.Join(System.Environment.NewLine, nResult);
        }

        /// <summary>
        /// Read by each child item node when it asks its category for attention text.
        /// </summary>
        public bool SaveArchive
        {
            get { return _model.SaveArchive; }
        }
    }
}
