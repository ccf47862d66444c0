/*
 * Defines an upward-pointing closed triangle glyph that spans a 2 by 2 box centred on the origin
 * and is drawn without smoothing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ELREVIA.LadderEditor.Paint.Glyphs
{
    internal sealed class AttentionTriangleGlyph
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
            // With y growing downward, the apex (0,-1) is at the top and the base runs along y=1;
            // CloseFigure adds the base edge back to the start.
            path.AddLines(new PointF[] {
                                      new PointF(-1f, 1f),
                                      new PointF(0f, -1f),
                                      new PointF(+1f, 1f) });
            path.CloseFigure();
        }
    }
}
