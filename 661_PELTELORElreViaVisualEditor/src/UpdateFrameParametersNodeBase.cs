/*
 * Base for every node in the frame-parameter update tree, implementing the tree-table interfaces
 * over three columns: a label with icon, the variable type and the variable value. Subclasses
 * supply the name and may override the type, value, image, editability and colors. The base turns
 * these into cell values and checks column indices and writes. Children live in an array that is
 * copied and grown by one on each AddChild. Every node keeps its parent and the shared model. A
 * node without a parent is top-level, and its index is resolved through the model's sentinel when
 * a value change is raised.
 */
using System.Drawing;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Collections.Generic;


namespace PELTELOR.ElreVia.VisualEditor
{
    public abstract class UpdateFrameParametersNodeBase : ITreeTableNode, IColorableTreeTableViewNode
    {
        private UpdateFrameParametersNodeBase _parent;
        /// <summary>
        /// Stays null until the first AddChild, so ChildCount and HasChildren treat null as having
        /// no children.
        /// </summary>
        private UpdateFrameParametersNodeBase[] _children;
        private UpdateFrameParametersModel _model;
        internal const int COLUMN_NODE = 0;
        internal const int COLUMN_VARTYPE = 1;
        internal const int COLUMN_VARVALUE = 2;

        internal abstract String NodeName { get; }

        protected UpdateFrameParametersNodeBase(UpdateFrameParametersModel model, UpdateFrameParametersNodeBase parent)
        {
            Debug.Assert(model != null);
            _model = model;
            _parent = parent;
            _children = null;
        }

        internal virtual String VariableType
        {
            get { return String.Empty; }
        }

        internal virtual Image NodeImage
        {
            get { return null; }
        }

        internal virtual String VariableValue
        {
            get { return String.Empty; }
            set { }
        }

        internal virtual bool NodeEditable
        {
            get
            {
                return false;
            }
        }



        #region ITreeTableNode Members

        public int ChildCount
        {
            get
            {
                if (_children == null)
                {
                    return 0;
                }
                else
                {
                    return _children.Length;
                }
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // Callers must keep the index below ChildCount. A leaf has a null array and no valid
            // index.
            Debug.Assert(_children != null);
            return _children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            Debug.Assert(_children != null);

            // Returns -1 for node types outside this hierarchy. Array.IndexOf also returns -1 when
            // the node is not a child.
            if (node is UpdateFrameParametersNodeBase)
            {
                return Array.IndexOf(_children, node);
            }
            return -1;
        }


        public object GetValue(int nColumnIndex)
        {
            // Column 0 combines image and name into one cell. Columns 1 and 2 return the
            // overridable strings, which are empty by default.
            switch (nColumnIndex)
            {
                case COLUMN_NODE:
                    {
                        return new IconLabelTreeTableViewCellData(NodeImage, NodeName);
                    }


                case COLUMN_VARTYPE:
                    {
                        return VariableType;
                    }

                case COLUMN_VARVALUE:
                    {
                        return VariableValue;
                    }

                default:
                    {
                        throw new ArgumentOutOfRangeException("nColumnIndex");
                    }
            }
        }

        public bool HasChildren
        {
            get
            {
                if (_children == null)
                {
                    return false;
                }
                else
                {
                    return _children.Length != 0;
                }
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            // Only columns 0 to 2 exist. Of those, only the value column can be edited, and only
            // when the subclass reports NodeEditable.
            if ((nColumnIndex < 0) || (nColumnIndex > 2))
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
            return ((nColumnIndex == 2) && NodeEditable);
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case COLUMN_NODE:
                case COLUMN_VARTYPE:
                    {
                        throw new InvalidOperationException("This node is read-only.");
                    }

                case COLUMN_VARVALUE:
                    {
                        // Checks run in the order null, non-string, read-only, so a null value on
                        // a read-only node reports the null first.
                        if (value == null)
                        {
                            throw new ArgumentNullException("value");
                        }
                        if (!(value is String))
                        {
                            throw new ArgumentException("value must be of type string.");
                        }
                        if (!NodeEditable)
                        {
                            throw new InvalidOperationException("This node is read-only");
                        }

                        // Assigns through the virtual setter, which in the base class ignores the
                        // value.
                        VariableValue = (String)value;
                        break;
                    }

                default:
                    {
                        throw new ArgumentOutOfRangeException("nColumnIndex");
                    }
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Indices are not range-checked here, so an index outside the array throws
            // IndexOutOfRangeException.
            Debug.Assert(_children != null);
            var nodeTemp = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = nodeTemp;
        }

        #endregion

        internal void AddChild(UpdateFrameParametersNodeBase node)
        {
            Debug.Assert(node != null);
            // Copies the existing children into a list and back into a new array, so each addition
            // costs time proportional to the child count. Keeping an array lets GetChild and
            // ChildCount work as direct lookups.
            List<UpdateFrameParametersNodeBase> currentChildren = new List<UpdateFrameParametersNodeBase>();
            if (_children != null)
            {
                currentChildren.AddRange(_children);
            }
            currentChildren.Add(node);
            _children = currentChildren.ToArray();
        }

        protected UpdateFrameParametersModel Model
        {
            get { return _model; }
        }

        int Index
        {
            get
            {
                // A top-level node has no parent, so its position is asked of the model's
                // sentinel.
                if (_parent == null)
                {
                    return Model.Sentinel.GetIndex(this);
                }
                return _parent.GetIndex(this);
            }
        }

        protected void RaiseValueChanged()
        {
            // The event carries the parent, this node's index within it and the node itself, and
            // it is forwarded through the model.
            var modelArgs = new TreeTableModelEventArgs(_parent, Index, this);
            _model.RaiseChanged(modelArgs);
        }


        #region IColorableTreeTableViewNode Members

        public virtual Color BackColor
        {
            get { return Color.White; }
        }

        public virtual Color ForeColor
        {
            get { return Color.Black; }
        }

        #endregion
    }
}
