/*
 * Builds the grid model for the FSoE connection page, with two columns: a master column edited as
 * text and a paired-slave column edited through ComboBoxTreeTableViewEditor. The page creates a
 * new model on each refresh. It adds one root node per master through AddNode and calls
 * AdjustColumnWidths once the nodes exist. RaiseChanged tells the view that a node's cells
 * changed.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Ethercat.Safety
{
    internal class FSoEConnModel : AbstractTreeTableModel
    {
        public FSoEConnModel(TreeTableView view)
        {
            // View must be set before any other call, because AddNode and AdjustColumnWidths both
            // dereference it.
            View = view;

            UnderlyingModel.AddColumn(Strings.ColumnFSoEMaster, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.ColumnFSoESlave, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, new ComboBoxTreeTableViewEditor(), true);
        }

        /// <summary>
        /// Gets the TreeTableView that displays the model.
        /// </summary>
        public TreeTableView View { get; }

        /// <summary>
        /// Add a node to the grid
        /// </summary>
        public void AddNode(FSoEConnNode node)
        {
            try
            {
                // BeginUpdate sits inside the try, so the finally always pairs it with EndUpdate.
                View.BeginUpdate();
                UnderlyingModel.AddRootNode(node);
            }
            catch (Exception ex)
            {
                // The exception is only traced and not rethrown, so a failed insert leaves the
                // grid without that node.
                Trace.TraceError(ex.Message);
            }
            finally
            {
                View.EndUpdate();
            }
        }

        /// <summary>
        /// Raises the Changed event to indicate that a node has been modified.
        /// </summary>
        /// <param name="node">The node that has changed.</param>
        public void RaiseChanged(FSoEConnNode node)
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));

            // A root node has no parent, so its index comes from the model's Sentinel, which holds
            // the root nodes; the event then carries a null parent.
            int nIndex = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
            RaiseChanged(new TreeTableModelEventArgs(node.Parent, nIndex, node));
        }

        internal void AdjustColumnWidths()
        {
            for (int i = 0; i < View.Columns.Count; i++)
            {
                // Runs over every current column, so it only has an effect after nodes have been
                // added.
                View.AdjustColumnWidth(i, true);
            }
        }
        public void ClearAll()
        {
            // Clears root nodes in the model only; no project object is touched.
            UnderlyingModel.ClearRootNodes();
        }
    }
}
