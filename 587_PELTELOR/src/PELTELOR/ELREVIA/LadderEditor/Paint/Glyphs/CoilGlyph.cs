/*
 * Coil symbol made of two mirrored, closed bracket outlines, each 4 units thick, spanning x
 * -12..12 and y -10..10 inside a 24 by 24 base size, drawn unsmoothed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ELREVIA.LadderEditor.Paint.Glyphs
{
    internal sealed class CoilGlyph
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
                return new SizeF(24, 24);
            }
        }
        
        protected override void SetupPath(GraphicsPath path)
        {
            // Left bracket: outer edge at x=-12, bevelled corners out to (-4,-10) and (-4,10),
            // inner edge at x=-8; CloseFigure joins (-8,10) back to (-12,6).
            path.AddLines(new PointF[] {
                                      new PointF(-12, 6),
                                      new PointF(-12, -6),
                                      new PointF(-8, -10),
                                      new PointF(-4, -10),
                                      new PointF(-8, -6),
                                      new PointF(-8, 6),
                                      new PointF(-4, 10),
                                      new PointF(-8, 10) });
            path.CloseFigure();
            // The same outline mirrored in x, closed as its own figure so the two brackets stay
            // separate shapes.
            path.AddLines(new PointF[] {
                                      new PointF(12, 6),
                                      new PointF(12, -6),
                                      new PointF(8, -10),
                                      new PointF(4, -10),
                                      new PointF(8, -6),
                                      new PointF(8, 6),
                                      new PointF(4, 10),
                                      new PointF(8, 10) });
            path.CloseFigure();
        }
    }
}
