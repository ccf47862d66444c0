namespace PELTELOR.ElreVia.PropertyView.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using PELTELOR.ElreVia.PropertyView2;

    /// <summary>
    /// A node of a property tree: one property item (name in column 0, value in column 1) and its
    /// child properties. The provider builds its tree of these nodes, and the property model shows
    /// them through model nodes of the same type. A value set through the tree-table interface is
    /// written into the item and reported by the model the node belongs to.
    /// </summary>
    public class PropertyNode : IPropertyNode6, ITreeTableNode
    {
        private readonly List<IPropertyNode> _children = new List<IPropertyNode>();
        private IPropertyNode _parent;
        private IPropertyItem _item;

        /// <summary>The model that reports the node's value changes; set by the model or the view.</summary>
        protected PropertyModel _model;

        public PropertyNode()
        {
        }

        public PropertyNode(IPropertyItem item)
        {
            _item = item;
        }

        #region Item

        public IPropertyItem PropertyItem
        {
            get { return _item; }
            set { _item = value; }
        }

        /// <summary>The item; setting it stores a clone, so later changes of the caller's item do not reach the node.</summary>
        public IPropertyItem Item
        {
            get { return _item; }
            set { _item = value == null ? null : (IPropertyItem)value.Clone(); }
        }

        /// <summary>The item; setting it stores the given instance itself.</summary>
        public IPropertyItem ItemNoClone
        {
            get { return _item; }
            set { _item = value; }
        }

        public PropertyModel Model
        {
            get { return _model; }
            set { _model = value; }
        }

        public string Id { get; set; }

        public int SortFlag { get; set; }

        public int AdditionalFlag { get; set; }

        public string UniqueId { get; set; }

        /// <summary>Called when an editor dialog of the node was closed: the model reports it.</summary>
        public virtual void OnDialogClosed()
        {
            if (_model != null)
                _model.RaiseDialogClosed(this);
        }

        #endregion

        #region Children and parent

        public void RemoveAllChilds()
        {
            foreach (IPropertyNode child in _children)
            {
                if (child.ParentNode == this)
                    child.ParentNode = null;
            }
            _children.Clear();
        }

        public void AppendChild(IPropertyNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            _children.Add(node);
            node.ParentNode = this;
        }

        /// <summary>The first child whose item has the given name, or null.</summary>
        public IPropertyNode GetChild(string stName)
        {
            foreach (IPropertyNode child in _children)
            {
                if (child.PropertyItem != null && child.PropertyItem.Name == stName)
                    return child;
            }
            return null;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return (ITreeTableNode)_children[nIndex];
        }

        public IPropertyNode ParentNode
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public PropertyNode Parent
        {
            get { return _parent as PropertyNode; }
        }

        /// <summary>The position among the parent's children, or -1 for a node without parent.</summary>
        public int Index
        {
            get
            {
                PropertyNode parent = _parent as PropertyNode;
                return parent == null ? -1 : parent._children.IndexOf(this);
            }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        #endregion

        #region ITreeTableNode

        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        ITreeTableNode ITreeTableNode.Parent
        {
            get { return _parent as ITreeTableNode; }
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node as IPropertyNode);
        }

        /// <summary>Only the value column of an item with write access can be edited.</summary>
        public bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == 1 && _item != null && _item.Access == PropertyAccess.WRITE_ACCESS;
        }

        /// <summary>Column 0 is the item's name (or the node's id without item), column 1 its value.</summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
                return _item != null ? _item.Name : Id;
            if (nColumnIndex == 1)
                return _item != null ? _item.DataObject : null;
            return null;
        }

        /// <summary>
        /// Writes the value into the item and lets the model report the change. With the flag
        /// CallPropertyChangedOnlyIfValueHasChanged an unchanged value is not reported.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex != 1 || _item == null)
                return;
            object oldValue = _item.DataObject;
            if ((AdditionalFlag & 1) != 0 && object.Equals(oldValue, value))
                return;
            _item.DataObject = value;
            if (_model != null)
                _model.RaiseChangedProperties(this, value);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            IPropertyNode node = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = node;
        }

        #endregion
    }
}
