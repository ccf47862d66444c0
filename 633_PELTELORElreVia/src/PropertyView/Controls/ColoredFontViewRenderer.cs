/*
 * Displays a ColorFont cell as an optional square swatch of the font's color, followed by a text
 * description of its font. The description comes from ConvertToString applied to a point-sized
 * copy of the font, and it is drawn in the view's own font. Unlike the other renderers here,
 * missing input makes the method return quietly instead of throwing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.UtilitiesContrib;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
  /// <summary>
  /// Displays a ColorFont object in a cell
  /// </summary>
  public class ColoredFontViewRenderer : LabelTreeTableViewRenderer
  {
    /// <summary>
    /// A static border brush shared by all instances and never disposed.
    /// </summary>
    static readonly private Brush BLACK_BRUSH = new SolidBrush(Color.Black);

    /// <summary>
    /// Stays true unless the two-argument constructor turns the swatch off.
    /// </summary>
    private readonly bool _bShowColor = true;

    public ColoredFontViewRenderer(bool bPathEllipses)
      : base(bPathEllipses)
    { }

    public ColoredFontViewRenderer(bool bPathEllipses, bool bShowColor)
      : base(bPathEllipses)
    {
      _bShowColor = bShowColor;
    }

    public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      // A null node, graphics object or view, or a cell value that is not a ColorFont, means
      // nothing is drawn and no exception is raised.
      if (node == null)
      {
        return;
      }
      if (g == null)
      {
        return;
      }
      ITreeTableView view = node.View;
      if (view == null)
      {
        return;
      }
      ColorFont font = node.CellValues[nColumnIndex] as ColorFont;
      if (font == null)
      {
        return;
      }
      if (font.Font != null)
      {
        // The copy is used only to produce the description text. It is disposed once drawing is
        // done.
        using (Font f = new Font(font.Font.Name, font.Font.SizeInPoints, font.Font.Style, GraphicsUnit.Point))
        {
          StringFormat format = _leftFormat;
          Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
          using (Brush tb = new SolidBrush(view.ForeColor))
          {
            if (_bShowColor)
            {
              using (Brush fb = new SolidBrush(font.Color))
              {
                // The swatch is square. With r.Height = 20, the black square is 13×13 at offset 4
                // and the colored square is 11×11 at offset 5.
                g.FillRectangle(BLACK_BRUSH, r.X + 4, r.Y + 4, r.Height - 7, r.Height - 7);
                g.FillRectangle(fb, r.X + 5, r.Y + 5, r.Height - 9, r.Height - 9);
              }
            }
            // The text moves right even when the swatch is hidden, so the text starts at the same
            // x position either way.
            r.X += r.Height + 5;
            r.Width -= r.Height;
            String st = ConvertToString(f);
            if (st != null)
            {
              g.DrawString(st, view.Font, tb, r, format);
            }
          }
        }
      }
    }
  }
}
