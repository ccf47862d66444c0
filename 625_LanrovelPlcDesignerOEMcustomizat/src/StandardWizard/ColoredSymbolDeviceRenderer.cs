/*
 * Draws one cell of the wizard's device tree. A folder node or device node found in the cell
 * supplies an icon and a name. The icon is drawn vertically centred at the left edge, and the name
 * fills the remaining width, in bold for folders and in the view's normal font for devices. One
 * shared instance is exposed through Singleton.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    // Render for the devices list.
    internal class ColoredSymbolDeviceRenderer : ITreeTableViewRenderer
    {
        internal static ColoredSymbolDeviceRenderer Singleton = new ColoredSymbolDeviceRenderer();

        /// <summary>
        /// Shared by both draw calls: text is vertically centred, stays on one line and is cut with
        /// an ellipsis when wider than the space left after the icon.
        /// </summary>
        private static readonly StringFormat STRING_FORMAT = new StringFormat(StringFormat.GenericDefault)
        {
            Alignment = StringAlignment.Near,
            FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap,
            HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter
        };

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            Icon icon = null;
            StandardWizardTreeTableNodeFolder nodeFolder = null;
            StandardWizardTreeTableNodeDevice nodeDevice = null;
            // Any other cell value leaves the icon and both nodes null, so nothing is drawn.
            if (node.CellValues[nColumnIndex] is StandardWizardTreeTableNodeFolder)
            {
                nodeFolder = (StandardWizardTreeTableNodeFolder)node.CellValues[nColumnIndex];
                icon = nodeFolder.Icon;
            }
            else if (node.CellValues[nColumnIndex] is StandardWizardTreeTableNodeDevice)
            {
                nodeDevice = (StandardWizardTreeTableNodeDevice)node.CellValues[nColumnIndex];
                icon = nodeDevice.Icon;
            }

            Rectangle rectangle = node.GetBounds(nColumnIndex, CellBoundsPortion.CellWithoutLabel);
            if (icon != null)
            {
                // With a 16x16 icon in a 20 px high cell, the icon sits 3 px from the left and
                // (20-16)/2 = 2 px from the top.
                Rectangle rect = new Rectangle(
                    rectangle.Left + 3,
                    rectangle.Top + (rectangle.Height - icon.Height) / 2,
                    icon.Width,
                    icon.Height
                    );
                g.DrawIcon(icon, rect);
                // The text area starts 22 px further right for a 16 px icon, leaving 3 px between
                // icon and name, and loses the same width.
                rectangle.X += icon.Width + 6;
                rectangle.Width -= icon.Width + 6;
            }

            if (nodeFolder != null)
            {
                // Static field: the bold font is built once from the first view's font and reused
                // by every later call on any view.
                if (fontBold == null)
                {
                    fontBold = new Font(node.View.Font, FontStyle.Bold);
                }

                g.DrawString(((StandardWizardTreeTableNodeFolder)nodeFolder).Name, fontBold, SystemBrushes.ControlText, rectangle, STRING_FORMAT);
            }
            else if (nodeDevice != null)
            {
                g.DrawString(((StandardWizardTreeTableNodeDevice)nodeDevice).Name, node.View.Font, SystemBrushes.ControlText, rectangle, STRING_FORMAT);
            }
        }
        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // An empty rectangle, so no part of the cell is offered for editing.
            return new Rectangle();
        }

        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return 250;
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            StandardWizardTreeTableNodeDevice device = node.CellValues[nColumnIndex] as StandardWizardTreeTableNodeDevice;
            if (device != null)
            {
                return device.Name;
            }

            StandardWizardTreeTableNodeFolder folder = node.CellValues[nColumnIndex] as StandardWizardTreeTableNodeFolder;
            if (folder != null)
            {
                return folder.Name;
            }

            // Returned for cell values that are neither a device node nor a folder node.
            return "Error";
        }

        private static Font fontBold = null;
    }
}
