/*
 * Adds a flag for whether the view handles context menu keys itself.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ISuppressStandardControlHandling2 : ISuppressStandardControlHandling
	{
		bool HandleContextMenuKeysByView { get; }
	}
}
