/*
 * Tree view that keeps its own list of selected nodes, so Ctrl-click toggles single nodes and
 * Shift-click selects a run of siblings. The built-in single selection is always cancelled, which
 * leaves selectedNodes as the only selection state. Mouse clicks update that list and record the
 * clicked node as the anchor for ranges, and owner drawing paints the listed nodes highlighted
 * while every other node draws normally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    public class MultiSelectTreeView : TreeView
    {
        public IReadOnlyList<TreeNode> SelectedNodes => selectedNodes.AsReadOnly();
        internal List<TreeNode> selectedNodes = new List<TreeNode>();
        internal bool deactivateSelectEvents = false;
        private TreeNode _lastNode = null;

        public MultiSelectTreeView()
        {
            // OwnerDrawText makes OnDrawNode run for each node's text, so membership in
            // selectedNodes decides how the node is painted.
            this.DrawMode = TreeViewDrawMode.OwnerDrawText;
            this.HideSelection = false; // Important to keep highlighting even when losing focus
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            if (selectedNodes.Contains(e.Node))
            {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                TextRenderer.DrawText(e.Graphics, e.Node.Text, this.Font, e.Bounds, SystemColors.HighlightText);
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            // Cancelling here means SelectedNode never changes, so selection lives only in
            // selectedNodes.
            e.Cancel = true; // Cancel the default selection event
            base.OnBeforeSelect(e);
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            // ModifierKeys must equal Control exactly, so Ctrl+Shift falls to the plain-click
            // branch, as does Shift with no anchor yet; both clear the list and select only the
            // clicked node.
            if (ModifierKeys == Keys.Control)
            {
                ToggleNodeSelection(e.Node);
            }
            else if (ModifierKeys == Keys.Shift && _lastNode != null)
            {
                SelectRange(_lastNode, e.Node);
            }
            else
            {
                ClearSelection();
                AddNodeToSelection(e.Node);
            }

            // Whichever branch ran, the clicked node becomes the anchor for the next Shift-click.
            _lastNode = e.Node;
            Invalidate(); // Triggers redraw
            base.OnNodeMouseClick(e);
        }

        private void ToggleNodeSelection(TreeNode node)
        {
            if (selectedNodes.Contains(node))
                selectedNodes.Remove(node);
            else
                selectedNodes.Add(node);
        }

        private void AddNodeToSelection(TreeNode node)
        {
            if (!selectedNodes.Contains(node))
                selectedNodes.Add(node);
        }

        private void ClearSelection()
        {
            selectedNodes.Clear();
        }

        private void SelectRange(TreeNode start, TreeNode end)
        {
            ClearSelection();

            TreeNodeCollection nodes;
            // Nodes under different parents form no range, so only the clicked node ends up
            // selected.
            if (!(start.Parent == end.Parent))
            {
                AddNodeToSelection(end);
                return;
            }
            if (start.Parent == null)
            {
                var root = Nodes[0].TreeView.Nodes[0]; // Assuming there's at least one node
            }
            // Top-level nodes have no parent and use the tree's root collection.
            nodes = start.Parent?.Nodes ?? this.Nodes;
            int startIndex = nodes.IndexOf(start);
            int endIndex = nodes.IndexOf(end);

            // Swapping lets the range run either way: an anchor at index 4 and a click at index 1
            // select indices 1 through 4.
            if (startIndex > endIndex)
            {
                int temp = startIndex;
                startIndex = endIndex;
                endIndex = temp;
            }

            for (int i = startIndex; i <= endIndex; i++)
            {
                AddNodeToSelection(nodes[i]);
            }
        }
    }
}
