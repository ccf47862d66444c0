/*
 * Base classes for tree-table nodes. Each node keeps its model, its parent and an ordered child
 * list, and reports changes to the model as inserted, removed or changed events carrying the
 * parent, the child's index and the child. A node built without model and parent gets both when
 * passed to AddChild(AbstractTreeNode) or InsertChild, so it must be attached before children are
 * added to it, because the add methods raise through its model.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    public abstract class AbstractDataTreeNode<T> : AbstractTreeNode
    {
        /// <summary>
        /// A changed event is raised only when the node has a parent, at whatever index the
        /// parent's GetIndex reports for it. The constructors write the field directly, so they
        /// raise nothing.
        /// </summary>
        public T UserObject 
        {
            set
            {
                _userObject = value;
                if (this.Parent != null)
                {
                    TreeTableModelEventArgs args = new TreeTableModelEventArgs(this.Parent, this.Parent.GetIndex(this), this);
                    _model.RaiseChanged(args);
                }
            }
            get { return _userObject; }
        }
        private T _userObject;

        public AbstractDataTreeNode(ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        { }

        public AbstractDataTreeNode(T userObject, ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        {
            _userObject = userObject;
        }

        /// <summary>
        /// Model and parent stay unset until the node is added to an attached node.
        /// </summary>
        public AbstractDataTreeNode(T userObject)
        {
            _userObject = userObject;
        }
    }
    public abstract class AbstractTreeNode : ITreeTableNode
    {
        protected ITreeTableModel _model;
        protected ITreeTableNode _parent;

        public abstract object GetValue(int nColumnIndex);
        public abstract void SetValue(int nColumnIndex, object value);

        protected List<ITreeTableNode> _children = new List<ITreeTableNode>();

        public AbstractTreeNode(ITreeTableModel treeTableModel, ITreeTableNode parent)
        {
            _model = treeTableModel;
            _parent = parent;
        }

        public AbstractTreeNode()
        { }

        #region ITreeTable Members

        /// <summary>
        /// The cast selects the ITreeTableNode overload; without it this call would resolve back to
        /// this method.
        /// </summary>
        public void AddChild(AbstractTreeNode child)
        {
            child._model = _model;
            child._parent = this;
            this.AddChild((ITreeTableNode)child);
        }

        /// <summary>
        /// IndexOf finds the first occurrence, so a node added twice is reported at its earlier
        /// position. This overload does not set the child's parent.
        /// </summary>
        public void AddChild(ITreeTableNode child)
        {
            _children.Add(child);
            TreeTableModelEventArgs args = new TreeTableModelEventArgs(this, GetIndex(child), child);
            _model.RaiseInserted(args);
        }
        /// <summary>
        /// List.Insert throws unless 0 &lt;= index &lt;= ChildCount; with 2 children, index 2
        /// appends.
        /// </summary>
        public void InsertChild(int index, AbstractTreeNode child)
        {
            child._model = _model;
            child._parent = this;
            _children.Insert(index, child);
            TreeTableModelEventArgs args = new TreeTableModelEventArgs(this, GetIndex(child), child);
            _model.RaiseInserted(args);
        }

        /// <summary>
        /// The index is read before removal so the event names the slot the child held. A node that
        /// is not a child is ignored and raises no event.
        /// </summary>
        internal void RemoveChild(ITreeTableNode child)
        {
            int index = GetIndex(child);
            if (index >= 0)
            {
                _children.Remove(child);
                TreeTableModelEventArgs args = new TreeTableModelEventArgs(this, index, child);
                _model.RaiseRemoved(args);
            }
        }

        #endregion

        #region ITreeTableNode Members
        public bool HasChildren
        {
            get
            {
                return this.ChildCount > 0;
            }
        }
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
        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }
        #endregion

        #region ITreeTableNode Members



        public ITreeTableNode Parent
        {
            get {
                return _parent;
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion
    }
}
