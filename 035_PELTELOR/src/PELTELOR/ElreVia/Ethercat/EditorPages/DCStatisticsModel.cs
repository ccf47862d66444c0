/*
 * A read-only table model for the distributed-clock statistics rows that the page adds. The
 * constructor defines five columns in a fixed order: deviation label, negative count, negative
 * percentage, positive percentage and positive count. These match column indices 0 to 4 of
 * DCStatisticsNode.GetValue. Rows are added as root nodes through AddNode, which batches the view
 * repaint. RaiseChanged tells the view that a row's shared values were recomputed, and
 * AdjustColumnWidths sizes every view column after the rows exist.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
    ///<summary>
    /// Implementation of the <see cref="ITreeTableModel"/>
    ///</summary>
    internal class DCStatisticsModel : AbstractTreeTableModel
    {
        #region Construction
        /// <summary>
        /// Constructor of the DCStatisticsModel.
        /// </summary>
        public DCStatisticsModel(TreeTableView view)
        {
            View = view;

            // The order of these calls fixes the column indices, so reordering them misaligns
            // headers with what DCStatisticsNode.GetValue returns for indices 0 to 4.
            UnderlyingModel.AddColumn( Strings.DCStatisticsColumnDeviation, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox , false);
            UnderlyingModel.AddColumn( Strings.DCStatisticsColumnCountNeg, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox , false);
            UnderlyingModel.AddColumn( Strings.DCStatisticsColumnPercentageNeg, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn( Strings.DCStatisticsColumnPercentagePos, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn( Strings.DCStatisticsColumnCountPos, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox , false);
        }
        #endregion

        public TreeTableView View { get; }

        public void AddNode(DCStatisticsNode node)
        {
            try
            {
                // BeginUpdate is paired with EndUpdate in the finally block, so the view leaves
                // update mode even when adding the node throws.
                View.BeginUpdate();
                UnderlyingModel.AddRootNode(node);
            }
            catch (Exception ex)
            {
                // An exception is only traced, so the node may be missing from the model while the
                // caller carries on.
                Trace.TraceError(ex.Message);
            }
            finally
            {
                View.EndUpdate();
            }
        }

        /// <summary>
        /// Raises the <see cref="TreeTableModel.Changed"/> event.
        /// </summary>
        /// <param name="node"></param>
        public void RaiseChanged(DCStatisticsNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            // DCStatisticsNode.Parent always returns null, so for these rows the index is looked
            // up on the model's sentinel root.
            int index = (node.Parent != null) ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
            // For these rows the event is raised with a null parent, so the node is addressed as a
            // root node.
            RaiseChanged(new TreeTableModelEventArgs(node.Parent, index, node));
        }

        internal void AdjustColumnWidths()
        {
            // Walks every column currently in the view, so it must run after the columns from the
            // constructor exist.
            for (int ii=0; ii < View.Columns.Count; ii++)
            {
                View.AdjustColumnWidth(ii, true);
            }
        }

        /// <summary>
        /// Removes all root nodes from this model.
        /// </summary>
        public void ClearAll()
        {
            UnderlyingModel.ClearRootNodes();
        }
    }
}
