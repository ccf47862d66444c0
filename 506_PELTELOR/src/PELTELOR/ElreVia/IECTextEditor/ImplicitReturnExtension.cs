/*
 * Draws a "RETURN" label after the end of the last line while the editor is online. The label is
 * yellow when the current statement is the implicit return, light coral when an enabled breakpoint
 * sits on it, and gray otherwise. Besides the base class's current-statement event, it subscribes
 * to breakpoint set, cleared and changed events, and each one triggers a refresh, so the label
 * follows breakpoint edits. Uninitialize removes all four handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Breakpoints;

namespace PELTELOR.ElreVia.IECTextEditor
{
  class ImplicitReturnExtension : CurrentStatementExtension
  {
    #region Initialize / Uninitialize
    public override void Initialize(IECTextEditor textEditor)
    {
      base.Initialize(textEditor);
      APEnvironment.BPMgr.BreakpointSet += OnBreakpointSet;
      APEnvironment.BPMgr.BreakpointCleared += OnBreakpointCleared;
      APEnvironment.BPMgr.BreakpointChanged += OnBreakpointChanged;
    }
    public override void Uninitialize()
    {
      base.Uninitialize();
      APEnvironment.BPMgr.BreakpointSet -= OnBreakpointSet;
      APEnvironment.BPMgr.BreakpointCleared -= OnBreakpointCleared;
      APEnvironment.BPMgr.BreakpointChanged -= OnBreakpointChanged;
    }
    #endregion

    public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
    {
      base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
      // Only the last physical line carries the label.
      if (_textEditor.OnlineState.OnlineApplication != Guid.Empty && (nPhysicalLine == _textEditor.SynEdControl.Buffer.LineCount - 1))
      {
        // The label starts at the pixel position of the line's end offset.
        int nEndOffset = _textEditor.SynEdControl.Buffer.GetLineEndOffset(nPhysicalLine);
        int x1 = _textEditor.SynEdControl.OffsetToXY(nPhysicalLine, nEndOffset).X;
        bool bImplicitReturn = _bHasCurrentStatement && _bImplicitReturn;
        bool bBreakpoint, bEnabled;
        bBreakpoint = IsBreakpointOnImplicitReturn(out bEnabled);

        Color backColor, textColor;
        backColor = Color.LightGray;
        textColor = ControlPaint.Dark(backColor);
        // The current statement takes precedence over a breakpoint's coloring.
        if (bImplicitReturn)
        {
          backColor = Color.Yellow;
          textColor = ControlPaint.Dark(backColor);
        }
        else
          if (bBreakpoint)
          {
            // A disabled breakpoint keeps the gray background but uses darkened coral text, which
            // sets it apart from the no-breakpoint case.
            backColor = bEnabled?Color.LightCoral : Color.LightGray;
            textColor = ControlPaint.Dark(Color.LightCoral);
          }

        // The font is 75% of the editor font size; font, brushes and pen are created and disposed
        // on every paint of this line.
        using (Font font = new Font(FontFamily.GenericSansSerif, 0.75F * OptionsHelper.FontSize))
        {
          using (Brush backBrush = new SolidBrush(backColor))
          {
            using (Brush textBrush = new SolidBrush(textColor))
            {
              using (Pen borderPen = new Pen(textColor))
              {
                Size size = g.MeasureString("RETURN", font, -1).ToSize();
                // Centered vertically: with a line height of 18 and a text height of 12, the
                // rectangle top is y + 3.
                Rectangle rectangle = new Rectangle(x1, y + (_textEditor.SynEdControl.TextArea.LineHeight - size.Height) / 2, size.Width + 1, size.Height);

                g.FillRectangle(backBrush, rectangle);
                g.DrawRectangle(borderPen, rectangle);
                g.DrawString("RETURN", font, textBrush, rectangle);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns true for the first breakpoint of this application, object and instance whose
    /// position equals the object's implicit return position, and reports its enabled state.
    /// Returns false when no implicit return position is available or no breakpoint matches.
    /// </summary>
    private bool IsBreakpointOnImplicitReturn(out bool bEnabled)
    {
      bEnabled = false;
      var bplist = APEnvironment.BPMgr.GetBreakpoints(_textEditor.OnlineState.OnlineApplication, _textEditor.ProjectHandle, _textEditor.ObjectGuid, _textEditor.OnlineState.InstancePath);
      System.Diagnostics.Debug.Assert(bplist != null);

      long lRetPos;
      int nFlags;
      if (!APEnvironment.BPMgr.GetImplicitReturnPosition(_textEditor.ProjectHandle, _textEditor.ObjectGuid, out lRetPos , out nFlags))
      {
        return false;
      }
      foreach (IBP bpt in bplist)
      {
        if (bpt.Position == lRetPos)
        {
          bEnabled = bpt.IsEnabled;
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Every breakpoint event reruns the current-statement refresh, which also repaints while
    /// online.
    /// </summary>
    private void OnBreakpointSet(object sender, BPEventArgs e)
    {
      Invalidate();
    }
    private void OnBreakpointCleared(object sender, BPEventArgs e)
    {
      Invalidate();
    }
    private void OnBreakpointChanged(object sender, BPEventArgs e)
    {
      Invalidate();
    } 
  }
}
