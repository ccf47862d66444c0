/*
 * Contact symbol made of two upright bars, each 4 wide and 20 tall, drawn unsmoothed in a 24 by 24
 * base size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ELREVIA.LadderEditor.Paint.Glyphs
{
    internal sealed class ContactGlyph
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
            // The bars span x -12..-8 and 8..12 over y -10..10, which leaves a 16-unit gap around
            // the origin.
            var r1 = new RectangleF(-12, -10, 4, 20);
            var r2 = new RectangleF(8, -10, 4, 20);
            path.AddRectangle(r1);
            path.AddRectangle(r2);
        }
    }
}
