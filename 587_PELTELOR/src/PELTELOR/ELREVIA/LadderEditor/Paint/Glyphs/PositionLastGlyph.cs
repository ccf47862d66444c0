/*
 * Closed rectangle glyph, drawn unsmoothed, with a 2 by 1.5 base size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ELREVIA.LadderEditor.Paint.Glyphs
{
    internal sealed class PositionLastGlyph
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
                return new SizeF(2, 1.5f);
            }
        }
        
        protected override void SetupPath(GraphicsPath path)
        {
            // Corners at (±1,±0.75) centre it on the origin and fill the base size exactly;
            // CloseFigure adds the left edge from (-1,0.75) back to (-1,-0.75).
            path.AddLines(new PointF[] {
                                      new PointF(-1, -.75f),
                                      new PointF(+1, -.75f),
                                      new PointF(+1, +.75f),
                                      new PointF(-1, +.75f) });
            path.CloseFigure();
        }
    }
}
