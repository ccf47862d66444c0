/*
 * Paints one breakpoint symbol per line, centred in the margin span. It picks one of the line's
 * active breakpoints and draws it through the breakpoint helper, using the overload that takes the
 * instance path when the helper offers it. When the line has no breakpoint and an application is
 * online, it draws a light grey dot on lines where a breakpoint can be placed.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Breakpoints;

namespace PELTELOR.ElreVia.IECTextEditor
{
    internal class BreakpointMarginExtension : BreakpointExtension
    {
        public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
        {
            base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);

            IBP5 bpMostRelevant = null;

            // Search relevant breakpoint. An enabled BP replaces a BP that has a condition.
            // Moreover an enabled BP is considered more relevant than a disabled BP (which can always be enabled by the user).
            foreach (IBP5 bp5 in GetActiveBreakpoints(nPhysicalLine))
            {
                // With the order disabled A, enabled conditional B, enabled plain C: A is taken
                // first, B replaces A because A is disabled, and C replaces B because B has a
                // condition and C is enabled.
                if ((bpMostRelevant == null) ||
                    (!bpMostRelevant.IsEnabled) ||
                    ((!string.IsNullOrEmpty(bpMostRelevant.Condition)) && (bp5.IsEnabled)))
                {
                    bpMostRelevant = bp5;
                }
            }

            // Paint relevant breakpoint.
            Point center = new Point((nStart + nEnd) / 2, y + _textEditor.SynEdControl.TextArea.LineHeight / 2);

            // With a LineHeight of 20, the centre sits at y + 10 and the radius is 7, giving a
            // 14x14 bounding square.
            int radius = _textEditor.SynEdControl.TextArea.LineHeight / 2 - 3;
            Rectangle r = new Rectangle(center.X - radius, center.Y - radius, 2 * radius, 2 * radius);

            IBPHelper helper = APEnvironment.BPMgr.CreateBreakpointHelper();
            if (bpMostRelevant != null)
            {
                IBPHelper2 helper2 = helper as IBPHelper2;
                if (helper2 != null)
                {
                    helper2.PaintBreakpoint(bpMostRelevant, _textEditor.OnlineState.InstancePath, g, r);
                }
                else
                {
#pragma warning disable 612
                    helper.PaintBreakpoint(bpMostRelevant, g, r);
#pragma warning restore 612
                }
            }
            else
            {
                // The grey dots appear only while an application is online.
                if (_textEditor.OnlineState.OnlineApplication != Guid.Empty)
                {
                    if (IsValidBreakpointLine(nPhysicalLine))
                    {
                        g.FillEllipse(Brushes.LightGray, r);
                    }
                }
            }
        }
    }
}
