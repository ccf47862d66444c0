/*
 * Holds the Library State Info tool window's table, which has a single description column and a
 * flat list of nodes, each appended as a root through AddNode.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManEditor.LibManCtrl;

namespace PELTELOR.ElreVia.LibManEditor.LibraryStateInfo
{
    /// <summary>
    /// The tree table model of the Library State Info tool window.
    /// </summary>
    internal sealed class LibraryStateInfoTreeTableModel : AbstractTreeTableModel
    {
        internal LibraryStateInfoTreeTableModel()
        {
            // This is the only column, so it lines up with COLIDX_DESCRIPTION (0) in
            // LibraryStateInfoTreeTableNode, whose GetValue throws for any other index.
            UnderlyingModel.AddColumn(Strings.LibraryStateDescription,
                                        HorizontalAlignment.Left,
                                        LibraryNameTreeTableViewRenderer.Singleton,
                                        IconTextBoxTreeTableViewEditor.TextBox,
                                        false);
        }

        internal void AddNode(LibraryStateInfoTreeTableNode node)
        {
            // Each node becomes a root, and duplicates are not checked here.
            UnderlyingModel.AddRootNode(node);
        }
    }
}
