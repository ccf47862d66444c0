/*
 * Defines the nodes of the visualization navigator tree, serving both the tree-table control and
 * navigator callers. Every node keeps its own child list and a back-reference to its parent, and
 * setting Parent keeps both sides consistent. Subclasses provide only the text and the icon. The
 * object-based subclass takes both from a meta object stub and also exposes the stub's project
 * handle and object GUID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
    abstract class VisuNodeBase : ITreeTableNode, IVisuNavigatorNode
    {
        /// <summary>
        /// Created lazily by AddChild, so a leaf holds null rather than an empty list; every reader
        /// has to handle that case.
        /// </summary>
        List<VisuNodeBase> _children;
        VisuNodeBase _parent;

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
                    return _children.Count;
                }
            }
        }

        /// <summary>
        /// Unlike ChildCount, this throws on a leaf, so callers must check ChildCount or
        /// HasChildren first.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            Debug.Assert(_children != null, "_children != null");
            if (_children == null)
            {
                throw new InvalidOperationException("_children == null");
            }

            return _children[ nIndex ];
        }

        public int GetIndex(ITreeTableNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // A node of another ITreeTableNode type fails this cast; a VisuNodeBase that is not a
            // child gives -1 from IndexOf.
            VisuNodeBase vnode = (VisuNodeBase)node;

            Debug.Assert(_children != null, "_children != null");
            if (_children == null)
            {
                throw new InvalidOperationException("_children == null");
            }

            return _children.IndexOf(vnode);
        }

        /// <summary>
        /// Only column 0 exists. A new VisuNodeData holding the current Text and Icon is built on
        /// every call, so the icon lookup runs each time.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex != 0)
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }

            return new VisuNodeData(Text, Icon);
        }

        public bool HasChildren
        {
            get
            {
                return _children != null && _children.Count > 0;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
            // Moving a node detaches it from the old parent's list, appends it to the new parent's
            // list and then updates the back-reference. Assigning null only detaches the node.
            internal set
            {
                if (_parent != null)
                {
                    _parent.RemoveChild(this);
                }

                VisuNodeBase newParent = (VisuNodeBase)value;
                if (newParent != null)
                {
                    newParent.AddChild(this);
                }
                _parent = newParent;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is readonly");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            Debug.Assert(_children != null, "_children != null");
            Debug.Assert(nIndex1 < _children.Count, "nIndex1 < _children.Count");
            Debug.Assert(nIndex2 < _children.Count, "nIndex2 < _children.Count");
            // Only the upper bounds are checked here; a negative index surfaces as the list's own
            // ArgumentOutOfRangeException.
            if (_children == null || nIndex1 >= _children.Count || nIndex2 >= _children.Count)
            {
                throw new InvalidOperationException("_children == null || nIndex1 >= _children.Count || nIndex2 >= _children.Count");
            }

            VisuNodeBase tmp = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = tmp;
        }

        #endregion

        /// <summary>
        /// Appends without a duplicate check, so the same child can be listed twice if it is added
        /// twice.
        /// </summary>
        internal void AddChild(VisuNodeBase newChild)
        {
            Debug.Assert(newChild != null, "newChild != null");

            if (_children == null)
            {
                _children = new List<VisuNodeBase>();
            }
            _children.Add(newChild);
        }

        /// <summary>
        /// If the node never had children, _children is still null here and Remove throws
        /// NullReferenceException.
        /// </summary>
        internal void RemoveChild(VisuNodeBase child)
        {
            Debug.Assert(_children != null, "_children != null");
            Debug.Assert(child != null, "child != null");

            _children.Remove(child);
        }

        IVisuNavigatorNode IVisuNavigatorNode.Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Hands out the live child list rather than a copy, or the shared empty array for a leaf.
        /// </summary>
        public IEnumerable<IVisuNavigatorNode> Children
        {
            get
            {
                if (_children == null)
                    return s_emptyChildren;
                else
                    return _children;
            }
        }

        internal abstract string Text
        {
            get;
        }

        /// <summary>
        /// Walks up to the root and joins the texts in root-first order. For example, a node "V"
        /// under folder "F" under root "P" gives "P.F.V".
        /// </summary>
        internal string Path
        {
            get
            {
                List<string> pathTokens = new List<string>();
                for (VisuNodeBase node = this; node != null; node = node._parent)
                {
                    pathTokens.Add(node.Text);
                }
                pathTokens.Reverse();

                return string.Join(".", pathTokens.ToArray());
            }
        }

        protected abstract Image Icon
        {
            get;
        }

        /// <summary>
        /// Shared by all leaves, so Children never returns null.
        /// </summary>
        static readonly VisuNodeBase[] s_emptyChildren = new VisuNodeBase[] { };
    }

    /// <summary>
    /// Base for nodes that stand for a project object. The stub is fixed at construction and
    /// supplies the name, handle and GUID.
    /// </summary>
    abstract class VisuNodeObjectBased : VisuNodeBase, IVisuNavigatorObjectNode
    {
        protected VisuNodeObjectBased(IMetaObjectStub mos)
        {
            Debug.Assert(mos != null, "mos != null");
            _mos = mos;
        }

        internal IMetaObjectStub MetaObjectStub
        {
            get { return _mos; }
        }

        protected override Image Icon
        {
            get
            {
                // The icon is available only when the engine frame implements IFrame2; otherwise
                // the node is drawn without one.
                IFrame2 frame2 = APEnvironment.Engine.Frame as IFrame2;
                if (frame2 != null)
                {
                    return frame2.GetComplexIconForObject(_mos, false);
                }

                return null;
            }
        }

        internal override string Text
        {
            get { return _mos.Name; }
        }

        public int ProjectHandle
        {
            get { return _mos.ProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _mos.ObjectGuid; }
        }

        readonly IMetaObjectStub _mos;
    }
}
