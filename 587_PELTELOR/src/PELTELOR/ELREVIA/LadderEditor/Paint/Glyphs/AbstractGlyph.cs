using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ELREVIA.LadderEditor.Paint.Glyphs
{
    /// <summary>
    /// Base of the ladder glyphs, declared by no part and written from its callers (the glyphs and GlyphPath): a glyph
    /// draws itself into a box of BaseSize centred on the origin, and CreatePath scales that box, keeping its aspect
    /// ratio, to the largest size that fits the requested rectangle, centred in it.
    /// </summary>
    internal abstract class AbstractGlyph
    {
        public abstract bool PreferSmoothing { get; }

        protected abstract SizeF BaseSize { get; }

        protected abstract void SetupPath(GraphicsPath path);

        /// <summary>
        /// The caller owns the returned path. glyphRect is the part of rect the scaled base box takes.
        /// </summary>
        public GraphicsPath CreatePath(RectangleF rect, out RectangleF glyphRect)
        {
            SizeF baseSize = BaseSize;
            float scale = System.Math.Min(rect.Width / baseSize.Width, rect.Height / baseSize.Height);
            var size = new SizeF(baseSize.Width * scale, baseSize.Height * scale);
            glyphRect = new RectangleF(rect.X + (rect.Width - size.Width) / 2, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height);
            var path = new GraphicsPath();
            SetupPath(path);
            using (var matrix = new Matrix())
            {
                matrix.Translate(glyphRect.X + size.Width / 2, glyphRect.Y + size.Height / 2);
                matrix.Scale(scale, scale);
                path.Transform(matrix);
            }
            return path;
        }
    }
}
