/*
 * Event data naming the kind of node added and the selected node's id.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    public class NodeAddedEventArgs : EventArgs
    {
        internal NodeType NodeType { get; private set; }
        internal long SelectedNodeId { get; private set; }

        /// <summary>
        /// Omitting selectedNodeId stores -1.
        /// </summary>
        internal NodeAddedEventArgs(NodeType nodeType, long selectedNodeId = -1)
        {
            NodeType = nodeType;
            SelectedNodeId = selectedNodeId;
        }
    }
}
