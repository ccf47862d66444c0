/*
 * Base for every row of the library browser. It keeps the library identity and puts the tree-table
 * interface on top of an abstract Children list and hooks that supply column data. Column 0 gives
 * the primary node data object and column 1 the secondary string. Nodes are read-only.
 * RaiseChanged reports a node change to the owning model.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
    internal abstract class AbstractLibraryBrowserTreeTableNode : ITreeTableNode2
    {
        private readonly AbstractTreeTableModel _model;

        internal string LibraryTitle { get; private set; }
        internal Version LibraryVersion { get; private set; }
        internal string LibraryCompany { get; private set; }
        internal string LibraryDisplayName { get; private set; }
        internal Guid ObjectGuid { get; private set; }

        protected AbstractLibraryBrowserTreeTableNode(string libraryTitle, Version libraryVersion, string libraryCompany, Guid objectGuid, AbstractTreeTableModel model)
        {
            LibraryTitle = libraryTitle;
            LibraryVersion = libraryVersion;
            LibraryCompany = libraryCompany;
            ObjectGuid = objectGuid;
            if (LibraryTitle != null && LibraryVersion != null && LibraryCompany != null)
            {
                LibraryDisplayName = string.Format("{0}, {1} ({2})", LibraryTitle, LibraryVersion, LibraryCompany);
            }
            else
            {
                LibraryDisplayName = null;
            }
            _model = model;
        }

        internal abstract string GetComparisonString();
        internal abstract LibraryBrowserPrimaryNodeData GetPrimaryNodeData();
        protected abstract string GetSecondaryNodeData();
        internal abstract IList<AbstractLibraryBrowserTreeTableNode> Children { get; }

        /// <summary>
        /// The event carries this node's Parent and the index of childNode within that parent. The
        /// index is -1 when there is no parent or the node is not found.
        /// </summary>
        protected void RaiseChanged(AbstractLibraryBrowserTreeTableNode childNode)
        {
            int childIndex = -1;
            if (Parent != null)
            {
                childIndex = Parent.GetIndex(childNode);
            }
            _model.RaiseChanged(new TreeTableModelEventArgs(Parent, childIndex, childNode));
        }

        #region ITreeTableNode2 members

        public string GetToolTipText(int nColumnIndex)
        {
            // Only the primary column has a tooltip; every other column returns null.
            if (nColumnIndex == 0)
            {
                return GetPrimaryNodeData().ToolTipText;
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region ITreeTableNode members

        public int ChildCount
        {
            get
            {
                // A null Children list counts as no children.
                if (Children == null)
                {
                    return 0;
                }
                else
                {
                    return Children.Count;
                }
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // With a null list, every index throws ArgumentOutOfRangeException. Otherwise the list
            // indexer decides what happens for a bad index.
            if (Children != null)
            {
                return Children[nIndex];
            }
            else
            {
                throw new ArgumentOutOfRangeException("nIndex");
            }
        }

        public int GetIndex(ITreeTableNode node)
        {
            // A node of another type, or a null list, gives -1.
            AbstractLibraryBrowserTreeTableNode childNode = node as AbstractLibraryBrowserTreeTableNode;
            if (Children != null && childNode != null)
            {
                return Children.IndexOf(childNode);
            }
            else
            {
                return -1;
            }
        }

        public object GetValue(int nColumnIndex)
        {
            // Only columns 0 and 1 exist, matching the two columns that the model adds.
            switch (nColumnIndex)
            {
                case 0:
                    return GetPrimaryNodeData();
                case 1:
                    return GetSecondaryNodeData();
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return (Children != null && Children.Count > 0); }
        }

        public bool IsEditable(int nColumnIndex)
        {
            // Nodes are always only displayed, never edited in-place
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Nodes are read-only; they are never edited in-place
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Swaps the two entries in place in the Children list, so this only works when that list
        /// allows writes.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            if (Children != null)
            {
                AbstractLibraryBrowserTreeTableNode temp = Children[nIndex1];
                Children[nIndex1] = Children[nIndex2];
                Children[nIndex2] = temp;
            }
            else
            {
                throw new ArgumentOutOfRangeException("nIndex1");
            }
        }

        public abstract ITreeTableNode Parent { get; }

        #endregion
    }
}
