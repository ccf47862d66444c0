/*
 * Underlines compiler messages in the text area. For each painted line it asks the editor's
 * message indication controller for error indications and draws them in red. Warnings are drawn in
 * blue only when the line has no error. Precompile indications get a wavy line and others a double
 * straight line; GetPoints places both by clipping the message range to the line and converting it
 * to pixels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Controls.Controls; 

namespace PELTELOR.ElreVia.IECTextEditor
{
  class MessageIndicationTextAreaExtension : TextAreaExtension 
  {
    #region Attributes

    private IECTextEditor _textEditor;

    #endregion

    #region Initialize

    public void Initialize(IECTextEditor textEditor)
    {
      if (textEditor == null)
        throw new ArgumentNullException("textEditor");
      _textEditor = textEditor;
    }

    public void Uninitialize()
    { }

    #endregion

    public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
    {
      base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
      DrawMessageIndications(g, nPhysicalLine);
    }

    public override string  GetToolTipText(int x, int y)
    {
      return base.GetToolTipText(x, y);
    }

    #region Helper methods

    private void DrawMessageIndications(Graphics g, int physicalLine)
    {
      bool bError = false;
      foreach (MessageIndication messageIndication in _textEditor.MessageIndicationController.GetMessageIndications(physicalLine, p => (p.Severity == Severity.Error)))
      {
        bError = true;
        if (messageIndication.Precompile)
          this.DrawWavyMessageIndication(g, Pens.Red, messageIndication, physicalLine);
        else
          this.DrawLineMessageIndication(g, Pens.Red, messageIndication, physicalLine);
      }

      // A line with an error shows no warnings.
      if (!bError)
      {
        foreach (MessageIndication messageIndication in _textEditor.MessageIndicationController.GetMessageIndications(physicalLine, p => (p.Severity == Severity.Warning)))
        {
          if (messageIndication.Precompile)
            this.DrawWavyMessageIndication(g, Pens.Blue, messageIndication, physicalLine);
          else
            this.DrawLineMessageIndication(g, Pens.Blue, messageIndication, physicalLine);
        }
      }
    }

    /// <summary>
    /// Clips the message's offset range to the physical line and returns the start x, end x and a
    /// baseline y near the line's bottom. Example: line offsets 100 to 120 and a message at 110
    /// with length 20 give 110 to 120. Returns false when the ranges do not overlap, a position
    /// cannot be mapped, or the two ends fall on different screen rows.
    /// </summary>
    private bool GetPoints(int physicalLine, MessageIndication messageIndication, out int startX, out int endX, out int y)
    {
      startX = endX = y = 0;

      var document = _textEditor.GetTextDocument(false);
      int lineStart = document.GetLineStartOffset(physicalLine);
      int lineEnd = document.GetLineStartOffset(physicalLine) + document.GetLineLength(physicalLine);
      int mStart = messageIndication.Offset;
      int mEnd = messageIndication.Offset + messageIndication.Length;

      int actStart = Math.Max(lineStart, mStart);
      int actEnd = Math.Min(lineEnd, mEnd);

      if (actEnd >= actStart)
      {
        object point1 = _textEditor.SynEdControl.OffsetToXY(actStart);
        object point2 = _textEditor.SynEdControl.OffsetToXY(actEnd);

        if (point1 != null && point2 != null)
        {
          if (((Point)point1).Y == ((Point)point2).Y)
          {
            startX = ((Point)point1).X;
            endX = ((Point)point2).X;
            // The baseline sits two pixels above the line's bottom, leaving room for strokes at y
            // + 1.
            y = ((Point)point1).Y + _textEditor.SynEdControl.TextArea.LineHeight - 2;
            return true;
          }

        }
        return false;
      }
      return false;
    }

    private void DrawWavyMessageIndication(Graphics g, Pen pen, MessageIndication messageIndication, int physicalLine)
    {
      int startX, endX, y;
      if (this.GetPoints(physicalLine, messageIndication, out startX, out endX, out y))
      {
        // Each 4-pixel step draws a rise from (i, y) to (i+1, y-1) and a fall to (i+3, y+1),
        // forming a zigzag between y-1 and y+1.
        for (int i = startX; i < endX; i += 4)
        {
          g.DrawLine(pen, i, y, i + 1, y - 1);
          g.DrawLine(pen, i + 1, y - 1, i + 3, y + 1);
        }
      }
    }

    private void DrawLineMessageIndication(Graphics g, Pen pen, MessageIndication messageIndication, int physicalLine)
    {
      int startX, endX, y;
      if (this.GetPoints(physicalLine, messageIndication, out startX, out endX, out y))
      {
        // Two strokes at y - 1 and y + 1 form a double underline with a one-pixel gap.
        g.DrawLine(pen, startX, y - 1, endX, y - 1);
        g.DrawLine(pen, startX, y + 1, endX, y + 1);
      }
    }

    #endregion
  }
}
