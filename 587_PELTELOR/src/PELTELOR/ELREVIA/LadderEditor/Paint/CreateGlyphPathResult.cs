/*
 * Carries a glyph's path, its occupied rectangle and whether to antialias it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
namespace PELTELOR.ELREVIA.LadderEditor.Paint;

internal class CreateGlyphPathResult
{
	public GraphicsPath Path { get; set; }

	public RectangleF GlyphRect { get; set; }

	public bool PreferSmoothing { get; set; }
}
