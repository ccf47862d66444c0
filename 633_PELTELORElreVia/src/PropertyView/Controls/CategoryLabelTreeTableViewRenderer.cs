/*
 * Draws a category row's cell as a label on a filled background. It converts the cell value to
 * text, paints the cell's label rectangle with the tree view's grid line color, and then writes
 * the text over it in the view's font and foreground color. The shared CategoryString instance is
 * built without path ellipses, so callers can reuse one renderer for every category cell.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.UtilitiesContrib;


namespace PELTELOR.ElreVia.PropertyView.Controls
{
  public class CategoryLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
  {
    /// <summary>
    /// One instance is created when the type is first used and handed out by CategoryString.
    /// </summary>
    private static readonly ITreeTableViewRenderer s_categoryString = new CategoryLabelTreeTableViewRenderer(false);

    #region Constructors (1) 

    public CategoryLabelTreeTableViewRenderer(bool bPathEllipses)
      : base(bPathEllipses)
    {
    }

    #endregion Constructors

    #region Methods (1) 

    // Public Methods (1) 

    public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if (node == null)
      {
        throw new System.ArgumentNullException("node");
      }
      if (g == null)
      {
        throw new System.ArgumentNullException("g");
      }
      ITreeTableView view = node.View;
      if (view == null)
      {
        throw new ArgumentException("The node is not associated with a view.");
      }
      // The inherited ConvertToString does the text conversion. When it returns null, the method
      // draws nothing at all, not even the background fill.
      String stValue = ConvertToString(node.CellValues[nColumnIndex]);
      if (stValue != null)
      {
        StringFormat format = GetStringFormat(view, nColumnIndex);
        Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
        using (Brush tb = new SolidBrush(view.ForeColor))
        {
          using (Font f = new Font("Tahoma", 12f, FontStyle.Bold))
          {
            using (Brush brush = new SolidBrush(TreeTableView.GridLineColor))
            {
              // The background must be filled before DrawString runs, or the fill would paint over
              // the text.
              g.FillRectangle(brush, r.X, r.Y, r.Width, r.Height);
            }
          }
          g.DrawString(stValue, view.Font, tb, r, format);
        }
      }
    }

    #endregion Methods

    #region Properties (1) 

    public static ITreeTableViewRenderer CategoryString
    {
      get { return s_categoryString; }
    }

    #endregion Properties
  }
}
