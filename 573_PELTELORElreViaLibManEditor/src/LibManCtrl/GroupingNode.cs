/*
 * Implements a grouping entry in the library tree rather than a library: it keeps a display text,
 * an image, a double-click action, a flag for the library finder consumer, and its own list of
 * child library nodes. The tree table reads its structure through HasChildren, ChildCount,
 * GetChild and GetIndex, and its cells through GetValue, which returns node data built once in the
 * constructor. Every Supports* property returns false, so delete, properties, details, copy and
 * export are all unavailable on this node.
 */
#region Using directives

using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

#endregion

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    [System.Diagnostics.DebuggerDisplay("{_stDisplayText}")]
    class GroupingNode : LibraryTreeNode
    {
        private readonly string _stDisplayText;
        /// <summary>
        /// Children are kept in the order AddChild received them. There is no null or duplicate
        /// check, so a node added twice appears twice.
        /// </summary>
        readonly List<LibraryTreeNode> _children;

        internal GroupingNode(string stDisplayText, Image image, LibraryTreeModel model,
                bool bConsiderChildNodesInLibraryFinderConsumer, Action doubleClickAction)
            : base(model, null)
        {
            _stDisplayText = stDisplayText;
            _children = new List<LibraryTreeNode>();
            DoubleClickAction = doubleClickAction;
            Image = image;
            ConsiderChildNodesInLibraryFinderConsumer = bConsiderChildNodesInLibraryFinderConsumer;
            // The node data is set only here, because the setter is private. It holds state
            // Available, the display text and no device map.
            NodeData = new LibraryTreeNodeData
            {
                Info = new LibraryInfo(string.Empty, LibraryState.Available, _stDisplayText,
                                       string.Empty, null, false, false),
            };
        }

        internal bool ConsiderChildNodesInLibraryFinderConsumer { get; private set; }
        internal Image Image { get; private set; }
        internal LibraryTreeNodeData NodeData { get; private set; }

        public override LibraryTreeNodeData GetNodeData()
        {
            return NodeData;
        }

        internal Action DoubleClickAction { get; private set; }

        internal void AddChild(LibraryTreeNode child)
        {
            _children.Add(child);
        }

        internal void AddChildren(IEnumerable<LibraryTreeNode> children)
        {
            foreach (var child in children)
            {
                AddChild(child);
            }
        }

        /// <summary>
        /// Column 0 returns the node data and columns 1 and 2 are blank. Any other index, including
        /// a negative one, throws.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return NodeData;
                case 1:
                    return string.Empty;
                case 2:
                    return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public override bool HasChildren
        {
            get { return _children.Any(); }
        }

        public override int ChildCount
        {
            get { return _children.Count; }
        }

        /// <summary>
        /// Returns -1 both for a node that is not a LibraryTreeNode and for one that is not among
        /// the children.
        /// </summary>
        public override int GetIndex(ITreeTableNode node)
        {
            var libNode = node as LibraryTreeNode;
            if (libNode != null)
            {
                return _children.IndexOf(libNode);
            }
            return -1;
        }

        /// <summary>
        /// Does nothing, so the children keep their insertion order whatever indices are passed.
        /// </summary>
        public override void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        /// <summary>
        /// There is no bounds check here. An index outside 0..ChildCount-1 throws from the list
        /// indexer.
        /// </summary>
        public override ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        public override int GetHashCode()
        {
            return NodeData.Info.NodeText.GetHashCode();
        }

        /// <summary>
        /// Equality looks only at the display text. Two grouping nodes with the same text are equal
        /// even when their images, children or actions differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            var node = obj as GroupingNode;
            return node != null && _stDisplayText == node._stDisplayText;
        }

        /// <summary>
        /// The criterion is nine 'Z' characters. Another node's criterion sorts after it only if it
        /// starts with a character ordered above 'Z' or with the same run of Z's.
        /// </summary>
        internal override string GetOrderCriterion()
        {
            // organizers and group placeholders are last in the list
            return "Z" + "Z" + "Z" + "Z" + "Z" + "Z" + "Z" + "Z" + "Z";
        }

        public override string GetToolTipText(int nColumnIndex)
        {
            return null;
        }

        internal override bool SupportsDelete
        {
            get
            {
                return false;
            }
        }

        internal override bool SupportsProperties
        {
            get
            {
                return false;
            }
        }

        internal override bool SupportsDetails
        {
            get
            {
                return false;
            }
        }

        internal override bool SupportsCopy
        {
            get
            {
                return false;
            }
        }

        internal override bool SupportsExport
        {
            get
            {
                return false;
            }
        }
    }
}
