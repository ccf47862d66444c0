using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.OpcUaInformationModelRepository
{
    /// <summary>
    /// Tree table model displaying lists of specific itemized objects.
    /// </summary>
    internal class ItemizingTreeTableModel : AbstractTreeTableModel
    {
        /// <summary/>
        internal ItemizingTreeTableModel()
        {
            // A single read-only column with an empty header; the editor is never used since nodes
            // are not editable.
            UnderlyingModel.AddColumn(String.Empty,HorizontalAlignment.Left, new IconLabelTreeTableViewRenderer (true), TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Adds a root node to the model.
        /// </summary>
        /// <param name="node">Node object to add.</param>
        internal void AddRootNode(ItemizingTreeTableNode node)
        {
            UnderlyingModel.AddRootNode(node);

        }

    }
}
