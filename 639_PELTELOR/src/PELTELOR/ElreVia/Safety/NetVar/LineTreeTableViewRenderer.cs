/*
 * Draws the line-number column of a declaration row: the number right-aligned in the margin font,
 * a vertical separator, a 16 px block coloured by the row's changed or inserted state, and small
 * "<del n>" tags above or below the cell when lines were deleted before or after it.
 * GetEditableArea narrows the same cell so an editor does not cover the block. Colours come from
 * the margin options and the safety edit colours. Brushes and pens come from PaintObjects and are
 * not disposed here, while the fonts created here are disposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using static _3S.ElreVia.SafetyEditor.APEnvironment;
using PELTELOR.ElreVia.Safety.NWLImplementation;

namespace PELTELOR.ElreVia.Safety.NetVar
{
  public class LineTreeTableViewRenderer : LabelTreeTableViewRenderer
  {
    /// <summary>size of a column header</summary>
    private const int DECORATION_SIZE = 16;
    /// <summary>small margin for line number column</summary>
    private const int MARGIN_BASE = 2;

    internal LineTreeTableViewRenderer()
      : base(true)
    {
    }

    override public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if(null == node)
      {
        throw new ArgumentNullException("node");
      }
      // Only column 0 is accepted; other columns are drawn by other renderers.
      if(nColumnIndex != 0)
      {
        throw new ArgumentException(StringsSafety.InternalErrorOccured);
      }
      if(null == g)
      {
        throw new ArgumentNullException("g");
      }
      TreeTableView view = node.View;
      if(null == view)
      {
        throw new ArgumentException(StringsSafety.InternalErrorOccured);
      }
      // standard cell bounds
      Rectangle cellRect = node.GetBounds(nColumnIndex, CellBoundsPortion.Full);
      // the bounds where the line number is drawn
      Rectangle cellRectLineNumber = node.GetBounds(nColumnIndex, CellBoundsPortion.Columns);

      // The unboxing cast needs the cell value to be a boxed int; any other type throws
      // InvalidCastException.
      int lineNumber = (int)node.CellValues[nColumnIndex];

      // set line number font
      using(Font f = new Font(OptionsHelper.MarginFont, OptionsHelper.MarginFontSize, OptionsHelper.MarginFontStyle))
      {
        // get foreground color from AP settings
        Color c = OptionsHelper.MarginFocusBorderColor;
        Brush b = PaintObjects.GetBrush(c);
        g.DrawString(lineNumber.ToString(), f, b, cellRectLineNumber, _rightFormat);

        // line between line number and declaration
        Pen p = PaintObjects.GetMediumPen(c);
        // The separator's X is the width of the line-number area plus MARGIN_BASE, not offset by
        // the area's X; a width of 40 puts it at x=42, running from Top to Bottom.
        g.DrawLine(p, cellRectLineNumber.Width + LineTreeTableViewRenderer.MARGIN_BASE, cellRectLineNumber.Top, cellRectLineNumber.Width + LineTreeTableViewRenderer.MARGIN_BASE, cellRectLineNumber.Bottom);

        // block in front of declaration
        Rectangle lineDeclRect = cellRect;

        // The block is right-aligned in the cell: X is the cell width minus 16, minus 2, minus the
        // pen width; a 60 px cell and a 2 px pen give X=40, so the block spans 40 to 56.
        lineDeclRect.X = cellRect.Width - LineTreeTableViewRenderer.DECORATION_SIZE - LineTreeTableViewRenderer.MARGIN_BASE - (int) p.Width;
        lineDeclRect.Width = LineTreeTableViewRenderer.DECORATION_SIZE;

        ISafetyNVLEditorTableNode modelNode = (ISafetyNVLEditorTableNode)view.GetModelNode(node);
        Color blockColor = Color.WhiteSmoke;
        // Changed is tested before Inserted, so a row with both flags shows the changed colour,
        // the opposite of the order used for cell frames.
        if(modelNode.LineFlags.Changed)
          blockColor = _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Colors.SafetyColorEditChanged;
        else if(modelNode.LineFlags.Inserted)
          blockColor = _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Colors.SafetyColorEditInserted;
        Brush b1 = PaintObjects.GetBrush(blockColor);
        g.FillRectangle(b1, lineDeclRect);

        // if objects are deleted draw something like that <del 1>
        int delBefore = modelNode.LineFlags.DeletedBefore;
        if(delBefore > 0)
        {
          // The tag font is 80% of the margin size; 10 pt becomes 8 pt.
          using(Font fSmall = new Font(OptionsHelper.MarginFont, OptionsHelper.MarginFontSize * 8f / 10f, OptionsHelper.MarginFontStyle))
          {
            Brush b2 = PaintObjects.GetBrush(_3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Colors.SafetyColorEditDeleted);
            string s = "<del " + modelNode.LineFlags.DeletedBefore.ToString() + ">";
            SizeF size = g.MeasureString(s, fSmall);
            // The tag background starts 3 px above the cell top and its text 5 px above, so the
            // tag overlaps the bottom of the row above.
            g.FillRectangle(b2, cellRect.X + 1, cellRect.Y - 3, size.Width, size.Height - 4);
            g.DrawString(s, fSmall, Brushes.White, cellRect.X + 1, cellRect.Y - 5);
          }
        }
        int delAfter = modelNode.LineFlags.DeletedAfter;
        if(delAfter > 0)
        {
          using(Font fSmall = new Font(OptionsHelper.MarginFont, OptionsHelper.MarginFontSize * 8f / 10f, OptionsHelper.MarginFontStyle))
          {
            Brush b2 = PaintObjects.GetBrush(_3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Colors.SafetyColorEditDeleted);
            string s = "<del " + modelNode.LineFlags.DeletedAfter.ToString() + ">";
            SizeF size = g.MeasureString(s, fSmall);
            // The lower tag's background starts 2 px below the cell and its text at the bottom
            // edge, overlapping the top of the next row.
            g.FillRectangle(b2, cellRect.X + 1, cellRect.Bottom + 2, size.Width, size.Height - 4);

            g.DrawString(s, fSmall, Brushes.White, cellRect.X + 1, cellRect.Bottom);
          }
        }
      }
    }
    /// <summary>GetEditableArea (Overridden member).</summary>
    /// <param name="node">node to be drawn</param>
    /// <param name="nColumnIndex">edit column index</param>
    /// <param name="g">Graphics to draw on</param>
    /// <returns>the editable area of the cell</returns>
    public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if(null == node)
      {
        throw new ArgumentNullException("node");
      }
      Rectangle nameCellWithBoundsXMove = node.GetBounds(nColumnIndex, CellBoundsPortion.Full);

      // The transparent pen is used only for its width, which matches the separator pen's width in
      // DrawCell if PaintObjects sizes medium pens the same for every colour.
      Pen p = PaintObjects.GetMediumPen(Color.Transparent);

      // correct width
      nameCellWithBoundsXMove.Width -= LineTreeTableViewRenderer.DECORATION_SIZE + 4 + (int)p.Width;

      return nameCellWithBoundsXMove;
    }
  }
}
