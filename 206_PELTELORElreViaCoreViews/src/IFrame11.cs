/*
 * Adds getting and setting a view's floating rectangle, where the inner flag selects which of two
 * rectangles of that view is meant.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame11 : IFrame10
	{
		Rectangle GetFloatingRectangle (IView view, bool inner);
		void SetFloatingRectangle (IView view, Rectangle rect, bool inner);
	}
}
