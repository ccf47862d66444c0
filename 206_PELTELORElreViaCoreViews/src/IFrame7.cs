/*
 * Adds resetting the window layout and access to the frame configuration, which loads and saves
 * menus, toolbars, shortcuts and view startup settings.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame7 : IFrame6
	{
		void ResetWindowLayout ();
		IFrameConfiguration Configuration { get; }
	}
}
