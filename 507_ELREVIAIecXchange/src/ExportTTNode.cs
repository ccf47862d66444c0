/*
 * Builds a checkable tree of export nodes that a tree-table control displays. A node either wraps
 * an IPSNode and reads its names, type, icon and whole subtree from it, or is built from a name
 * and icon, as for a project root or a grouping node such as the pool. Checking a node checks its
 * ancestors, unchecking it unchecks its descendants, and each change raises CheckedChanged. Making
 * a node uncheckable also makes its whole subtree uncheckable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.IecXchange
{
    [DebuggerDisplay("{Type} - {Name} - {_children.Count} children")]
    internal class ExportTTNode : ITreeTableNode2
    {
        #region Fields
        /// <summary>
        /// A node built by name gets POOL_TYPE only when its name equals this value; any other name
        /// gives the type "Unknown".
        /// </summary>
        internal const string POOL_NAME = "Pool-Objects";
        internal const string POOL_TYPE = "POOL";

        private readonly ExportTTNode _parent;
        private readonly IPSNode _psNode;

        private readonly string _nameDisplay;
        private readonly string _nameExport;
        private readonly string _type;
        private readonly Icon _icon;

        private bool _checked = true;
        private bool _checkable = true;
        private LList<ExportTTNode> _children = new LList<ExportTTNode>();
        internal event EventHandler<bool> CheckedChanged;
        #endregion

        #region CTors
        /// <summary>
        /// With a null psNode the constructor returns early and leaves names, type and icon null
        /// with no children. Any exception while reading the node is swallowed, so the node keeps
        /// whatever was set and whichever children were added before the failure.
        /// </summary>
        internal ExportTTNode(ExportTTNode parent, IPSNode psNode)
        {
            _psNode = psNode;
            _parent = parent;

            if (_psNode == null)
            {
                return;
            }

            try
            {
                // The stub is used only to look up the icon.
                IMetaObjectStub ms = APEnvironment.ObjectMgr.GetMetaObjectStub(_psNode.ProjectHandle, _psNode.ObjectGuid);

                _nameDisplay = _psNode.GetName(true);
                _nameExport = _psNode.GetName(false);
                _type = _psNode.ObjectType.Name;
                // Falls back to the unknown-type icon when the engine, the frame or the returned
                // icon is null.
                _icon = APEnvironment.Engine?.Frame?.GetIconForObject(ms, false) ?? Resources.UnknownObjectType;

                // Each child constructor reads its own children, so the entire subtree is built
                // eagerly here.
                IList<IPSNode> childNodes = _psNode.GetNodes();
                foreach (IPSNode childNode in childNodes)
                {
                    _children.Add(new ExportTTNode(this, childNode));
                }
            }
            catch
            {
            }

            Checkable = true;
        }

        /// <summary>
        /// The given children list is used as is, not copied, and the children keep the parent they
        /// were built with.
        /// </summary>
        internal ExportTTNode(ExportTTNode parent, string name, Icon icon, LList<ExportTTNode> children)
        {
            _parent = parent;
            _nameDisplay = name;
            _nameExport = name;

            if (_nameDisplay == POOL_NAME)
            {
                _type = POOL_TYPE;
            }
            else
            {
                _type = "Unknown";
            }

            _icon = icon ?? Resources.UnknownObjectType;
            if (children != null)
            {
                _children = children;
            }

            Checkable = true;
        }

        /// <summary>
        /// The root is not checkable. Its child list is still empty here, so the cascade in
        /// Checkable reaches nothing, and children added later through SetChildren keep their own
        /// flag.
        /// </summary>
        internal ExportTTNode(string name, Icon icon)
        {
            _parent = null;
            _nameDisplay = name;
            _nameExport = name;
            _type = "Project";
            _icon = icon ?? Resources.UnknownObjectType;

            Checkable = false;
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Gives -1 and Guid.Empty for nodes that wrap no IPSNode.
        /// </summary>
        internal int ProjectHandle => _psNode?.ProjectHandle ?? -1;
        internal Guid ObjectGuid => _psNode?.ObjectGuid ?? Guid.Empty;
        internal IPSNode PSNode => _psNode;

        internal string DisplayName => _nameDisplay;
        internal string Name => _nameExport;
        internal string Type => _type;
        /// <summary>
        /// Creates a new bitmap on every call.
        /// </summary>
        internal Image Image => _icon.ToBitmap();

        internal LList<ExportTTNode> Children => _children;
        internal string AdditionalTooltipText { get; set; }

        /// <summary>
        /// Returns a new pre-order, depth-first list that leaves out this node. For example, A with
        /// children B (which holds C) and D yields B, C, D.
        /// </summary>
        internal IEnumerable<ExportTTNode> Descendents
        {
            get
            {
                LList<ExportTTNode> descendents = new LList<ExportTTNode>();
                foreach (ExportTTNode child in _children)
                {
                    descendents.Add(child);
                    foreach (ExportTTNode childDescendent in child.Descendents)
                    {
                        descendents.Add(childDescendent);
                    }
                }
                return descendents;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Replaces the list without reparenting its nodes, and ignores null.
        /// </summary>
        internal void SetChildren(LList<ExportTTNode> children)
        {
            if (children != null)
            {
                _children = children;
            }
        }

        #region ITreeTableNode2
        internal bool Checkable
        {
            get => _checkable;
            set
            {
                // Only false cascades, so setting true later does not make the children checkable
                // again.
                if (value == false)
                {
                    foreach (ExportTTNode child in _children)
                    {
                        if (child is ExportTTNode ttChild && ttChild.Checkable == true)
                        {
                            ttChild.Checkable = value;
                        }
                    }
                }
                _checkable = value;
            }
        }

        internal bool Checked
        {
            get => _checked;
            set
            {
                // The parent's setter runs the same check, so the chain continues up to the first
                // ancestor that is already checked. Each ancestor raises its own event before this
                // node does.
                if (value == true)
                {
                    // When turning a node from unchecked to checked, all parents have to be checked.
                    if (Parent is ExportTTNode parent && parent.Checked == false)
                    {
                        parent.Checked = value;
                    }
                }
                else
                {
                    // When turning a node from checked to unchecked, all children have to be unchecked.
                    foreach (ExportTTNode child in _children)
                    {
                        // Children that are already unchecked are skipped, so their subtrees raise
                        // no further events.
                        if (child is ExportTTNode ttChild && ttChild.Checked == true)
                        {
                            ttChild.Checked = value;
                        }
                    }
                }
                // The field changes only after propagation, so handlers that run for ancestors or
                // children still see this node's old value.
                _checked = value;

                // Fires even when the value did not change.
                CheckedChanged?.Invoke(this, value);
            }
        }
        #endregion //ITreeTableNode2

        #region ITreeTableNode
        public bool HasChildren => _children?.Count > 0;
        public int ChildCount => _children?.Count ?? 0;
        public ITreeTableNode Parent => _parent;

        public ITreeTableNode GetChild(int nIndex) => _children?[nIndex] ?? null;

        public int GetIndex(ITreeTableNode node)
        {
            if (node is ExportTTNode ttNode)
            {
                // Returns -1 for any node that is not an ExportTTNode.
                return _children.IndexOf(ttNode);
            }

            return -1;
        }

        /// <summary>
        /// The table has a single column, and its cell value is the node itself.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }

            return this;
        }

        public bool IsEditable(int nColumnIndex) => false;
        /// <summary>
        /// Edits and child swaps are ignored, so the tree is read-only to the control.
        /// </summary>
        public void SetValue(int nColumnIndex, object value) { }

        public void SwapChildren(int nIndex1, int nIndex2) { }

        public string GetToolTipText(int nColumnIndex)
        {
            // For example, type "POOL" and name "Pool-Objects" give "POOL 'Pool-Objects'",
            // followed by the extra text on a new line when there is any.
            string tooltip = Type + " '" + DisplayName + "'";
            if (!string.IsNullOrEmpty(AdditionalTooltipText))
            {
                tooltip += Environment.NewLine + AdditionalTooltipText;
            }
            return tooltip;
        }
        #endregion //ITreeTableNode
        #endregion
    }
}
