/*
 * Root-level tree node for a library group: it shows the group name in its only column and holds
 * the group's placeholder nodes in the order they were added. It never has a parent and no cell is
 * editable, so the tree view only reads it. Children are added by PlaceholderModel while the tree
 * is built.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class PlaceholderGroupNode : ITreeTableNode
    {
        internal PlaceholderGroupNode(PlaceholderModel model, string stName)
        {
            if (model == null)
            {
                throw new System.ArgumentNullException("model");
            }
            if (stName == null)
            {
                throw new System.ArgumentNullException("stName");
            }

            _model = model;
            _stName = stName;
        }

        internal string Name
        {
            get
            {
                return _stName;
            }
        }

        internal void AddChild(PlaceholderNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            _children.Add(node);
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get
            {
                return _children.Count;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        /// <summary>
        /// Returns -1 for any node that is not a placeholder.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            if (node is PlaceholderNode)
            {
                return _children.IndexOf((PlaceholderNode)node);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Column 0 is the only column; any other index throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return _stName;
            }
            else
            {
                throw new System.ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get
            {
                return _children.Count > 0;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Always null, which makes group nodes roots; each child's Parent points back to this
        /// group.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This cell is read-only.");
        }

        /// <summary>
        /// Exchanges two children in place; both indices must be valid.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            PlaceholderNode node = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = node;
        }

        #endregion

        private PlaceholderModel _model;
        private string _stName;
        /// <summary>
        /// Filled by AddChild, which rejects null.
        /// </summary>
        private LList<PlaceholderNode> _children = new LList<PlaceholderNode>();
    }
}
