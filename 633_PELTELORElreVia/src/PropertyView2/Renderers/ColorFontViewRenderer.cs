/*
 * Renders a ColorFontView cell as a color swatch followed by a text description of the font. Cells
 * holding any other value draw nothing. Drawing is clipped to the cell, and the caller's clip is
 * restored even if drawing throws.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView.Controls;

namespace PELTELOR.ElreVia.PropertyView2.Renderers
{
	public class ColorFontViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Shared instance without path ellipses.
		/// </summary>
		public static ITreeTableViewRenderer ColorLabel { get; } = new ColorFontViewRenderer(false);

		public ColorFontViewRenderer(bool bPathEllipses) : base(bPathEllipses)
		{

		}

		static readonly Brush blackBrush = new SolidBrush(Color.Black);
		public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if(node == null) throw new ArgumentNullException("node");
			if(g == null) throw new ArgumentNullException("g");

			ITreeTableView view = node.View;
			if(view == null) throw new ArgumentException("The node is not associated with a view.");

			// Non-ColorFontView values, including null, leave the cell untouched.
			ColorFontView objColorFont = node.CellValues[nColumnIndex] as ColorFontView;
			if(objColorFont == null)
				return;

            // Rebuilds the font in points so the text produced from it uses a consistent unit.
            Font fontFromCF = new Font(objColorFont.Font.Name, 
                objColorFont.Font.SizeInPoints, objColorFont.Font.Style, GraphicsUnit.Point);

            StringFormat stringFormat = _leftFormat;

            Rectangle nodeBounds = node.GetBounds(nColumnIndex, 
                CellBoundsPortion.Cell);

            Color color;
            // Strips transparency so the swatch shows the solid color, for example ARGB
            // (128,255,0,0) is drawn as opaque red.
            if (objColorFont.Color.A < 255)
                color = Color.FromArgb(objColorFont.Color.R,
                    objColorFont.Color.G, objColorFont.Color.B);
            else
                color = objColorFont.Color;

            // Saves the clip so IntersectClip below only affects this cell.
            Region oldClip = g.Clip;
            try 
            {
                g.IntersectClip(nodeBounds);

                using (Brush foreground = new SolidBrush(view.ForeColor)) 
                {
                    using (Brush colorBrush = new SolidBrush(color)) 
                    {
                        // A black square of side Height-7 at offset 4, then a colored square of
                        // side Height-9 at offset 5, leaving a 1-pixel black border. For a
                        // 20-pixel cell: black 13x13 at (4,4), color 11x11 at (5,5).
                        g.FillRectangle(blackBrush, nodeBounds.X + 4, 
                            nodeBounds.Y + 4, nodeBounds.Height - 7,
                            nodeBounds.Height - 7);
                        g.FillRectangle(colorBrush, nodeBounds.X + 5,                     
                            nodeBounds.Y + 5, nodeBounds.Height - 9, 
                            nodeBounds.Height - 9);
                    }

                    // Move the formatted text
                    nodeBounds.X += nodeBounds.Height + 5;
                    // For a 20-pixel cell the text starts 25 pixels right and the width shrinks by
                    // 25.
                    nodeBounds.Width -= nodeBounds.Height + 5;

                    // Get the text which should be drawn
                    var textToDraw = PropertyView.Utilities.AdaptFontSize(ConvertToString(fontFromCF));
                    // Shows FontName in place of the font's family name when one is given.
                    if (!string.IsNullOrEmpty(objColorFont.FontName))
                        textToDraw = textToDraw.Replace(objColorFont.Font.Name, objColorFont.FontName);

                    // Draw the text in the given rectangle
                    g.DrawString(textToDraw, view.Font,
                        foreground, nodeBounds, stringFormat);
                }
            }
            finally 
            {
                g.Clip = oldClip;
            }
        }
	}
}
