/*
 * Closed up-pointing triangle, drawn unsmoothed, with a 2 by 2 base size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ELREVIA.LadderEditor.Paint.Glyphs
{
    internal sealed class PositionUpGlyph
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
            // The base lies on y=0 and the apex at (0,-1), so only the upper half of the box is
            // used, mirroring the down glyph.
            path.AddLines(new PointF[] {
                                      new PointF(-1f, 0f),
                                      new PointF(0f, -1f),
                                      new PointF(+1f, 0f) });
            path.CloseFigure();
        }
    }
}
