/*
 * Event data naming the kind of node added and the id of its new parent, both fixed at
 * construction.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    public class NodeAddedBelowEventArgs : EventArgs
    {
        internal NodeType NodeType { get; private set; }
        internal long NewParentId { get; private set; }

        internal NodeAddedBelowEventArgs(NodeType nodeType, long newParentId)
        {
            NodeType = nodeType;
            NewParentId = newParentId;
        }
    }
}
