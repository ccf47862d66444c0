/*
 * Common base of menu items that exposes only the parent item, linking the items into a tree.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IMenuItemBase
	{
		IMenuItemBase Parent { get; }
	}
}
