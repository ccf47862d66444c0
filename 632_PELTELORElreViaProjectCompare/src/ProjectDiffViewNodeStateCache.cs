/*
 * Keeps the user's view of the comparison tree across a refill. Store records the focused, top,
 * selected and expanded rows by the Id of their ProjectDiffViewNode model nodes. Restore finds the
 * rows that carry those Ids in the view and reapplies the state. Matching is by Id rather than by
 * row object, so it works on a view filled with new rows as long as their model nodes keep the
 * same Ids. Stored Ids with no matching row are skipped.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    using Utilities;

    internal class ProjectDiffViewNodeStateCache
    {
        private Guid _focusedNodeId;

        private Guid _topNodeId;

        private IList<Guid> _selectedNodeIds;

        private IList<Guid> _expandedNodeIds;

        /// <summary>
        /// Ids are taken only from rows whose model node is a ProjectDiffViewNode; any other row is
        /// left out of every list.
        /// </summary>
        internal void Store(TreeTableView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            LDictionary<Guid, TreeTableViewNode> val = new LDictionary<Guid, TreeTableViewNode>();
            FillNodeDictionary(view, view.Nodes, val);
            _focusedNodeId = Guid.Empty;
            if (view.FocusedNode != null)
            {
                ProjectDiffViewNode val2 = view.GetModelNode(view.FocusedNode) as ProjectDiffViewNode;
                if (val2 != null)
                {
                    _focusedNodeId = val2.Id;
                }
            }
            _topNodeId = Guid.Empty;
            if (view.TopNode != null)
            {
                ProjectDiffViewNode val3 = view.GetModelNode(view.TopNode) as ProjectDiffViewNode;
                if (val3 != null)
                {
                    _topNodeId = val3.Id;
                }
            }
            _selectedNodeIds = new LList<Guid>();
            _expandedNodeIds = new LList<Guid>();
            foreach (KeyValuePair<Guid, TreeTableViewNode> item in val)
            {
                if (item.Value.Selected)
                {
                    _selectedNodeIds.Add(item.Key);
                }
                // Leaf rows are not recorded even when flagged as expanded.
                if (item.Value.Expanded && item.Value.Nodes.Count > 0)
                {
                    _expandedNodeIds.Add(item.Key);
                }
            }
        }

        /// <summary>
        /// Calling this before any Store leaves the lists null and the Ids empty, so the tree ends
        /// up collapsed with nothing selected.
        /// </summary>
        internal void Restore(TreeTableView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            // The whole tree is expanded while the Id map is built and collapsed again afterwards,
            // so only the stored expansions stay open.
            view.ExpandAll();
            LDictionary<Guid, TreeTableViewNode> val = new LDictionary<Guid, TreeTableViewNode>();
            FillNodeDictionary(view, view.Nodes, val);
            view.CollapseAll();
            if (_expandedNodeIds != null)
            {
                // Expansion is applied first, then selection and focus, and the top row is set
                // last, after expansion has changed which rows are shown.
                foreach (Guid expandedNodeId in _expandedNodeIds)
                {
                    TreeTableViewNode val2 = default(TreeTableViewNode);
                    val.TryGetValue(expandedNodeId, out val2);
                    if (val2 != null)
                    {
                        val2.Expand();
                    }
                }
            }
            view.DeselectAll();
            if (_selectedNodeIds != null)
            {
                foreach (Guid selectedNodeId in _selectedNodeIds)
                {
                    TreeTableViewNode val3 = default(TreeTableViewNode);
                    val.TryGetValue(selectedNodeId, out val3);
                    if (val3 != null)
                    {
                        val3.Selected = true;
                    }
                }
            }
            if (_focusedNodeId != Guid.Empty)
            {
                TreeTableViewNode val4 = default(TreeTableViewNode);
                val.TryGetValue(_focusedNodeId, out val4);
                if (val4 != null)
                {
                    val4.Focus(0);
                }
            }
            if (_topNodeId != Guid.Empty)
            {
                TreeTableViewNode val5 = default(TreeTableViewNode);
                val.TryGetValue(_topNodeId, out val5);
                if (val5 != null)
                {
                    view.TopNode = val5;
                }
            }
        }

        /// <summary>
        /// Walks the tree depth-first; if two rows share an Id, the one visited later wins. Any
        /// null argument ends the walk silently.
        /// </summary>
        private void FillNodeDictionary(TreeTableView view, TreeTableViewNodeCollection coll, IDictionary<Guid, TreeTableViewNode> nodeDictionary)
        {
            if (view == null || coll == null || nodeDictionary == null)
            {
                return;
            }
            foreach (TreeTableViewNode item in coll)
            {
                ProjectDiffViewNode val = view.GetModelNode(item) as ProjectDiffViewNode;
                if (val != null)
                {
                    nodeDictionary[val.Id] = item;
                }
                FillNodeDictionary(view, item.Nodes, nodeDictionary);
            }
        }
    }
}
