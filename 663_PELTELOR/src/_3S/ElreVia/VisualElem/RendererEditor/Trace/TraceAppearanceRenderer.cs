/*
 * Draws the trace appearance cell in the Visual Element's properties view: an icon, loaded once in
 * the constructor, followed by a label. GetStringRepresentation chooses the label, and DrawCell
 * skips drawing when it is empty. The text is then shifted past the icon and shortened by
 * GetTruncatedText to fit the remaining width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
    /// <summary>
    /// Draws a row in the Visual Element's properties view for Trace VElem Apperance properties
    /// </summary>
    internal sealed class TraceAppearanceRenderer : IPropertyViewRenderer
    {
        private Icon _icon;

        internal TraceAppearanceRenderer()
        {
			_icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.AppearanceSettings.ico");
        }

        #region IPropertyViewRenderer Members
        
        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            // A null value or an empty label draws nothing at all, not even the icon.
            if(nodeDescription.Value != null)
            {
                string stText = GetStringRepresentation(nodeDescription, nColumnIndex);
                if(!String.IsNullOrEmpty(stText))
                {
                    Rectangle bounds = nodeDescription.Bounds;

                    if(_icon != null)
                    {
                        // The icon sits 1 pixel in from the cell's top-left corner at its own
                        // size, not scaled to the row.
                        Rectangle iconBounds = nodeDescription.Bounds;
                        iconBounds.X += 1;
                        iconBounds.Y += 1;
                        iconBounds.Width = _icon.Width;
                        iconBounds.Height = _icon.Height;

                        g.DrawIcon(_icon, iconBounds);

                        // Text zurechtrücken
                        bounds.X += _icon.Width + 2;
                        bounds.Y += 2;
                        // Text starts 2 pixels after the icon and its right edge stays fixed: with
                        // a 16-pixel icon and bounds at X 100, width 200, the text gets X 118 and
                        // width 182.
                        bounds.Width -= _icon.Width + 2;
                    }

                    stText = GetTruncatedText(stText, bounds.Width, nodeDescription.Font);

                    g.DrawString(stText,
                        nodeDescription.Font,
                        new SolidBrush(nodeDescription.ForeColor),
                        (RectangleF)bounds);
                }
            }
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
            if(nodeDescription.Value == null)
            {
                return String.Empty;
            }
            else if(nodeDescription.Value is ElementPacketBundle)
            {
                // A bundle without a packet yields the empty string, so DrawCell leaves the cell
                // blank.
                ITraceMgrPacket packet = ((ElementPacketBundle)nodeDescription.Value).Packet;
                if(packet == null)
                    return String.Empty;

                // The label is a fixed localized string that does not depend on the packet's
                // contents.
                return Strings.TraceAppearanceEdit_Text;
            }

            return nodeDescription.Value.ToString();
        }

        #endregion
        #region internals

        /// <summary>
        /// Strips characters off the end of the input string and appends an ellipsis "..." until the string length < colWidth pixels.
        /// </summary>
        /// <param name="iColWidth">Width of column in pixels.</param>
        /// <returns>Truncated string.</returns>
        internal string GetTruncatedText(string stText, int iColWidth, Font font)
        {
            int textWidth = TextRenderer.MeasureText(stText, font).Width;
            // Text that already fits is returned unchanged, with no ellipsis.
            if( textWidth > iColWidth )
            {
                System.Text.StringBuilder stb = new System.Text.StringBuilder();
                stb.Append(stText).Append("...");
                // Each pass removes the last remaining original character just before the appended
                // "..." and measures again: "Appearance" becomes "Appearanc...", then
                // "Appearan...". Once every original character is gone the loop stops, leaving
                // "..." even if that is still too wide.
                for(int pos = stText.Length - 1; textWidth > iColWidth && pos >= 0; pos--)
                {
                    stb.Remove(pos, 1);
                    stText = stb.ToString();
                    textWidth = TextRenderer.MeasureText(stText, font).Width;
                }
            }
            return stText;
        }
        #endregion
    }
}
