/*
 * Edits a station's IP address, subnet mask or default gateway in a cell of the overview table.
 * BeginEdit picks the stored four bytes by column index and shows them as dotted text in an
 * IpTextBox placed over the cell, widening the column so the text fits. AcceptEdit parses the
 * edited text and returns the address bytes paired with the station's SlaveConfig. It only does so
 * when the row is a station node with a SlaveConfig and the control is a TextBox.
 */
namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    using System.Net;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.ProfinetIO.Data;
    using PELTELOR.ElreVia.ProfinetIO.Scan;

    /// <summary>
    /// Celleditor for Ip-Address, Subnetmask and Defaultgateway on Overview
    /// </summary>
    class OverviewIPAddressCellEditor : ITreeTableViewEditor
    {
        public OverviewIPAddressCellEditor()
        {
        }

        /// <summary>
        /// Finishes the editing of a cell
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, System.Windows.Forms.Control control)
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
                        IPAddress ip;
                        if (IPAddress.TryParse(tb.Text, out ip))
                        {
                            return new System.Tuple<SlaveConfig, byte[]>(sd, ip.GetAddressBytes());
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
                    IpTextBox editor = new IpTextBox();
                    editor.BackColor = view.BackColor;
                    editor.Font = view.Font;
                    editor.ForeColor = view.ForeColor;
                    editor.Text = "255.255.255.255";

                    // always show the entire text when editing
                    ColumnHeader header = node.View.Columns[nColumnIndex];
                    // The column is widened to the editor's width plus 16 pixels; e.g. an editor
                    // 100 wide in a 90-wide column makes the column 116.
                    if (header.Width < editor.Width + 16)
                    {
                        header.Width = editor.Width + 16;
                    }

                    editor.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
                    byte[] x = new byte[4];
                    // Columns 3, 4 and 5 map to IP address, subnet mask and default gateway; any
                    // other column keeps the four zero bytes and so shows 0.0.0.0.
                    switch (nColumnIndex)
                    {
                        case 3:
                            x = sd.slaveCom.IPAddress;
                            break;
                        case 4:
                            x = sd.slaveCom.SubnetMask;
                            break;
                        case 5:
                            x = sd.slaveCom.DefaultGateway;
                            break;
                    }

                    // The stored bytes are turned into dotted text, replacing the text set when
                    // the editor was created.
                    IPAddress IP = new IPAddress(x);
                    editor.Text = IP.ToString();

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
