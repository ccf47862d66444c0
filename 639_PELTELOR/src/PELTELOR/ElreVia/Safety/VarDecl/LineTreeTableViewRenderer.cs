using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls.Controls;
namespace PELTELOR.ElreVia.Safety.VarDecl
{
  using System;
  using System.Drawing;
  using Safety.NWLImplementation;

  /// <summary>
  /// Implements the cell rendering from <see cref="LabelTreeTableViewRenderer"/> taking into account
  /// the display of the line number and the diffing decoration.
  /// </summary>
  /// <remarks>This renderer is used to display the line numbers in the left column.</remarks>
  public class LineTreeTableViewRenderer : LabelTreeTableViewRenderer
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LineTreeTableViewRenderer"/> class.
    /// </summary>
    internal LineTreeTableViewRenderer()
      : base(true)
    {
    }

    /// <summary>
    /// Width in pixels of the colored change marker at the right edge of the line cell.
    /// </summary>
    const int DECORATION_SIZE = 16;
    const int MARGIN_BASE = 2;

    /// <summary>
    /// Draws the cell.
    /// </summary>
    /// <param name="node"><see cref="TreeTableViewNode"/> representing the row of the cell
    /// to draw.</param>
    /// <param name="nColumnIndex">The index of the column of the cell to draw</param>
    /// <param name="g"><see cref="Graphics"/> object the cell is drawn upon</param>
    /// <exception cref="ArgumentNullException"><paramref name="node"/> or <paramref name="g"/> is <see langword="null"/>.</exception>
    /// <exception cref="ArgumentException">Value of <paramref name="nColumnIndex"/> is not in the range
    /// <c>0 &gt; <paramref name="nColumnIndex"/> &gt; <see cref="TreeTableModel.ColumnCount"/></c>.</exception>
    /// <exception cref="InvalidOperationException">The cell of the node is <see langword="null"/>.</exception>
    public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if (node == null)
      {
        throw new ArgumentNullException("node");
      }

      if (nColumnIndex != 0)
        throw new ArgumentException(StringsSafety.InternalErrorOccured);

      if (g == null)
      {
        throw new ArgumentNullException("g");
      }

      TreeTableView view = node.View;
      if (view == null)
      {
        throw new ArgumentException(StringsSafety.InternalErrorOccured);
      }
      Rectangle containingRect = node.GetBounds(nColumnIndex, CellBoundsPortion.Visible);
      Rectangle hotspotRect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
      // The cell value of column 0 is the line number boxed as int by GetValue.
      int number = (int)node.CellValues[nColumnIndex];
      using (System.Drawing.Font font = new Font(OptionsHelper.MarginFont, OptionsHelper.MarginFontSize, OptionsHelper.MarginFontStyle))
      {
        Color color = OptionsHelper.MarginFocusBorderColor;
        Brush brush = PaintObjects.GetBrush(color);
        g.DrawString(number.ToString(), font, brush, hotspotRect, _rightFormat);

        Pen pen = PaintObjects.GetMediumPen(color);
        // The separator is drawn at the content width plus the margin, which places it right of
        // the number.
        g.DrawLine(pen, hotspotRect.Width + MARGIN_BASE, hotspotRect.Top,
                        hotspotRect.Width + MARGIN_BASE, hotspotRect.Bottom);

        Rectangle innerRect = containingRect;
        // The marker sits flush right: cell width minus marker, margin and pen width.
        innerRect.X = containingRect.Width - DECORATION_SIZE - MARGIN_BASE - (int)pen.Width;
        innerRect.Width = DECORATION_SIZE;
        ISafetyDeclarationTableNode declNode = (ISafetyDeclarationTableNode)view.GetModelNode(node);
        Color filledColor = Color.WhiteSmoke;
        // Changed takes priority over Inserted when both are set.
        if (declNode.LineFlags.Changed)
        {
          filledColor = APEnvironment.SafetyColors.Colors.SafetyColorEditChanged;
        }
        else if (declNode.LineFlags.Inserted)
        {
          filledColor = APEnvironment.SafetyColors.Colors.SafetyColorEditInserted;
        }
        brush = PaintObjects.GetBrush(filledColor);
        g.FillRectangle(brush, innerRect);

        if (declNode.LineFlags.DeletedBefore > 0)
        {
          using (System.Drawing.Font deletedFont = new Font(OptionsHelper.MarginFont,
                                OptionsHelper.MarginFontSize * 8f / 10, OptionsHelper.MarginFontStyle))
          {
            brush = PaintObjects.GetBrush(APEnvironment.SafetyColors.Colors.SafetyColorEditDeleted);

            string num = "<del " + declNode.LineFlags.DeletedBefore.ToString() + ">";
            SizeF measured = g.MeasureString(num, deletedFont);
            // The label for rows deleted before this one is drawn slightly above the row's top
            // edge.
            g.FillRectangle(brush, containingRect.X + 1, containingRect.Y - 3, measured.Width, measured.Height-4);
            g.DrawString(num, deletedFont, System.Drawing.Brushes.White, containingRect.X + 1, containingRect.Y - 5);
          }
        }

        if (declNode.LineFlags.DeletedAfter > 0)
        {
          using (System.Drawing.Font deletedFont = new Font(OptionsHelper.MarginFont,
                                                            OptionsHelper.MarginFontSize * 8f / 10,
                                                            OptionsHelper.MarginFontStyle))
          {
            brush = PaintObjects.GetBrush(APEnvironment.SafetyColors.Colors.SafetyColorEditDeleted);
            string num = "<del " + declNode.LineFlags.DeletedAfter.ToString() + ">";
            SizeF measured = g.MeasureString(num, deletedFont);
            // The label for rows deleted after this one is drawn just below the row's bottom edge.
            g.FillRectangle(brush, containingRect.X + 1, containingRect.Bottom + 2, measured.Width, measured.Height-4);
            g.DrawString(num, deletedFont, System.Drawing.Brushes.White, containingRect.X + 1, containingRect.Bottom);
          }
        }
      }
    }

    /// <summary>
    /// Return the rectangle of the editable area in the cell of the node and the column defined by
    /// the index
    /// </summary>
    /// <param name="node">node the rectangle inside the cell is to be calculated after</param>
    /// <param name="nColumnIndex">the index of the column</param>
    /// <param name="g">the graphic object to calc the rectangle</param>
    /// <returns>Rectangle of the editable area
    /// <para>the rectangle is calculated by the default rectangle of the cell minus the area</para>
    /// <para>of the line decoration</para></returns>
    public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      if (node == null)
      {
        throw new ArgumentNullException("node");
      }

      Rectangle editableArea = node.GetBounds(nColumnIndex, CellBoundsPortion.Visible);
      Pen pen = PaintObjects.GetMediumPen(Color.Transparent);
      // Removes the marker width plus margins on both sides and the pen width, so editing never
      // covers the decoration.
      editableArea.Width -= DECORATION_SIZE + 2 * MARGIN_BASE +
                            (int)pen.Width;
      return editableArea;
    }

  }
}
