/*
 * Turns a named glyph and a target rectangle into a CreateGlyphPathResult. Each public method
 * passes a fixed name and a factory to Create. Create builds the glyph object on first use, stores
 * it in a static map and reuses it for every later request with that name. The path and glyph
 * rectangle come from that glyph's CreatePath for the given rect, and the smoothing flag is copied
 * from the glyph.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using PELTELOR.ELREVIA.LadderEditor.Paint.Glyphs;
namespace PELTELOR.ELREVIA.LadderEditor.Paint;

internal static class GlyphPath
{
	/// <summary>
	/// Holds one glyph instance per name string. Entries are never removed or replaced here, so any
	/// state a glyph holds is shared by every caller that asks for that name.
	/// </summary>
	private static readonly Dictionary<string, AbstractGlyph> s_glyphs = new Dictionary<string, AbstractGlyph>();

	public static CreateGlyphPathResult CreateContact(RectangleF rect)
	{
		return Create("contact", rect, () => new ContactGlyph());
	}

	public static CreateGlyphPathResult CreateCoil(RectangleF rect)
	{
		return Create("coil", rect, () => new CoilGlyph());
	}

	public static CreateGlyphPathResult CreateNegationSlash(RectangleF rect)
	{
		return Create("negationSlash", rect, () => new NegationSlashGlyph());
	}

	public static CreateGlyphPathResult CreateNegationCircle(RectangleF rect)
	{
		return Create("negationCircle", rect, () => new NegationCircleGlyph());
	}

	public static CreateGlyphPathResult CreateRisingEdge(RectangleF rect)
	{
		return Create("risingEdge", rect, () => new RisingEdgeGlyph());
	}

	public static CreateGlyphPathResult CreateFallingEdge(RectangleF rect)
	{
		return Create("fallingEdge", rect, () => new FallingEdgeGlyph());
	}

	public static CreateGlyphPathResult CreateSet(RectangleF rect)
	{
		return Create("set", rect, () => new SetGlyph());
	}

	public static CreateGlyphPathResult CreateReset(RectangleF rect)
	{
		return Create("reset", rect, () => new ResetGlyph());
	}

	public static CreateGlyphPathResult CreateLeftArrow(RectangleF rect)
	{
		return Create("leftArrow", rect, () => new LeftArrowGlyph());
	}

	public static CreateGlyphPathResult CreateRightArrow(RectangleF rect)
	{
		return Create("rightArrow", rect, () => new RightArrowGlyph());
	}

	public static CreateGlyphPathResult CreatePositionPointGlyph(RectangleF rect)
	{
		return Create("positionPointGlyph", rect, () => new PositionPointGlyph());
	}

	public static CreateGlyphPathResult CreatePositionLastGlyph(RectangleF rect)
	{
		return Create("positionLastGlyph", rect, () => new PositionLastGlyph());
	}

	public static CreateGlyphPathResult CreatePositionUpGlyph(RectangleF rect)
	{
		return Create("positionUpGlyph", rect, () => new PositionUpGlyph());
	}

	public static CreateGlyphPathResult CreatePositionDownGlyph(RectangleF rect)
	{
		return Create("positionDownGlyph", rect, () => new PositionDownGlyph());
	}

	public static CreateGlyphPathResult CreateAttentionTriangle(RectangleF rect)
	{
		return Create("attentionTriangle", rect, () => new AttentionTriangleGlyph());
	}

	private static CreateGlyphPathResult Create(string glyphName, RectangleF rect, System.Func<AbstractGlyph> ctor)
	{
		// The factory runs only when the name is absent, so each glyph type is constructed once
		// per name however many rectangles are drawn.
		if (!s_glyphs.TryGetValue(glyphName, out var value))
		{
			value = ctor();
			s_glyphs[glyphName] = value;
		}
		return new CreateGlyphPathResult
		{
			Path = value.CreatePath(rect, out var glyphRect),
			GlyphRect = glyphRect,
			PreferSmoothing = value.PreferSmoothing
		};
	}
}
