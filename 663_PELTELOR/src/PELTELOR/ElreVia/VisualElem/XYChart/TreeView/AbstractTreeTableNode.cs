/*
 * Base for the nodes of the XY chart tree table. Each node holds its model, its parent and an
 * ordered child list, and reports content and structure changes through the model's TTRaise
 * methods so the view can update. InsertChild and RemoveChild set or drop children and raise the
 * matching event; AddChild alone raises nothing. Error state is gathered from direct children by
 * ChildrenInError. Name edits travel up the parent chain through NameChanged and ChildNameChanged.
 * Subclasses supply GetValue and Clone.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem.XYChart.TreeView
{
    public abstract class AbstractTreeTableNode : GenericObject2, ITreeTableNode
    {
        /// <summary>
        /// The internal constructor sets this; otherwise the Model setter must assign it before any
        /// method that raises an event is called.
        /// </summary>
        protected IXYTreeTable _model;
        protected ITreeTableNode _nodeParent;
        /// <summary>
        /// The list order is the row order under this node, and the indices carried in events are
        /// positions in this list.
        /// </summary>
        protected List<ITreeTableNode> _childrenNodes = new List<ITreeTableNode>();

        /// <summary>
        /// Leaf nodes pass this to their label data as the color swatch; it defaults to black.
        /// </summary>
        protected System.Drawing.Color _nodeColor = System.Drawing.Color.Black;

        public AbstractTreeTableNode()
        {
        }

        internal AbstractTreeTableNode(IXYTreeTable model)
        {
            _model = model;
        }

        /// <summary>
        /// Appends without raising an event and returns the new position: with two children already
        /// present it returns 2.
        /// </summary>
        internal virtual int AddChild(AbstractTreeTableNode node)
        {
            node.Parent = this;
            _childrenNodes.Add(node);
            return _childrenNodes.Count - 1;
        }

        internal int InsertChild(AbstractTreeTableNode node, int index)
        {
            // -1 means append at the end; any other value is a list position, and List.Insert
            // throws for values above Count.
            if (index == -1)
            {
                // einen Anhängen
                index = AddChild(node);
            }
            else
            {
                node.Parent = this;
                _childrenNodes.Insert(index, node);
            }
            // Raised with the final index, so for an append the event carries the position that
            // AddChild returned.
            _model.TTRaiseInserted(new TreeTableModelEventArgs(this, index, node));
            return index;
        }

        internal int RemoveChild(AbstractTreeTableNode node)
        {
            // Returns the node's former position, or -1 for null or a node that is not a child.
            // The removed event is raised only when the node was found, and it carries the index
            // the node held before removal.
            int nIndex = -1;
            if (node != null)
            {
                // aus Liste herausnehmen
                nIndex = _childrenNodes.IndexOf(node);
                if (nIndex >= 0)
                {
                    _childrenNodes.Remove(node);
                    _model.TTRaiseRemoved(new TreeTableModelEventArgs(this, nIndex, node));
                }
            }
            // Index liefern
            return nIndex;
        }

        public virtual void SwapChild(int index1, int index2)
        {
            // The entries are swapped first, so child1 is the node now at index1. The events are
            // raised only when this node itself has a parent.
            SwapChildren(index1, index2);

            ITreeTableNode child1 = GetChild(index1);
            ITreeTableNode child2 = GetChild(index2);
            if (child1 != null && child2 != null && _nodeParent != null)
            {
                _model.TTRaiseRemoved(new TreeTableModelEventArgs(child1.Parent, index1, child1));
                _model.TTRaiseInserted(new TreeTableModelEventArgs(child1.Parent, index2, child2));
            }
        }

    #region ITreeTableNode Members

        public virtual IXYTreeTable Model
        {
            set { _model = value; }
            get { return _model; }
        }

        public virtual System.Drawing.Color NodeColor
        {
            get { return _nodeColor; }
            set { _nodeColor = value; }
        }

        public virtual void Invalidate()
        {
            // A node without a parent reports index 0; any other node reports its position among
            // its parent's children.
            int index = (Parent == null) ? 0 : Parent.GetIndex(this);
            _model.TTRaiseChanged(new TreeTableModelEventArgs(Parent, index, this));
        }

        /// <summary>
        /// Depth-first walk: a node raises its changed event before any of its descendants, and
        /// children that are not AbstractTreeTableNode are skipped.
        /// </summary>
        public virtual void InvalidateChildren()
        {
            int nCount = ChildCount;

            // ich selber
            Invalidate();

            // alle Kinder
            for(int i=0; i<nCount; ++i)
            {
                AbstractTreeTableNode child = GetChild(i) as AbstractTreeTableNode;
                if (child != null) child.InvalidateChildren();
            }
        }

        public virtual bool IsErrorPresent()
        {
            return false;
        }

        public virtual bool ChildrenInError()
        {
            bool inError = false;

            int nCount = ChildCount;
            // Only direct children are checked, and the loop stops at the first one in error.
            // Deeper levels count only through a child's own IsErrorPresent.
            for (int i=0; i<nCount; ++i)
            {
                AbstractTreeTableNode child = GetChild(i) as AbstractTreeTableNode;
                if (child != null && child.IsErrorPresent())
                {
                    inError = true;
                    break;
                }
            }

            return inError;
        }

        public virtual void NameChanged()
        {
            // Starts the walk up the tree; each parent's ChildNameChanged decides whether to pass
            // the node further.
            if (Parent != null && Parent is AbstractTreeTableNode)
            {
                AbstractTreeTableNode abstractTreeTableNode = Parent as AbstractTreeTableNode;
                abstractTreeTableNode.ChildNameChanged(this);
            }
        }

        public virtual void ChildNameChanged(AbstractTreeTableNode child)
        {
        }

        public virtual int ChildCount
        {
            get { return _childrenNodes.Count; }
        }

        public virtual bool HasChildren
        {
            get { return _childrenNodes.Count > 0; }
        }

        public virtual ITreeTableNode Parent
        {
            get { return _nodeParent; }
            set { _nodeParent = value; }
        }

        public virtual ITreeTableNode GetChild(int nIndex)
        {
            // Direct list access: an index outside 0..ChildCount-1 throws
            // ArgumentOutOfRangeException.
            return _childrenNodes[nIndex];
        }

        public virtual int GetIndex(ITreeTableNode node)
        {
            int i;
            int nIndex = -1;
            for (i = 0; i<_childrenNodes.Count; i++)
            {
                // Compares references and returns -1 when the node is not a child.
                if (_childrenNodes[i] == node)
                {
                    nIndex = i;
                    break;
                }
            }
            return nIndex;
        }

        public virtual bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        #endregion

        public virtual void SetValue(int nColumnIndex, object value)
        {
        }

        public abstract object GetValue(int nColumnIndex);

        public virtual void SwapChildren(int index1, int index2)
        {
            // Swaps list entries only, without events or parent changes; SwapChild adds the
            // notifications.
            ITreeTableNode child1 = _childrenNodes[index1];
            _childrenNodes[index1] = _childrenNodes[index2];
            _childrenNodes[index2] = child1;
        }

        public abstract override object Clone();

    }
}
