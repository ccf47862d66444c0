/*
 * Supplies the dialog's table as a flat list of root nodes in three columns: a checkbox, the
 * action label and the variable name. Each node calls RaiseChanged to redraw its own row and
 * RaiseAlarmTableWizardChanged to notify the controller. A nested renderer keeps the two text
 * columns at least 170 pixels wide and draws the text of unselected rows in dark gray.
 */
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
    /// <summary>
    /// Model for alarm table wizard
    /// </summary>
    public sealed class AlarmTableWizardTreeTableModel : AbstractTreeTableModel
    {
        #region Inner types, delegates, events
        internal delegate void AlarmTableWizardEventHandler();
        #endregion
        /// <summary>
        /// Standardconstructor
        /// </summary>
        internal AlarmTableWizardTreeTableModel()
        {
            // Column order must match the column indexes 0, 1 and 2 that the nodes use in
            // GetValue, IsEditable and SetValue.
            UnderlyingModel.AddColumn(" ", HorizontalAlignment.Center, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
            UnderlyingModel.AddColumn(Strings.AlarmTableWizardActionColumn_Title, HorizontalAlignment.Left, new MinimumWidthLabelTreeTableViewRenderer(170), TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.AlarmTableWizardVariableColumn_Title, HorizontalAlignment.Left, new MinimumWidthLabelTreeTableViewRenderer(170), TextBoxTreeTableViewEditor.TextBox, true);
        }
        internal void AddNode(AlarmTableWizardTreeTableNode node)
        {
            UnderlyingModel.AddRootNode(node);
        }

        internal event AlarmTableWizardEventHandler AlarmTableWizardChanged;


        /// <summary>
        /// Builds a new array on each call from the sentinel's children in row order. The cast
        /// requires every root to be an AlarmTableWizardTreeTableNode, as AddNode adds them.
        /// </summary>
        internal AlarmTableWizardTreeTableNode[] Nodes
        {
            get
            {
                int numberOfNodes = UnderlyingModel.Sentinel.ChildCount;
                AlarmTableWizardTreeTableNode[] nodes = new AlarmTableWizardTreeTableNode[numberOfNodes];
                for (int i = 0; i < numberOfNodes; ++i)
                {
                    nodes[i] = (AlarmTableWizardTreeTableNode)UnderlyingModel.Sentinel.GetChild(i);
                }
                return nodes;
            }
        }


        internal void RaiseChanged(AlarmTableWizardTreeTableNode node)
        {
            // Finds the node's row index through the sentinel, so only that row is reported as
            // changed.
            base.RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
        }

        internal void RaiseAlarmTableWizardChanged()
        {
            // With no subscriber attached, the notification is skipped.
            if (AlarmTableWizardChanged != null)
            {
                AlarmTableWizardChanged();
            }
        }

        /// <summary>
        /// Extends LabelTreeTableViewRenderer to ignore implemented GetPreferredWidth
        /// </summary>
        sealed class MinimumWidthLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
        {
            int _iMinWidth;

            /// <summary>
            /// Standardconstructor
            /// </summary>
            /// <param name="iMinWidth">Minimum width for the column</param>
            internal MinimumWidthLabelTreeTableViewRenderer(int iMinWidth)
                : base(false)
            {
                _iMinWidth = iMinWidth;
            }

            /// <summary>
            /// Returns minimum width for the column or the optimized width by LabelTreeTableViewRenderer depended to greater one
            /// </summary>
            /// <param name="node">Current node</param>
            /// <param name="nColumnIndex">Current column</param>
            /// <param name="g">Current graphics</param>
            /// <returns>Minimum width for the column or the optimized width by LabelTreeTableViewRenderer depended to greater one</returns>
            public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
            {
                int iOptimalWidth = base.GetPreferredWidth(node, nColumnIndex, g);
                // Returns the larger of the two widths. For example, a base width of 120 gives
                // 170, and a base width of 200 gives 200.
                return _iMinWidth < iOptimalWidth ? iOptimalWidth : _iMinWidth;
            }

            protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
            {
                // Reads the row's checkbox cell, so both text columns of an unselected row are
                // drawn in dark gray.
                if (!(bool)node.CellValues[AlarmTableWizardTreeTableNode.COLIDX_SELECTED])
                {
                    return new SolidBrush(Color.DarkGray);
                }
                return base.GetForeColorBrush(node, nColumnIndex);
            }
        }
    }
}
