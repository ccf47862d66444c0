/*
 * Event data for a modified node: the tree-table model event arguments, the node itself, and the
 * data entry passed in as its old value. All three are set once in the constructor and are
 * readable only inside this assembly.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    public class NodeModifiedEventArgs : EventArgs
    {
        internal TreeTableModelEventArgs TreeTableModelEventArgs { get; private set; }
        internal HierarchicalEditorNodeBase Node { get; private set; }
        internal IHierarchicalPropertiesDataEntry OldDataEntry { get; private set; }

        internal NodeModifiedEventArgs(TreeTableModelEventArgs ttvea, HierarchicalEditorNodeBase node, IHierarchicalPropertiesDataEntry oldDataEntry)
        {
            TreeTableModelEventArgs = ttvea;
            Node = node;
            OldDataEntry = oldDataEntry;
        }
    }
}
