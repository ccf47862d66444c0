using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Creator interface for elements of type <see cref="PELTELOR.ElreVia.VisualElem.VisualElemEnum.DateRangeSelector"/>.
	/// </summary>
	[ReleasedInterface]
	public interface IDateRangeSelectorCreator : IVisualElemCreator, ISimpleRectangularElementCreator, IAttachedElementSupportingElementCreator, ITimeResolutionElementCreator
	{
	    /// <summary>
		/// Sets the selected font and its color.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="color">The color.</param>
		void SetFont(Font font, Color color);
	}
}
