/*
 * A tree table view that selects every top-level row when Ctrl+A is released. The constructor
 * subscribes the key handler.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    /// <summary>
    ///     Extend the <see cref="TreeTableView"/> class with user experience features
    ///     for the parameter dialog.
    /// </summary>
    public class CtrlASupportingTreeTableView : TreeTableView
    {
        /// <summary>
        ///     Constructor.
        ///     The CtrlASupportingTreeTableView class provides additional CTRL + A behavior.
        /// </summary>
        public CtrlASupportingTreeTableView()
        {
            this.KeyUp += OnTreeTableView_KeyUp;
        }

        void OnTreeTableView_KeyUp(object sender, KeyEventArgs e)
        {
            // Events from anything other than a tree table view, or whose model is not an
            // AbstractTreeTableModel, are ignored.
            if (!(sender is TreeTableView tv))
                return;
            if (!(tv.Model is AbstractTreeTableModel model))
                return;

            // Modifiers must equal Control exactly, so Ctrl+Shift+A does nothing.
            if (Keys.A != e.KeyCode || Keys.Control != e.Modifiers)
                return;

            // Only direct children of the sentinel are counted, so nested rows stay unselected.
            int num = model.Sentinel.ChildCount;

            // EndUpdate sits in finally, so redrawing resumes even if a selection throws.
            tv.BeginUpdate();
            try
            {
                for (int i = 0; i < num; ++i)
                {
                    ITreeTableNode pPaTree = model.Sentinel.GetChild(i) as ITreeTableNode;
                    TreeTableViewNode child = tv.GetViewNode(pPaTree);
                    child.Selected = true;
                }
            }
            finally
            {
                tv.EndUpdate();
            }
        }
    }
}
