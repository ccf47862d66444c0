using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    // In no part for the host's tree-table (the property views' NodeIndexCellData takes their own node type): written
    // from its caller, the access rights hotkey editor.
    /// <summary>
    /// Pairs a view node with a column index, so that both can be passed as one object.
    /// </summary>
    internal sealed class NodeIndexCellData
    {
        internal NodeIndexCellData(TreeTableViewNode node, int nColumnIndex)
        {
            Node = node;
            ColumnIndex = nColumnIndex;
        }

        internal TreeTableViewNode Node { get; private set; }

        internal int ColumnIndex { get; private set; }
    }
}
