/*
 * Event data carrying the removed node, fixed at construction and readable only inside this
 * assembly.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    public class NodeRemovedEventArgs : EventArgs
    {
        private readonly HierarchicalEditorNodeBase _node;

        internal NodeRemovedEventArgs(HierarchicalEditorNodeBase node)
        {
            _node = node;
        }

        internal HierarchicalEditorNodeBase Node
        {
            get { return _node; }
        }

    }
}
