/*
 * Exposes the storage that stores and restores splitter parameters of views with movable
 * splitters.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame14 : IFrame13
	{
		IMovableSplitterStorage MovableSplitterStorage { get; }
	}
}
