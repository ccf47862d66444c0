/*
 * Draws the current-statement arrow in the editor margin. A line gets the arrow when it is the
 * statement's line, or when it is the buffer's last line and the statement is the implicit return.
 * The arrow is an eight-point polygon laid out in an 8x8 unit box, scaled by the zoom factor and
 * centered in the margin slot. It is filled yellow when the statement is on top of the call stack
 * and green when it belongs to a lower frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Breakpoints;

namespace PELTELOR.ElreVia.IECTextEditor
{
  class CurrentStatementMarginExtension : CurrentStatementExtension
  {
    public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
    {
      base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
      if (_bHasCurrentStatement && _bIsOnStackTop)
      {
        // The implicit return has no source line of its own, so it is mapped to the last line of
        // the buffer.
        if (_nCurrentLine == nPhysicalLine || _bImplicitReturn && nPhysicalLine == _textEditor.SynEdControl.Buffer.LineCount - 1)
        {
          // Horizontal centering: with nStart 0, nEnd 20 and zoom 1, x is 10 - 4 = 6, so the
          // 8-unit arrow spans 6 to 14 around the center 10.
          int x = (nStart + nEnd) / 2 - ApplyZoomFactor(4);
          // Vertical centering works the same way: half the line height minus half the arrow's
          // 8-unit height.
          int y2 = y + _textEditor.SynEdControl.TextArea.LineHeight / 2 - ApplyZoomFactor(4);
          // The points trace a right-pointing arrow: a shaft from y2+2 to y2+6 up to x+4, then a
          // head whose tip is at x+8, y2+4; the last point repeats the first to close the outline.
          Point[] points =
            new Point[]
            { 
              new Point(x + ApplyZoomFactor(0), y2 + ApplyZoomFactor(2)),
              new Point(x + ApplyZoomFactor(4), y2 + ApplyZoomFactor(2)),
              new Point(x + ApplyZoomFactor(4), y2 + ApplyZoomFactor(0)),
              new Point(x + ApplyZoomFactor(8), y2 + ApplyZoomFactor(4)),
              new Point(x + ApplyZoomFactor(4), y2 + ApplyZoomFactor(8)),
              new Point(x + ApplyZoomFactor(4), y2 + ApplyZoomFactor(6)),
              new Point(x + ApplyZoomFactor(0), y2 + ApplyZoomFactor(6)),              
              new Point(x + ApplyZoomFactor(0), y2 + ApplyZoomFactor(2)),
            };

          g.FillPolygon(Brushes.Yellow, points);
          g.DrawPolygon(Pens.Black, points);

          // Returning here keeps the green branch below from drawing over the yellow arrow.
          return;
        }
      }

      // Reached for statements that are not on top of the stack, i.e. caller frames.
      if (_bHasCurrentStatement)
      {
        if (_nCurrentLine == nPhysicalLine || _bImplicitReturn && nPhysicalLine == _textEditor.SynEdControl.Buffer.LineCount - 1)
        {
          int x = (nStart + nEnd) / 2 - ApplyZoomFactor(4);
          int y2 = y + _textEditor.SynEdControl.TextArea.LineHeight / 2 - ApplyZoomFactor(4);
          Point[] points =
            new Point[]
            { 
              new Point(x + ApplyZoomFactor(0), y2 + ApplyZoomFactor(2)),
              new Point(x + ApplyZoomFactor(4), y2 + ApplyZoomFactor(2)),
              new Point(x + ApplyZoomFactor(4), y2 + ApplyZoomFactor(0)),
              new Point(x + ApplyZoomFactor(8), y2 + ApplyZoomFactor(4)),
              new Point(x + ApplyZoomFactor(4), y2 + ApplyZoomFactor(8)),
              new Point(x + ApplyZoomFactor(4), y2 + ApplyZoomFactor(6)),
              new Point(x + ApplyZoomFactor(0), y2 + ApplyZoomFactor(6)),
              new Point(x + ApplyZoomFactor(0), y2 + ApplyZoomFactor(2)),
            };

          g.FillPolygon(Brushes.Green, points);
          g.DrawPolygon(Pens.Black, points);
        }
      }
    }
  }
}
