/*
 * Paints one cell of a declaration row using one of four paths: out-commented drawing when the
 * row's declaration entry is commented out, a dark red "F" badge before the text in column 6 when
 * the node is forced, italic text in column 3, or the base renderer otherwise. After any path,
 * each column except 6 gets a thick coloured frame when its value carries a changed or inserted
 * flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using static _3S.ElreVia.SafetyEditor.APEnvironment;

namespace PELTELOR.ElreVia.Safety.NetVar
{
  /// <summary>Class that draws the cells of a TreeTableView.</summary>
  public class CellTreeTableViewRenderer : LabelTreeTableViewRenderer
  {
    internal CellTreeTableViewRenderer()
      : base(true)
    {

    }
    #region abstract and virtual functions
    override public void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
    {
      if(null == node)
      {
        throw new ArgumentNullException("node");
      }
      if(null == g)
      {
        throw new ArgumentNullException("g");
      }
      // Column 0 is refused here; the companion LineTreeTableViewRenderer accepts only column 0.
      if(0 == nColumnIndex)
      {
        throw new ArgumentException("nColumnIndex");
      }
      TreeTableView view = node.View;
      if(null == view)
      {
        throw new SafetyException(StringsSafety.InternalErrorOccured);
      }

      // The cast assumes each node's model is an ISafetyNVLEditorTableNode; any other model type
      // throws InvalidCastException.
      ISafetyNVLEditorTableNode modelNode = (ISafetyNVLEditorTableNode)view.GetModelNode(node);

      // The full bounds are shrunk by 2 in each direction and used only as the outline of the
      // change frame drawn at the end; a 100x20 cell gives a 98x18 frame.
      Rectangle cellRectangle = node.GetBounds(nColumnIndex, CellBoundsPortion.Full);
      cellRectangle.Width -= 2;
      cellRectangle.Height -= 2;

      // The out-commented test comes first, so a commented-out entry that is also forced shows no
      // badge.
      if(((ISafetyTableEntry)modelNode.DeclarationEntry).OutCommented)
      {
        RendererHelper.DrawOutCommentedText(node,
                                            nColumnIndex,
                                            g,
                                            ConvertToString(node.CellValues[nColumnIndex]),
                                            GetStringFormat(view, nColumnIndex),
                                            GetBackColorBrush(node, nColumnIndex));
      }
      else if(modelNode.Forced && nColumnIndex == 6)
      {
        // the address column contains the 'F' if the node is forced
        Rectangle addressRect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
        addressRect.X += 2;
        addressRect.Width -= 2;

        Brush WhiteBrush = Brushes.White;
        Brush DarkRed = Brushes.DarkRed;

        // The badge is a circle whose side is the content height minus 2, placed one pixel below
        // the top; a height of 18 gives a 16x16 circle at Y+1.
        Rectangle ellipseRectangle = new Rectangle(addressRect.X, addressRect.Y + 1, addressRect.Height - 2, addressRect.Height - 2);
        g.FillEllipse(DarkRed, ellipseRectangle);
        g.DrawString("F", view.Font, WhiteBrush, ellipseRectangle, _centerFormat);

        // The text area moves past the circle plus a 4 px gap; with a 16 px circle, X grows by 20
        // and Width shrinks by 20.
        addressRect.X += ellipseRectangle.Width + 4;
        addressRect.Width -= ellipseRectangle.Width + 4;

        string prefixText = ConvertToString(node.CellValues[nColumnIndex]);
        // A null value skips the background and text, so only the badge is drawn.
        if(null != prefixText)
        {
          // CRLF is replaced before the lone CR and LF, so each line break becomes two spaces, not
          // four, and the text stays on one line.
          prefixText = prefixText.Replace("\r\n", "  ");
          prefixText = prefixText.Replace("\r", "  ");
          prefixText = prefixText.Replace("\n", "  ");
          StringFormat format = GetStringFormat(view, nColumnIndex);
          using(Brush backBrush = GetBackColorBrush(node, nColumnIndex))
          {
            g.FillRectangle(backBrush, addressRect);
          }

          using(Brush foreBrush = GetForeColorBrush(node, nColumnIndex))
          {
            using(Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
            {
              g.DrawString(prefixText, font, foreBrush, addressRect, format);
            }
          }
        }
      }
      else if(nColumnIndex == 3)
      {
        // the instance path is drawn in italics
        string prefixText = ConvertToString(node.CellValues[nColumnIndex]);

        SafetyNVLHelper.DrawTextWithFontAndColor(node, nColumnIndex, g, prefixText, GetStringFormat(view, nColumnIndex), GetBackColorBrush(node, nColumnIndex), view.ForeColor, view.Font, FontStyle.Italic);
      }
      else
      {
        // standard way ==> draw via base class
        base.DrawCell(node, nColumnIndex, g);
      }

      // Column 6 never gets the change frame, whether or not the node is forced.
      if(nColumnIndex != 6)
      {
        StringWithCompareFlags colVal = modelNode.GetColumnValueByIndex(nColumnIndex);
        if(colVal.Changed || colVal.Inserted)
        {
          Color color = Color.Transparent;
          if(colVal.Changed)
          {
            color = _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Colors.SafetyColorEditChanged;
          }
          // When both flags are set, the inserted colour wins because it is assigned last.
          if(colVal.Inserted)
          {
            color = _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Colors.SafetyColorEditInserted;
          }
          // Inside this block at least one flag is set, so the colour stays Transparent only if
          // the configured colour itself is Transparent.
          if(color != Color.Transparent)
          {
            // only paint if a color is set
            Pen p = PaintObjects.GetThickPen(color);
            g.DrawRectangle(p, cellRectangle);
          }
        }
      }
    }
    #endregion
  }
}
