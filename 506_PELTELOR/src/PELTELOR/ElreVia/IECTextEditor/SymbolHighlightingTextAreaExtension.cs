/*
 * Highlights symbol occurrences supplied as cross-reference nodes. Assigning References stores the
 * list and invalidates the text area. Painting then fills a rectangle for each node whose position
 * equals the painted line's id, starting at the line start plus the node's offset and spanning the
 * node's length. The highlight color is static; Initialize sets it from the editor's theme and
 * UpdateColor changes it for every instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
  internal class SymbolHighlightingTextAreaExtension : TextAreaExtension
  {
    #region Attributes
    private static Color s_colorSymbolHighlight = Color.Gray;

    private IECTextEditor _textEditor;
    private IList<ICrossReferenceNode> _nodes;

    #endregion

    #region Initialize

    public void Initialize(IECTextEditor textEditor)
    {
      _textEditor = textEditor ?? throw new ArgumentNullException("textEditor");
      UpdateColor(_textEditor.ThemeHelper.SymbolHighlightColor);
    }

    public void Uninitialize()
    { }

    #endregion

    public static void UpdateColor(Color color)
    {
      s_colorSymbolHighlight = color;
    }

    public IList<ICrossReferenceNode> References
    {
      get
      {
        return _nodes;
      }
      set
      {
        _nodes = value;
        // When the text area is absent, the list is stored without a repaint.
        _textEditor.SynEdControl.TextArea?.Invalidate();
      }
    }

    public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
    {
      base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
      if (_textEditor == null)
      {
        return;
      }

      // Nodes identify their line by line id rather than by index, so the id is compared with each
      // node's Position.
      var id = _textEditor.GetTextDocument(false).GetLineId(nPhysicalLine);
      if (_nodes == null)
      {
        return;
      }

      foreach (var current in _nodes)
      {
        if (current.Position == id)
        {
          // Example: a line start of 200 and a node offset of 5 give offset 205; a length of 3
          // ends the rectangle at 208.
          var startOffset = _textEditor.GetTextDocument(false).GetLineStartOffset(nPhysicalLine) + current.PositionOffset;
          var point = _textEditor.SynEdControl.OffsetToXY(startOffset);
          var point2 = _textEditor.SynEdControl.OffsetToXY(startOffset + current.Length);

          if (point != null && point2 != null)
          {
            // Nodes whose ends fall on different screen rows are not drawn.
            if (((Point)point).Y == ((Point)point2).Y)
            {
              var x = ((Point)point).X;
              var width = ((Point)point2).X - x;

              using (Brush brush = new SolidBrush(s_colorSymbolHighlight))
              {
                g.FillRectangle(brush, x, y, width, _textEditor.SynEdControl.TextArea.LineHeight);
              }
            }
          }
        }
      }
    }
  }
}
