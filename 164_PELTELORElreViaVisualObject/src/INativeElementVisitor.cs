using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Visits native elements and gives their descriptions. CurrentElement is the element being
	/// visited.
	/// </summary>
	[ReleasedInterface("VisualObject", null, null)]
	public interface INativeElementVisitor : ITypeNodeVisitor
	{
		/// <summary>
		/// Returns the requirements-listing of a native element
		/// </summary>
		/// <returns>Description or null as element is not a native or the description is not valid</returns>
		/// <param name="elem">Element to querry</param>
		INativeElementDescription GetNativeElementDescription(IVisualElem elem);

		/// <summary>Gets or sets the current element which is under visit</summary>
		IVisualElem CurrentElement { get; set;}
	}
}
