/*
 * Adds changing the toolbar's default name, as IPopupMenuItem2 does for popups.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IToolbar2 : IToolbar
	{
		void SetDefaultName (string stDefaultName);
	}
}
