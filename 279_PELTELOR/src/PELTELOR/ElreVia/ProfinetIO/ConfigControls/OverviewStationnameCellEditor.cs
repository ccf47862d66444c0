/*
 * Edits a station's name in a cell of the overview table. BeginEdit shows the stored name in a
 * plain TextBox over the cell in decoded, visible form, widening the column so the text fits.
 * AcceptEdit checks the edited text with StationNameValidator and, if it passes, returns it paired
 * with the station's SlaveConfig. Rows that are not station nodes with a SlaveConfig get no editor
 * and no result.
 */
namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.ProfinetIO.Config;
    using PELTELOR.ElreVia.ProfinetIO.Data;
    using PELTELOR.ElreVia.ProfinetIO.Util;

    /// <summary>
    /// Celleditor for Stationname on Overview
    /// </summary>
    class OverviewStationnameCellEditor : ITreeTableViewEditor
    {
        public OverviewStationnameCellEditor()
        {
        }

        /// <summary>
        /// Finishes the editing of a cell
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            OverviewConfigStationNode n = node.View.GetModelNode(node) as OverviewConfigStationNode;
            if (n != null)
            {
                SlaveConfig sd = n.SlaveConfig as SlaveConfig;
                if (sd != null)
                {
                    TextBox tb = control as TextBox;
                    if (tb != null)
                    {
                        string sStationname = tb.Text;
                        // Only text the validator accepts is returned, in the visible form as
                        // typed and not re-encoded.
                        if (StationNameValidator.CheckVisibleStationName(sStationname))
                        {
                            return new System.Tuple<SlaveConfig, string>(sd, sStationname);
                        }
                    }
                }
            }

            // undo change if validation fails
            return string.Empty;
        }

        /// <summary>
        /// Prepares editing a cell
        /// </summary>
        public System.Windows.Forms.Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TreeTableView view = node.View;
            OverviewConfigStationNode n = view.GetModelNode(node) as OverviewConfigStationNode;
            if (n != null)
            {
                SlaveConfig sd = n.SlaveConfig as SlaveConfig;
                if (sd != null)
                {
                    TextBox editor = new TextBox();
                    editor.BackColor = view.BackColor;
                    editor.Font = view.Font;
                    editor.ForeColor = view.ForeColor;
                    editor.Text = sd.StationName;

                    // always show the entire text when editing
                    ColumnHeader header = node.View.Columns[nColumnIndex];
                    // The column is made at least 16 pixels wider than the editor.
                    if (header.Width < editor.Width + 16)
                    {
                        header.Width = editor.Width + 16;
                    }

                    editor.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
                    // The stored station name is shown in its decoded, visible form, replacing the
                    // raw value set above.
                    string s = FormatUtil.DecodeStationname(sd.StationName);
                    editor.Text = s;

                    return editor;

                }
            }

            return null;
        }

        /// <summary>
        /// Called to determine whether the a cell needs a one or two-click edit
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
