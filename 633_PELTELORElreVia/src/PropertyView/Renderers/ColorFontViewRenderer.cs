/*
 * Draws a font-valued property cell as a small color swatch followed by a text description of the
 * font, both clipped to the cell's label area. The view calls the interface overload, which casts
 * to the concrete node type and delegates to the typed DrawCell. The shared ColorLabel instance is
 * the renderer handed out for FONT properties. Cells whose value is not a ColorFontView are left
 * undrawn.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView.Renderers
{
    public class ColorFontViewRenderer : LabelTreeTableViewRenderer
    {

		// 633's tree-table view calls renderers with its interface node type.
		public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// A node passed in that is not a TreeTableViewNode makes this cast throw
			// InvalidCastException.
			DrawCell((TreeTableViewNode)node, nColumnIndex, g);
		}
        public ColorFontViewRenderer(bool bPathEllipses)
            :base(bPathEllipses)
        {
        }
        /// <summary>
        /// Shared instance built without path ellipses and returned by ColorLabel.
        /// </summary>
        private static ITreeTableViewRenderer s_colorLabel = new ColorFontViewRenderer(false);
        private static Brush blackBrush = new SolidBrush(Color.Black);

        public static ITreeTableViewRenderer ColorLabel
        {
            get { return s_colorLabel; }
        }

        /// <summary>
        /// Throws for a null node or graphics or for a node without a view, and draws nothing when
        /// the cell value is not a ColorFontView.
        /// </summary>
        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new System.ArgumentNullException("node");
            if (g == null)
                throw new System.ArgumentNullException("g");
            TreeTableView view = node.ViewImpl;
            if (view == null)
                throw new System.ArgumentException("The node is not associated with a view.");

            if (!(node.CellValues[nColumnIndex] is ColorFontView))
                return;
            ColorFontView cv = (ColorFontView)node.CellValues[nColumnIndex];
            // A point-sized copy of the value's font, used only to produce the descriptive text;
            // the text itself is drawn in the view's font.
            Font f = new Font(cv.Font.Name, cv.Font.SizeInPoints, cv.Font.Style, GraphicsUnit.Point);
            StringFormat format = _leftFormat;

            Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);

            Color colorTmp = new Color();
            // Transparency is dropped so the swatch is always opaque; for example, ARGB (128, 255,
            // 0, 0) is drawn as opaque red.
            if (cv.Color.A < 255)
            {
                
                colorTmp = Color.FromArgb(cv.Color.R, cv.Color.G, cv.Color.B);
            }
            else
            {
                colorTmp = cv.Color;
            }

                       

            // The old clip is put back in finally, so later drawing on the same Graphics is not
            // confined to this cell even when drawing throws.
            Region oldClipRegion = g.Clip;
            try
            {
                g.IntersectClip(r);
                using (Brush fontBrush = new SolidBrush(view.ForeColor))
                using (Brush brush = new SolidBrush(colorTmp))
                {
                    // A black square of side Height-7 at (X+4, Y+4), with the color square of side
                    // Height-9 drawn one pixel inside it; for an 18-pixel-high cell that gives 11
                    // and 9 pixels with a one-pixel border.
                    g.FillRectangle(blackBrush, r.X + 4, r.Y + 4, r.Height - 7, r.Height - 7);
                    g.FillRectangle(brush, (r.X + 5), (r.Y + 5), r.Height - 9, r.Height - 9);
                    // Moves the text area past the swatch by Height+5, which is 23 pixels for an
                    // 18-pixel cell.
                    r.X += r.Height + 5;
                    r.Width -= r.Height + 5;
                    String text = Utilities.AdaptFontSize(ConvertToString(f));
                    // When the value carries its own FontName, it replaces the real font name in
                    // the text.
                    if(String.IsNullOrEmpty(cv.FontName) == false)
                        text = text.Replace(cv.Font.Name, cv.FontName);
                    g.DrawString(
                        text, view.Font, fontBrush, r, format);
                }
            }
            finally
            {
                g.Clip=oldClipRegion;
            }
        }
    }
}
