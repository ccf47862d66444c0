/*
 * Draws a property-view cell for XY-chart settings as a chart icon followed by the name of the
 * packet, cut short with "..." when it is too wide. The icon is loaded once from embedded
 * resources in the constructor. DrawCell takes its text from GetStringRepresentation, shifts it
 * past the icon and truncates it with GetTruncatedText. For values that are XYElementPacketBundle,
 * the packet name is shown; other values fall back to ToString.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.XYChart
{
    internal sealed class XYChartRenderer : IPropertyViewRenderer
    {
        #region Fields
        private Icon _icon;
        #endregion

        #region Constructor
        internal XYChartRenderer()
        {
            // If the resource manager returns null, cells are drawn as text only.
            _icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.XYChart.Resources.XYChartSmall.ico");
        }
        #endregion


        #region IPropertyViewRenderer Members

        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            // Null values and empty names draw nothing, not even the icon.
            if (nodeDescription.Value == null)
            {
                return;
             }

            string stText = GetStringRepresentation(nodeDescription, nColumnIndex);

            if (string.IsNullOrEmpty(stText))
            {
                return;
            }

            Rectangle rect = nodeDescription.Bounds;
            // draw icon
            if (_icon != null)
            {
                // The icon keeps its own size and sits one pixel in from the cell's top-left
                // corner.
                Rectangle rectIcon = nodeDescription.Bounds;
                rectIcon.X += 1;
                rectIcon.Y += 1;
                rectIcon.Width = _icon.Width;
                rectIcon.Height = _icon.Height;
                g.DrawIcon(_icon, rectIcon);
                // The text starts two pixels right of the icon, and its width shrinks by the same
                // amount to stay inside the cell.
                rect.X += _icon.Width + 2;
                rect.Y += 2;
                rect.Width -= _icon.Width + 2;
            }
            stText = GetTruncatedText(stText, rect.Width, nodeDescription.Font);
            g.DrawString(stText, nodeDescription.Font, new SolidBrush(nodeDescription.ForeColor), rect);
        }

        public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds;
        }

        public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds.Width;
        }

        public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            object value = nodeDescription.Value;
            if (value == null)
            {
                return string.Empty;
            }

            // A bundle without a packet shows as an empty cell, because DrawCell stops on empty
            // text.
            XYElementPacketBundle bundle = value as XYElementPacketBundle;
            if (bundle != null)
            {
                IXYChartPropertiesPacket packet = bundle.Packet;
                if (packet == null)
                {
                    return string.Empty;
                }
                return packet.PacketName;
            }
            else
            {
                // Values that are not a bundle are shown with their own ToString.
                return value.ToString();
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Drops the last remaining original character in front of an appended "..." and measures
        /// again until the text fits. For example, "Pressure" becomes "Pressur...", then
        /// "Pressu...". Text that never fits ends as "..." alone, and text that already fits keeps
        /// no ellipsis.
        /// </summary>
        internal string GetTruncatedText(string stText, int iColWidth, Font font)
        {
            int textWidth = TextRenderer.MeasureText(stText, font).Width;

            if (textWidth > iColWidth)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(stText).Append("...");

                for (int l = stText.Length - 1; textWidth > iColWidth && l >= 0; l--)
                {
                    sb.Remove(l, 1);
                    stText = sb.ToString();
                    textWidth = TextRenderer.MeasureText(stText, font).Width;
                }
            }
            return stText;
        }
        #endregion
    }
}
