/*
 * Five small glyphs, each giving a base size, a smoothing preference and a path around the origin.
 * Smoothing is requested only by the three whose paths contain curves: the circle, set and reset
 * glyphs.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ELREVIA.LadderEditor.Paint.Glyphs
{
    internal sealed class NegationCircleGlyph
        : AbstractGlyph
    {
        public override bool PreferSmoothing
        {
            get { return true; }
        }
        
        protected override SizeF BaseSize
        {
            get
            {
                // Size converts implicitly to SizeF, so this is 2 by 2 like the slash.
                return new Size(2, 2);
            }
        }
        
        protected override void SetupPath(GraphicsPath path)
        {
            // The bounding box (-1,-1,2,2) gives a circle of radius 1 centred on the origin.
            path.AddEllipse(-1, -1, 2, 2);
        }
    }
    
    internal sealed class NegationSlashGlyph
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
            path.AddLine(-1, 1, 1, -1);
        }
    }
    
    internal sealed class ResetGlyph
        : AbstractGlyph
    {
        public override bool PreferSmoothing
        {
            get {
                return true;
            }
        }
        
        protected override SizeF BaseSize
        {
            get
            {
                return new SizeF(4, 4);
            }
        }
        
        protected override void SetupPath(GraphicsPath path)
        {
            // Stem from (-1,2) up to (-1,-2), then a bowl: the arc box spans x -1..1, y -2..0,
            // starting at 270° (top) and sweeping 180° clockwise via (1,-1) to (0,0).
            path.AddLine(-1, 2, -1, -2);
            path.AddLine(-1, -2, 0, -2);
            path.AddArc(-1, -2, 2, 2, 270, 180);
            path.AddLine(0, 0, -1, 0);
            // GraphicsPath links this to the previous end (-1,0), so the figure returns to (0,0)
            // before the leg runs to (1,2).
            path.AddLine(0, 0, 1, 2);
        }
    }
    
    internal sealed class RisingEdgeGlyph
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
            // Open step: low at y=1 on the left, rises at x=0, high at y=-1 on the right.
            path.AddLines(new PointF[] { new PointF(-1, 1), new PointF(0, 1), new PointF(0, -1), new PointF(1, -1) });
        }
    }
    
    internal sealed class SetGlyph
        : AbstractGlyph
    {
        public override bool PreferSmoothing
        {
            get {
                return true;
            }
        }
        
        protected override SizeF BaseSize
        {
            get
            {
                return new SizeF(4, 4);
            }
        }
        
        protected override void SetupPath(GraphicsPath path)
        {
            path.AddLine(1, -2, 0, -2);
            // A negative sweep runs counter-clockwise from (0,-2) via (-1,-1) to (0,0); the next
            // arc goes clockwise via (1,1) to (0,2), forming an S.
            path.AddArc(-1, -2, 2, 2, 270, -180);
            path.AddArc(-1, 0, 2, 2, 270, 180);
            path.AddLine(0, 2, -1, 2);
        }
    }
}
