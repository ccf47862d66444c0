/*
 * Draws a property-view cell as an optional icon followed by the value's text, cut short with
 * "..." when it is wider than the cell. DrawCell gets its text from GetStringRepresentation, moves
 * the text area right of the icon, swaps the marker "__All" for a localised string and then calls
 * GetTruncatedText. The other interface members return the node bounds unchanged.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Object
{
    internal sealed class ObjectRenderer : IPropertyViewRenderer
    {
        #region Fields
        /// <summary>
        /// May be null, in which case the text starts at the left edge of the cell.
        /// </summary>
        private Icon _icon;
        #endregion

        #region Constructor
        internal ObjectRenderer(Icon icon)
        {
            _icon = icon;
        }
        #endregion


        #region IPropertyViewRenderer Members

        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            // Null values and empty text draw nothing at all, not even the icon.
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
                // The icon is drawn at its own size, one pixel in from the top-left of the cell.
                Rectangle rectIcon = nodeDescription.Bounds;
                rectIcon.X += 1;
                rectIcon.Y += 1;
                rectIcon.Width = _icon.Width;
                rectIcon.Height = _icon.Height;
                g.DrawIcon(_icon, rectIcon);
                // The text area starts two pixels past the icon and loses the same width, so a
                // 16-pixel icon moves the text 18 pixels right.
                rect.X += _icon.Width + 2;
                rect.Y += 2;
                rect.Width -= _icon.Width + 2;
            }

            // Check for values to localise 
            if ("__All".Equals(stText))
            {
                // Only the exact, case-sensitive text "__All" is swapped for the localised string.
                stText = Strings.All_Text;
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
            if (nodeDescription.Value == null)
            {
                return string.Empty;
            }
            return nodeDescription.Value.ToString();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Keeps dropping the last remaining character in front of an appended "..." and measures
        /// again until the text fits. For example, "Temperature" that is too wide becomes
        /// "Temperatur...", then "Temperatu...", and so on. If nothing fits, only "..." is left.
        /// Text that already fits is returned without the ellipsis.
        /// </summary>
        internal string GetTruncatedText(string stText, int iColWidth, Font font)
        {
            int textWidth = TextRenderer.MeasureText(stText, font).Width;

            if (textWidth > iColWidth)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(stText).Append("...");

                // Index l always points at the last character of the original text still present,
                // so the ellipsis stays at the end.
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
