// Written from its callers (the generated visualization (671), the visual object (666), the visual editor (661) and the
// trace's compare nodes (663)), declared by no part.
namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>A font description that carries font styles its font style does not hold (regular, anti-aliasing).</summary>
	public interface IAdditionalFontStyle
	{
		PELTELOR.ElreVia.VisualPaintCommands.FontStyleFlags AdditionalFontStyle { get; }
	}
}
