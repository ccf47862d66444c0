using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
    /// <summary>
    /// Draws a row in the Visual Element's properties view.
    /// </summary>
    internal sealed class TimeRenderer : IPropertyViewRenderer
    {
        /// <summary>
        /// Its resolution must match the editor's, or displayed and parsed values would differ by a
        /// factor of 1000.
        /// </summary>
        private TimeFormatter    _timeFormatter;
        private Icon             _icon;

        /// <summary>
        /// Creates the renderer and loads its icon.
        /// </summary>
        internal TimeRenderer(bool bMicroseconds)
        {
            _timeFormatter = new TimeFormatter(bMicroseconds);
            // The icon may be null, and then the text is drawn from the cell's left edge.
            _icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.TimeSmall.ico");
        }

        #region IPropertyViewRenderer Members

        /// <summary>
        /// Sent to implementer when client needs to display the specified row.
        /// </summary>
        /// <param name="nodeDescription">Description of the node that contains the method.</param>
        /// <param name="nColumnIndex">The column being drawn.</param>
        /// <param name="g">GDI+ drawing surface.</param>
        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            // Null values and empty formatted text draw nothing, not even the icon.
            if (nodeDescription.Value != null)
            {
                string stText = GetStringRepresentation(nodeDescription, nColumnIndex);
                if (!string.IsNullOrEmpty(stText))
                {
                    Rectangle bounds = nodeDescription.Bounds;

                    if (_icon != null)
                    {
                        // The icon sits 1 pixel inside the top-left corner at its own size.
                        Rectangle iconBounds = nodeDescription.Bounds;
                        iconBounds.X += 1;
                        iconBounds.Y += 1;
                        iconBounds.Width = _icon.Width;
                        iconBounds.Height = _icon.Height;

                        g.DrawIcon(_icon, iconBounds);

                        // Text zurechtrücken
                        bounds.X += _icon.Width + 2;
                        // The text moves right by the icon width plus a 2 pixel gap and down 2
                        // pixels.
                        bounds.Y += 2;
                        bounds.Width -= _icon.Width + 2;
                    }

                    // Truncation is done by measuring because DrawString is given no ellipsis or
                    // trimming settings.
                    stText = GetTruncatedText(stText, bounds.Width, nodeDescription.Font);

                    // A new brush is made on every draw call.
                    g.DrawString(stText,
                        nodeDescription.Font,
                        new SolidBrush(nodeDescription.ForeColor),
                        (RectangleF)bounds);
                }
            }
        }

        /// <summary>
        /// Sent to implementer when client requires information about the editable bounds of the control.
        /// The editable area is passed to the editing control when a cell is edited, allowing the control to be 
        /// precisely positioned within the cell.
        /// </summary>
        /// <param name="nodeDescription">Description of the node that contains the method.</param>
        /// <param name="nColumnIndex">The column being edited.</param>
        /// <param name="g">GDI+ drawing surface.</param>
        /// <returns>The editable area of the control..</returns>
        public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds;
        }

        /// <summary>
        /// Sent to implementer when client needs to know the preferred width (in pixels) of the cell.
        /// This method is now used by auto size methods.
        /// </summary>
        /// <param name="nodeDescription">Description of the node that contains the method.</param>
        /// <param name="nColumnIndex">The column being resized.</param>
        /// <param name="g">GDI+ drawing surface.</param>
        /// <returns>The preferred width of the editing control.</returns>
        public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds.Width;
        }

        /// <summary>
        /// Method used by DrawCell.
        /// Formats time values into a human readable string.
        /// </summary>
        /// <param name="nodeDescription">Description of the node that contains the method.</param>
        /// <param name="nColumnIndex">The column being drawn in.</param>
        /// <returns>String representation of property value.</returns>
        public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            // Only long values are formatted as durations; other types fall back to ToString.
            if (null == nodeDescription.Value)
            {
                return string.Empty;
            }
            else if (nodeDescription.Value is long)
            {
                long lTime = (long)nodeDescription.Value;
                return _timeFormatter.GetTimeString(lTime);
            }

            return nodeDescription.Value.ToString();
        }

        #endregion

        /// <summary>
        /// Strips characters off the end of the input string and appends an ellipsis "..." until the string length < colWidth pixels.
        /// </summary>
        /// <param name="iColWidth">Width of column in pixels.</param>
        /// <returns>Truncated string.</returns>
        internal string GetTruncatedText(string stText, int iColWidth, Font font)
        {
            // Measures with TextRenderer while drawing uses Graphics.DrawString, so the two widths
            // can differ slightly.
            int textWidth = System.Windows.Forms.TextRenderer.MeasureText(stText, font).Width;
            if (textWidth > iColWidth)
            {
                System.Text.StringBuilder stb = new System.Text.StringBuilder();
                stb.Append(stText).Append("...");
                // Removes characters from just before "..." one at a time until the text fits, for
                // example "1h30m..." then "1h3...".
                for (int pos = stText.Length - 1; textWidth > iColWidth && pos >= 0; pos--)
                {
                    stb.Remove(pos, 1);
                    stText = stb.ToString();
                    textWidth = System.Windows.Forms.TextRenderer.MeasureText(stText, font).Width;
                }
            }
            // If nothing fits, the result is "..." alone.
            return stText;
        }
    }
}
