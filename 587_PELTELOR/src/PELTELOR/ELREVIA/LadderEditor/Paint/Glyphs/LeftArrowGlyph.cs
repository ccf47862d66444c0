/*
 * Closed left-pointing triangle in a 2 by 2 box, drawn unsmoothed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ELREVIA.LadderEditor.Paint.Glyphs
{
    internal sealed class LeftArrowGlyph
        : AbstractGlyph
    {
        public override bool PreferSmoothing
        {
            get { return false; }
        }
        
        protected override SizeF BaseSize
        {
            get
            {
                return new SizeF(2, 2);
            }
        }
        
        protected override void SetupPath(GraphicsPath path)
        {
            // Tip at (-1,0) and base along x=1 from y -1 to 1; CloseFigure draws the base edge.
            path.AddLines(new PointF[] { new PointF(-1, 0), new PointF(1, -1), new PointF(1, 1) });
            path.CloseFigure();
        }
    }
}
