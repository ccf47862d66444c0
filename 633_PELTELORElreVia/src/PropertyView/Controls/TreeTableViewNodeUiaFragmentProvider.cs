/*
 * Exposes one node of a TreeTableView to UI Automation as a navigable fragment and answers the
 * expand/collapse, value, selection item, invoke and grid patterns itself. Providers are built on
 * demand while a client walks the tree. The root provider creates providers for top-level nodes
 * with an empty path. Each node provider creates its children's providers with its own index
 * appended to the path, and its siblings' providers with the same parent and path. The path plus
 * the node index form the runtime ID, so providers built separately for the same position report
 * the same identity. Pattern calls go to the node or its ViewImpl, and the owning control is
 * reached through the fragment root.
 */
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.PropertyView2;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
    internal class TreeTableViewNodeUiaFragmentProvider : AbstractFragmentProvider, IExpandCollapseProvider, IValueProvider,
        ISelectionItemProvider, IInvokeProvider, IGridProvider
    {
        /// <summary>
        /// The wrapped view node. Live properties and pattern calls read it on each access, while
        /// the static properties added in the constructor are fixed when the provider is built.
        /// </summary>
        private TreeTableViewNode _node;
        /// <summary>
        /// Indices of the ancestors from the top level down to the parent, without this node's own
        /// index, and empty for a top-level node. Sibling providers share one list instance and
        /// child paths are copied before being extended, so this list is only ever read.
        /// </summary>
        private List<int> _path;

        /// <summary>
        /// Registers the static properties that advertise the five patterns GetPatternProvider
        /// answers; path must follow the rule described for _path.
        /// </summary>
        public TreeTableViewNodeUiaFragmentProvider(TreeTableViewNode node, IRawElementProviderFragment fragmentParent,
            IRawElementProviderFragmentRoot fragmentRoot, List<int> path) : base(fragmentParent, fragmentRoot)
        {
            _node = node;
            _path = path;
            AddStaticProperty(AutomationElementIdentifiers.LocalizedControlTypeProperty.Id, "Node");
            // Built only from the index among siblings, so nodes at the same position under
            // different parents share an AutomationId; the runtime ID is what tells them apart.
            AddStaticProperty(AutomationElementIdentifiers.AutomationIdProperty.Id, "node " + _node.Index);
            AddStaticProperty(AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id, true);
            AddStaticProperty(AutomationElementIdentifiers.IsControlElementProperty.Id, true);
            AddStaticProperty(AutomationElementIdentifiers.IsContentElementProperty.Id, true);
            AddStaticProperty(AutomationElementIdentifiers.IsExpandCollapsePatternAvailableProperty.Id, true);
            AddStaticProperty(AutomationElementIdentifiers.IsValuePatternAvailableProperty.Id, true);
            AddStaticProperty(AutomationElementIdentifiers.IsSelectionItemPatternAvailableProperty.Id, true);
            AddStaticProperty(AutomationElementIdentifiers.IsInvokePatternAvailableProperty.Id, true);
            AddStaticProperty(AutomationElementIdentifiers.IsGridPatternAvailableProperty.Id, true);
        }

        /// <summary>
        /// The assertion states the precondition that the fragment root is a
        /// TreeTableViewUiaProvider; with any other root the as-cast yields null and reading
        /// Control throws.
        /// </summary>
        private TreeTableView Control
        {
            get
            {
                Debug.Assert(_fragmentRoot is TreeTableViewUiaProvider);
                return (_fragmentRoot as TreeTableViewUiaProvider).Control;
            }
        }

        /// <summary>
        /// One object serves all five patterns, so a client casting the result to any of those
        /// interfaces reaches this provider; other pattern IDs are left to the base class.
        /// </summary>
        public override object GetPatternProvider(int patternId)
        {
            if (patternId == ExpandCollapsePatternIdentifiers.Pattern.Id
                || patternId == ValuePatternIdentifiers.Pattern.Id
                || patternId == SelectionItemPatternIdentifiers.Pattern.Id
                || patternId == InvokePatternIdentifiers.Pattern.Id
                || patternId == GridPatternIdentifiers.Pattern.Id)
            {
                return this;
            }

            return base.GetPatternProvider(patternId);
        }

        public override Rect BoundingRectangle
        {
            get
            {
                // Node bounds are converted to screen coordinates through the view, as UI
                // Automation expects, and then copied into a WPF Rect.
                var bounds = _node.ViewImpl.RectangleToScreen(_node.Bounds);
                return new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
        }


        protected override string GetName()
        {
            string name = null;

            var model = Control.Model;
            if (model != null)
            {
                var c = model.ColumnCount;
                // Column 0's renderer text wins. The item text and then the raw cell value are
                // used only when there is no renderer or it returns null, and an empty string is
                // kept as the name.
                name = c > 0 ? model.GetColumnRenderer(0)?.GetStringRepresentation(_node, 0) : null;
            }
            // With no model the renderer step is skipped and this fallback applies directly. Item
            // text is trimmed, but the raw value of cell 0 is used as ToString returns it.
            if (name == null)
            {
                if (_node.Item != null)
                {
                    name = _node.Item.Text.Trim();
                }
                else
                {
                    name = _node.CellValues[0].ToString();
                }
            }
            return name;
        }

        /// <summary>
        /// The runtime ID is the constant 3, then the ancestor path, then this node's index; for
        /// example, the child at index 1 under the top-level node at index 4 gives [3, 4, 1].
        /// Because it comes from position, a node that moves gets a different ID.
        /// </summary>
        public override int[] GetRuntimeId()
        {
            List<int> runtimeId = new List<int>(_path.Count + 1);
            runtimeId.Add(3);
            runtimeId.AddRange(_path);
            runtimeId.Add(_node.Index);
            return runtimeId.ToArray();
        }

        public override void SetFocus()
        {
            _node.Focus(0, true);
        }

        /// <summary>
        /// The child is given this provider as its parent and a new path list with this node's
        /// index appended, so this provider's own _path stays unchanged for the siblings that share
        /// it.
        /// </summary>
        protected override IRawElementProviderFragment GetFirstChild()
        {
            if (_node.Nodes.Any<TreeTableViewNode>())
            {
                List<int> path = new List<int>(_path.Count + 1);
                path.AddRange(_path);
                path.Add(_node.Index);
                return new TreeTableViewNodeUiaFragmentProvider(_node.Nodes.First<TreeTableViewNode>(), this, _fragmentRoot, path);
            }
            return null;
        }

        /// <summary>
        /// Mirrors GetFirstChild but uses the last child node; returns null for a node without
        /// children.
        /// </summary>
        protected override IRawElementProviderFragment GetLastChild()
        {
            if (_node.Nodes.Any<TreeTableViewNode>())
            {
                List<int> path = new List<int>(_path.Count + 1);
                path.AddRange(_path);
                path.Add(_node.Index);
                return new TreeTableViewNodeUiaFragmentProvider(_node.Nodes.Last<TreeTableViewNode>(), this, _fragmentRoot, path);
            }
            return null;
        }

        /// <summary>
        /// Siblings reuse this provider's parent and path list, because they sit at the same depth
        /// under the same ancestors.
        /// </summary>
        protected override IRawElementProviderFragment GetPreviousSibling()
        {
            if (_node.PrevNode != null )
            {
                return new TreeTableViewNodeUiaFragmentProvider(_node.PrevNode, _fragmentParent, _fragmentRoot, _path);
            }
            return null;
        }

        protected override IRawElementProviderFragment GetNextSibling()
        {
            if (_node.NextNode != null)
            {
                return new TreeTableViewNodeUiaFragmentProvider(_node.NextNode, _fragmentParent, _fragmentRoot, _path);
            }
            return null;
        }

        public void Collapse()
        {
            _node.Collapse();
        }

        public void Expand()
        {
            _node.Expand();
        }

        public ExpandCollapseState ExpandCollapseState
        {
            get
            {
                // A node without child nodes is reported as a leaf whatever its Expanded flag
                // says; otherwise the flag chooses Collapsed or Expanded.
                if (!_node.Nodes.Any<TreeTableViewNode>())
                {
                    return ExpandCollapseState.LeafNode;
                }
                if (!_node.Expanded)
                {
                    return ExpandCollapseState.Collapsed;
                }
                return ExpandCollapseState.Expanded;
            }
        }

        /// <summary>
        /// The value is a JSON description of the node and is reported as read-only.
        /// </summary>
        public bool IsReadOnly => true;

        public void SetValue(string value)
        {
        }

        public string Value
        {
            get
            {
                // Serializes a TreeTableViewNodeInfo built from the node and its control to
                // indented JSON. A JsonSerializationException yields the empty string, and any
                // other exception propagates to the caller.
                Debug.Assert(_fragmentRoot is TreeTableViewUiaProvider);
                var ttv = (_fragmentRoot as TreeTableViewUiaProvider).Control;
                TreeTableViewNodeInfo nodeInfo = new TreeTableViewNodeInfo(_node, ttv);
                string json = string.Empty;
                try
                {
                    json = JsonConvert.SerializeObject(nodeInfo, Formatting.Indented);
                }
                catch (Newtonsoft.Json.JsonSerializationException)
                {
                }
                return json;
            }
        }


        /// <summary>
        /// Adds only this node through the view and leaves other selected nodes as they are, unlike
        /// Select.
        /// </summary>
        public void AddToSelection()
        {
            _node.ViewImpl.SetSelected(_node, true);
        }

        public void RemoveFromSelection()
        {
            _node.ViewImpl.SetSelected(_node, false);
        }

        public bool IsSelected
        {
            get { return _node.Selected; }
        }

        /// <summary>
        /// Scrolls the node into view at the column index GetModelColumnIndex gives for 0. The
        /// selection is cleared before this node is selected, so the node ends up as the only
        /// selected one.
        /// </summary>
        public void Select()
        {
            int index = _node.ViewImpl.GetModelColumnIndex(0);
            _node.EnsureVisible(index);
            _node.ViewImpl.DeselectAll();
            _node.ViewImpl.SetSelected(_node, true);
        }

        /// <summary>
        /// The parent fragment acts as the selection container: the control's root provider for
        /// top-level nodes, or else the parent node's provider.
        /// </summary>
        public IRawElementProviderSimple SelectionContainer => _fragmentParent;


        public void Invoke()
        {
            // Uses the same column index that Select scrolls to.
            int columnIndex = _node.ViewImpl.GetModelColumnIndex(0);
            _node.ViewImpl.InvokeNode(_node, columnIndex);
        }



        public int ColumnCount
        {
            get
            {
                // Falls back to 0 columns when the control has no model.
                var model = Control.Model;
                if (model != null)
                {
                    return model.ColumnCount;
                }
                return 0;
            }
        }

        /// <summary>
        /// A node's grid is its own single row (RowCount is 1), so row is ignored and each call
        /// returns a new cell provider for this node and the given column. It throws when the
        /// control has no top-level nodes or when column is at or past ColumnCount.
        /// </summary>
        public IRawElementProviderSimple GetItem(int row, int column)
        {
            if (!Control.Nodes.Any<TreeTableViewNode>())
            {
                throw new ApplicationException("Grid contains no items");
            }
            if (ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            return new TreeTableViewCellUiaProvider(this, _node, column);
        }

        public int RowCount => 1;

    }
}
