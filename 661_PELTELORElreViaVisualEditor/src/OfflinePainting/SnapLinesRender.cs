/*
 * Paints a list of snap lines onto a Graphics surface in two colours. Each line is drawn solid in
 * the main colour. For on-screen output it is drawn again, dashed, in the second colour: 2-unit
 * dashes for short border-distance lines and 5-unit dashes otherwise. Any attached element
 * rectangle gets the same treatment, and border-distance lines are skipped.
 */
namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
    using System.Collections.Generic;
    using System.Drawing;

    public class SnapLinesRender
    {
        public SnapLinesRender(List<ISnapLine> lines)
        {
            this.Lines = lines;
        }

        public List<ISnapLine> Lines { get; set; }

        /// <summary>
        /// Lines must not be null. For any draw type other than ToDisplay, only the solid
        /// main-colour pass is drawn, with no dashes. Dash lengths are multiples of the pen width,
        /// which is 1 here.
        /// </summary>
        public void Paint(Graphics grfx, Color main, Color second, SnapLineDrawType type)
        {
            var penMain = new Pen(main);
            var penSecond = new Pen(second);
            var penNormalWithDist = new Pen(second);
            if (type == SnapLineDrawType.ToDisplay)
            {
                penSecond.DashPattern = new[] { 5f, 5f };
                penNormalWithDist.DashPattern = new[] { 2f, 2f };
            }

            foreach (var l in Lines)
            {
                if (!l.IsBorderDistLine)
                {
                    grfx.DrawLine(penMain, l.P1, l.P2);
                    if (type == SnapLineDrawType.ToDisplay)
                    {
                        if (l.LineType == SnapLineType.DistToBorderShort)
                        {
                            grfx.DrawLine(penNormalWithDist, l.P1, l.P2);
                        }
                        else
                        {
                            grfx.DrawLine(penSecond, l.P1, l.P2);
                        }
                    }

                    if (l.RectangleElement != Rectangle.Empty)
                    {
                        grfx.DrawRectangle(penMain, l.RectangleElement);
                        if (type == SnapLineDrawType.ToDisplay)
                        {
                            grfx.DrawRectangle(penSecond, l.RectangleElement);
                        }
                    }
                }
            }
        }
    }
}
