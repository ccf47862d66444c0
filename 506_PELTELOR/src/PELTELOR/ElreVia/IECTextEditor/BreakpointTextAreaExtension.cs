/*
 * Highlights each active breakpoint's text span on its line, filling a light coral rectangle for
 * an enabled breakpoint and outlining a red one for a disabled breakpoint. The span runs from the
 * breakpoint's offset to that offset plus a length, converted to pixel x-coordinates with
 * OffsetToXY, and is one line high.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
    internal class BreakpointTextAreaExtension : BreakpointExtension
    {
        public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
        {
            base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);

            int endOffsetLocal = -1;
            // While localization is active, the line's end offset replaces bp.Length as the amount
            // added to the start offset; for example, offset 4 with end offset 20 ends at 24.
            if (_textEditor != null && _textEditor.LocalizationActive)
            {
                endOffsetLocal = _textEditor.GetTextDocument(false).GetLineEndOffset(nPhysicalLine);
            }

            // Paint breakpoints.
            foreach (IBP bp in GetActiveBreakpoints(nPhysicalLine))
            {
                long id;
                short offset;

                // Only the offset within the line is used here, since the physical line comes from
                // the paint call.
                PositionHelper.SplitPosition(bp.Position, out id, out offset);

                int startScreen = (int)_textEditor.SynEdControl.OffsetToXY(nPhysicalLine, offset).X;
                int endScreen = (int)_textEditor.SynEdControl.OffsetToXY(nPhysicalLine, offset + (endOffsetLocal >= 0 ? endOffsetLocal : bp.Length)).X;

                if (bp.IsEnabled)
                {
                    g.FillRectangle(Brushes.LightCoral, startScreen, y, endScreen - startScreen, _textEditor.SynEdControl.TextArea.LineHeight);
                }
                else
                {
                    g.DrawRectangle(Pens.Red, startScreen, y, endScreen - startScreen, _textEditor.SynEdControl.TextArea.LineHeight);
                }
            }
        }
    }
}
