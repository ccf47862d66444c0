/*
 * Closed diamond glyph, drawn unsmoothed, with a 1.5 by 1.5 base size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ELREVIA.LadderEditor.Paint.Glyphs
{
    internal sealed class PositionPointGlyph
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
                return new SizeF(1.5f, 1.5f);
            }
        }
        
        protected override void SetupPath(GraphicsPath path)
        {
            // Vertices at (±0.75,0) and (0,±0.75) give a square rotated 45°, touching each side of
            // the base size at its midpoint.
            path.AddLines(new PointF[] {
                                      new PointF(-.75f, 0),
                                      new PointF(0, -.75f),
                                      new PointF(+.75f, 0),
                                      new PointF(0, +.75f) });
            path.CloseFigure();
        }
    }
}
