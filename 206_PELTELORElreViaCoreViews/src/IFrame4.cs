/*
 * Adds a ViewClosing event of the same handler type as ViewOpening, as a counterpart to
 * ViewClosed.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame4 : IFrame3
	{
		event ViewCancelEventHandler ViewClosing;
	}
}
