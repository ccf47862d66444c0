/*
 * In-place editor for IP address cells on adapter rows of a tree-table view. BeginEdit returns an
 * IpTextBox, sized to the cell and filled from the node's address in column 1, but only when the
 * model node is an NOAdapterNode. AcceptEdit parses the box's text back into address bytes.
 */
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.DeviceEditorCIP.Scanner;
using System.Net;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    class IPAddressCellEditor : ITreeTableViewEditor
    {
        // 469's editor contract names the view node by its interface; the view hands in its TreeTableViewNode.
        Control ITreeTableViewEditor.BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
            => BeginEdit((TreeTableViewNode)node, nColumnIndex, cImmediate, ref bEditComplete);
        object ITreeTableViewEditor.AcceptEdit(ITreeTableViewNode node, Control control) => AcceptEdit((TreeTableViewNode)node, control);
        bool ITreeTableViewEditor.OneClickEdit(ITreeTableViewNode node, int nColumnIndex) => OneClickEdit((TreeTableViewNode)node, nColumnIndex);

        /// <summary>
        /// Returns the address bytes (4 for IPv4, 16 for IPv6), or the empty string when the node
        /// isn't an NOAdapterNode, the control isn't an IpTextBox or the text doesn't parse, so
        /// callers may get either type.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            NOAdapterNode noAdapterNode = node.View.GetModelNode(node) as NOAdapterNode;
            if (noAdapterNode != null)
            {
                IpTextBox textbox = control as IpTextBox;
                IPAddress outIp = null;
                if (textbox != null)
                {
                    if (IPAddress.TryParse(textbox.Text, out outIp))
                    {
                        return outIp.GetAddressBytes();
                    }
                }
            }
            return string.Empty;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TreeTableView view = (TreeTableView)node.View;

            NOAdapterNode noAdapterNode = view.GetModelNode(node) as NOAdapterNode;
            if (noAdapterNode != null)
            {
                IpTextBox textbox = new IpTextBox();
                textbox.BackColor = view.BackColor;
                textbox.Font = view.Font;
                textbox.ForeColor = view.ForeColor;
                // Placeholder text, overwritten below before the box is returned.
                textbox.Text = "255.255.255.255";


                ColumnHeader header = view.Columns[nColumnIndex];
                // A column narrower than the box plus 16 is widened; e.g. a 100-pixel box widens a
                // 90-pixel column to 116.
                if (header.Width < textbox.Width + 16)        //apply column width + 16= the size of a checkbox
                {
                    header.Width = textbox.Width + 16;
                }

                textbox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);

                byte[] ipBytes = new byte[4];
                // Only column 1 shows the node's address; other columns start from four zero
                // bytes, shown as 0.0.0.0.
                if (nColumnIndex == 1)
                {
                    ipBytes = CIPHelper.ConvertStringToByteArray(noAdapterNode.IPAddress);
                }

                // IPAddress accepts 4 or 16 bytes and throws ArgumentException for any other
                // length the conversion yields.
                IPAddress ipAddress = new IPAddress(ipBytes);

                textbox.Text = ipAddress.ToString();
                return textbox;
            }

            // Rows of any other node type get no inline editor.
            return null;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
