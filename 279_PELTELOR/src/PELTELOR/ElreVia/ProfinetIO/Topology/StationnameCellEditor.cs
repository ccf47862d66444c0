/*
 * Edits the station name cell of the topology tree table with a plain text box. The box is filled
 * from the station node's StationNameTemp, and its text is kept only when it passes the
 * visible-station-name check.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    class StationnameCellEditor : PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditor
    {
        #region ITreeTableViewEditor Member
        /// <summary>
        /// Validates the edited value and returns the value to store within node.
        /// Returns an empty string if the value is invalid.
        /// </summary>
        public object AcceptEdit(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, System.Windows.Forms.Control control)
        {
            // A control that is not a TextBox ends in the same empty string as a name that fails
            // the check.
            TextBox tb = control as TextBox;
            if (tb != null)
            {
                string value = tb.Text;
                if (StationNameValidator.CheckVisibleStationName(value))
                {
                    return value;
                }
            }
            return string.Empty;
        }

        public Control BeginEdit(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            PELTELOR.ElreVia.Controls.Controls.TreeTableView docView = node.View;
            // Only rows whose model node is a StationViewNode get an editor; for any other row,
            // null is returned.
            StationViewNode nodeElem = docView.GetModelNode(node) as StationViewNode;
            if (nodeElem != null)
            {
                TextBox tb = new TextBox();
                tb.BackColor = docView.BackColor;
                tb.Font = docView.Font;
                tb.ForeColor = docView.ForeColor;
                tb.Text = nodeElem.StationNameTemp;
                ColumnHeader column = node.View.Columns[nColumnIndex];
                // Widens the column when it is narrower than the text box plus a 16 pixel margin.
                // At this point tb.Width is still the text box's default width, because Bounds is
                // assigned only on the next line.
                if (column.Width < tb.Width + 16)
                    column.Width = tb.Width + 16;
                tb.Bounds = node.GetBounds(nColumnIndex, PELTELOR.ElreVia.Controls.Controls.CellBoundsPortion.Editor);
                tb.Text = nodeElem.StationNameTemp;
                return tb;
            }
            return null;
        }

        /// <summary>
        /// Returns false for every node and column.
        /// </summary>
        public bool OneClickEdit(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
        #endregion
    }
}
