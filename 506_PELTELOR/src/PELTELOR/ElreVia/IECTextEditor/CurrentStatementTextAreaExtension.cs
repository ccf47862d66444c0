/*
 * Fills a yellow rectangle behind the current statement's text on its line. The span starts at the
 * statement offset and runs over the statement length, or over the value from GetLineEndOffset
 * when localization is active. Before drawing, it repeats the project, object and instance-path
 * checks against the shared fields.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Breakpoints;

namespace PELTELOR.ElreVia.IECTextEditor
{
  class CurrentStatementTextAreaExtension : CurrentStatementExtension
  {
    public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
    {
      base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);

      // -1 means the statement length is used for the span.
      int lineendoffset = -1;
      if(_textEditor == null) {
        return;
      }
      if (_textEditor.LocalizationActive)
      {
        lineendoffset = _textEditor.GetTextDocument(false).GetLineEndOffset(nPhysicalLine);
      }

      if (_bHasCurrentStatement && _nCurrentProjectHandle == _textEditor.ProjectHandle && _currentObjectGuid == _textEditor.ObjectGuid && _stCurrentInstancePath == _textEditor.OnlineState.InstancePath && _nCurrentLine == nPhysicalLine)
      {
        int startx = _textEditor.SynEdControl.OffsetToXY(nPhysicalLine, _nCurrentOffset).X;
        // Example: offset 4 and length 6 make the rectangle run from column 4 to column 10 of the
        // line.
        int endx = _textEditor.SynEdControl.OffsetToXY(nPhysicalLine, _nCurrentOffset + (lineendoffset >= 0 ? lineendoffset : _nCurrentLength)).X;
        g.FillRectangle(Brushes.Yellow, startx, y, endx - startx, _textEditor.SynEdControl.TextArea.LineHeight);
      }
    }
  }
}
