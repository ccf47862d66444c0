/*
 * Open step stroke in a 2 by 2 box, drawn without smoothing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ELREVIA.LadderEditor.Paint.Glyphs
{
    internal sealed class FallingEdgeGlyph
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
            // High at y=-1 on the left, drops at x=0, low at y=1 on the right (y grows downward);
            // it is not closed, so it stays a line.
            path.AddLines(new PointF[] { new PointF(-1, -1), new PointF(0, -1), new PointF(0, 1), new PointF(1, 1) });
        }
    }
}
