/*
 * Draws a font value cell as two parts side by side. The left part previews the font by writing
 * its name, size and style in that font. The right part shows a color swatch with the color's
 * name. SplitCellBounds divides the cell, and GetEditableArea uses the mouse position to choose
 * the part that takes input. A single shared instance is used, and SetStyle decides whether named
 * fonts and colors show the style's localized keys or fall back to the description's own names or
 * converted values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Draws the font preview of the visualization from the font description type.
    /// Draws the color preview of a visualization color attribute.
    /// </summary>
    internal class VisuFontRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Shared by all font cells, so the style set last applies to every cell drawn after it.
        /// </summary>
        internal static readonly VisuFontRenderer _renderer = new VisuFontRenderer();
        private IVisualizationStyle _style;
        internal VisuFontRenderer() : base(false, false) { }

        internal static VisuFontRenderer ColorFontRenderer
        {
            get { return _renderer; }
        }
        /// <summary>
        /// Draws a cell of a tree table view.
        /// </summary>
        /// <param name="node">Node to get the values from (indirectly).</param>
        /// <param name="nColumnIndex">Index of the column to draw.</param>
        /// <param name="g">The graphics object to draw on this cell.</param>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // The font part is drawn first, then the color part, each within its own rectangle
            // from the split.
            Rectangle fontBounds, colorBounds;
            HierarchicalPropertiesColumnHelper.SplitCellBounds(node.GetBounds(nColumnIndex, CellBoundsPortion.Entire),
                out fontBounds, out colorBounds);
            DrawFontRenderer(node, nColumnIndex, g, fontBounds);
            DrawColorRenderer(node, nColumnIndex, g, colorBounds);
        }

        /// <summary>
        /// Throws for a null node, null graphics or a node without a view, while DrawFontRenderer
        /// returns silently for a null node or graphics.
        /// </summary>
        private void DrawColorRenderer(
            TreeTableViewNode node, int nModelColumnIndex, Graphics g, Rectangle bounds)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            FontDescriptionHelper fontHelper;
            // The model node is cast directly to PropertyNode, so any other node kind throws here.
            // The color comes from the property's generic value when that is a font description;
            // otherwise the raw cell value is handed to FontDescriptionHelper.
            var fontColorDescr = ((PropertyNode) view.GetModelNode(node)).DataEntry.GenericValue.Value as IFontDescription;

            if (fontColorDescr != null)
                fontHelper = new FontDescriptionHelper(fontColorDescr);
            else
                fontHelper = new FontDescriptionHelper(node.CellValues[nModelColumnIndex]);
            StringFormat format = _leftFormat;

            // The clip is saved and restored in finally, so drawing is cut at this part's bounds
            // and later cells are not left clipped.
            Region oldClip = g.Clip;
            try
            {
                g.IntersectClip(bounds);

                using (Brush textBrush = new SolidBrush(view.ForeColor))
                {
                    Color paintColor;
                    // Alpha is dropped for the swatch. For example, ARGB (128, 255, 0, 0) is
                    // painted as opaque (255, 0, 0).
                    if (fontHelper.Color.A < 255)
                        paintColor = Color.FromArgb(fontHelper.Color.R, fontHelper.Color.G, fontHelper.Color.B);
                    else
                        paintColor = fontHelper.Color;

                    using (new Font("Tahoma", 12, FontStyle.Bold))
                    {
                        using (Brush colorBrush = new SolidBrush(paintColor))
                        {
                            // The swatch is about twice as wide as tall, with a black frame and
                            // the color inset one pixel inside it. For example, with height 20 at
                            // X 0, the black rectangle is 33 by 13 at (4, 4) and the color
                            // rectangle is 31 by 11 at (5, 5).
                            g.FillRectangle(new SolidBrush(Color.Black), bounds.X + 4, bounds.Y + 4, bounds.Height*2 - 7, bounds.Height - 7);
                            g.FillRectangle(colorBrush, bounds.X + 5, bounds.Y + 5, bounds.Height*2 - 9, bounds.Height - 9);
                        }
                    }

                    // The text starts 5 pixels past twice the height. With height 20, X moves
                    // right by 45 and the width shrinks by 45.
                    bounds.X += bounds.Height*2 + 5;
                    bounds.Width -= bounds.Height*2 + 5;
                    string showedFont = GetColorNameToDisplay(fontHelper);
                    
                    using (var font = new Font(view.Font, GetFontStyle(node, nModelColumnIndex)))
                        g.DrawString(showedFont, font, textBrush, bounds, format);
                }
            }
            finally
            {
                g.Clip = oldClip;
            }
        }

        /// <summary>
        /// The name is chosen in this order: a Color-typed style entry keyed by the color name
        /// gives its localized key, then a named color gives its name, and otherwise the Color
        /// value is converted to text.
        /// </summary>
        private string GetColorNameToDisplay(FontDescriptionHelper fontHelper)
        {
            IVisualizationStyleEntry styleEntry;
            if (_style != null && _style.TryGetEntry(fontHelper.ColorName, out styleEntry) && styleEntry.Type == VisualizationStyleEntryType.Color)
                return styleEntry.LocalizedKey;
            
            if (fontHelper.IsNamedColor)
                return fontHelper.ColorName;

            return ConvertToString(fontHelper.Color);
        }

        private void DrawFontRenderer(
            TreeTableViewNode node, int nModelColumnIndex, Graphics g,
            Rectangle bounds)
        {
            // Unlike the color part, a null node or graphics just skips the font preview.
            if (node == null || g == null)
                return; 

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            // Only cell values that implement IFontDescription get a preview; any other value
            // leaves the left part blank.
            var fontDesc = node.CellValues[nModelColumnIndex] as IFontDescription;
            if (fontDesc == null)
                return;

            StringFormat format = _leftFormat;
            string fontStyle = DetermineFontStyle(fontDesc);

            // Get font name: If DisplayName is set, use display name; otherwise, use internal name.
            string fontName = fontDesc.Name;
            var fontDesc4 = fontDesc as IFontDescription4;
            if (fontDesc4 != null)
            {
                string displayName = fontDesc4.DisplayName;
                if (!String.IsNullOrEmpty(displayName))
                    fontName = displayName;
            }

            using (Brush textBrush = new SolidBrush(view.ForeColor))
            {
                // The description size goes through FontSizePx2Pt, and the font is built in points
                // so the preview uses that size.
                using (Font font = new Font(fontName, Utilities.FontSizePx2Pt(fontDesc.Size), fontDesc.Style, GraphicsUnit.Point))
                {
                    string showedFont = GetDisplayString(fontDesc, fontName, font);
                    if (!String.IsNullOrEmpty(fontStyle))
                        showedFont = showedFont + "; " + fontStyle;
                    // space for indent
                    bounds.X += 2;
                    bounds.Width -= 2;
                    // The helper may return the same font or a new one. Only a new one is disposed
                    // here, because the original is disposed by the using block.
                    Font drawFont = Utilities.LimitFontHeightToRectangle(fontName, font, g, bounds);
                    g.DrawString(showedFont, drawFont, textBrush, bounds, format);
                    if (!ReferenceEquals(drawFont, font)) drawFont.Dispose();
                }
            }
        }

        /// <summary>
        /// The display string is chosen in this order. A named font description gives a Font-typed
        /// style entry's localized key, or else its LocalizedName. Otherwise a non-empty font name
        /// gives "name; size" with the size rounded. Otherwise the converted font text is passed
        /// through AdaptFontSize.
        /// </summary>
        private string GetDisplayString(IFontDescription fontDesc, string fontName, Font font)
        {
            var namedFontDesc = fontDesc as INamedFontDescription;
            if (null != namedFontDesc)
            {
                IVisualizationStyleEntry styleEntry;
                if (_style != null && _style.TryGetEntry(namedFontDesc.Identifier, out styleEntry) && styleEntry.Type == VisualizationStyleEntryType.Font)
                    return styleEntry.LocalizedKey; 
                
                return namedFontDesc.LocalizedName;
            }

            if (!String.IsNullOrEmpty(fontName))
            {
                // DoubleFontSize is used when the description implements IFontDescription3 and the
                // value exceeds 0.1; otherwise Size is used. Math.Round rounds midpoints to even,
                // so 10.5 becomes 10.
                float dblFontSize = fontDesc is IFontDescription3 && (float) ((IFontDescription3) fontDesc).DoubleFontSize > 0.1 ? (float) ((IFontDescription3) fontDesc).DoubleFontSize : fontDesc.Size;
                return fontName + "; " + Math.Round(Utilities.FontSizePx2Pt(dblFontSize));
            }

            return Utilities.AdaptFontSize(ConvertToString(font));
        }

        /// <summary>
        /// Get the string in human readable form for the state
        /// </summary>
        private static string DetermineFontStyle(IFontDescription fontDesc)
        {
            // Weights are checked in the order Light, Medium, Bold, Black, each with its Italic
            // variant first, and only the first match is kept. So Bold together with Black gives
            // the bold text, while Italic alone, or no additional style interface, gives an empty
            // string.
            string result = String.Empty;
            var fontDesc2 = fontDesc as IAdditionalFontStyle;
            if (fontDesc2 == null)
                return result;

            FontStyleFlags fontStyleFlags = fontDesc2.AdditionalFontStyle;
            if (((fontStyleFlags & FontStyleFlags.Light) == FontStyleFlags.Light) && ((fontStyleFlags & FontStyleFlags.Italic) == FontStyleFlags.Italic))
                result += Strings.font_light_italic;
            else
                if ((fontStyleFlags & FontStyleFlags.Light) == FontStyleFlags.Light)
                    result += Strings.font_light;
                else
                    if (((fontStyleFlags & FontStyleFlags.Medium) == FontStyleFlags.Medium) && ((fontStyleFlags & FontStyleFlags.Italic) == FontStyleFlags.Italic))
                        result += Strings.font_medium_italic;
                    else
                        if ((fontStyleFlags & FontStyleFlags.Medium) == FontStyleFlags.Medium)
                            result += Strings.font_medium;
                        else
                            if (((fontStyleFlags & FontStyleFlags.Bold) == FontStyleFlags.Bold) && ((fontStyleFlags & FontStyleFlags.Italic) == FontStyleFlags.Italic))
                                result += Strings.font_bold_italic;
                            else
                                if ((fontStyleFlags & FontStyleFlags.Bold) == FontStyleFlags.Bold)
                                    result += Strings.font_bold;
                                else
                                    if (((fontStyleFlags & FontStyleFlags.Black) == FontStyleFlags.Black) && ((fontStyleFlags & FontStyleFlags.Italic) == FontStyleFlags.Italic))
                                        result += Strings.font_black_italic;
                                    else
                                        if ((fontStyleFlags & FontStyleFlags.Black) == FontStyleFlags.Black)
                                            result += Strings.font_black;

            return result;
        }
        /// <summary>
        /// Queries the area in the specified cell where it accepts mouse events.
        /// </summary>
        public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // The cursor is converted to the view's client coordinates, so the editable area
            // follows where the mouse currently is within the split cell.
            var userMousePos = node.View.PointToClient(Cursor.Position);
            Rectangle editableArea;
            HierarchicalPropertiesColumnHelper.DetermineSplitCellBounds(
                node.GetBounds(nColumnIndex, CellBoundsPortion.Entire), userMousePos, out editableArea);
            return editableArea;
        }
        /// <summary>
        /// Passing null clears the style, and name lookups then fall back to the description's own
        /// names.
        /// </summary>
        internal void SetStyle(IVisualizationStyle visualizationStyle)
        {
            _style = visualizationStyle;
        }
    }
}
