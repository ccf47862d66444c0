/*
 * Loads and saves menu, toolbar and shortcut configurations keyed by profile and user, and view
 * startup configurations keyed by profile alone. Each Save takes the same key arguments as its
 * matching Load plus the object to store, so what a Load finds depends on passing the same
 * profile, and user where present. IFrameConfiguration2 adds the file paths for the menu, toolbar
 * and keyboard configurations.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrameConfiguration
	{
		IMenuConfiguration LoadMenuConfiguration (string stProfile, string stUser);
		void SaveMenuConfiguration (string stProfile, string stUser, IMenuConfiguration menuConfiguration);
		IToolbarConfiguration LoadToolbarConfiguration (string stProfile, string stUser);
		void SaveToolbarConfiguration (string stProfile, string stUser, IToolbarConfiguration toolbarConfiguration);
		IShortcutConfiguration LoadShortcutConfiguration (string stProfile, string stUser);
		void SaveShortcutConfiguration (string stProfile, string stUser, IShortcutConfiguration shortcutConfiguration);
		IViewStartupConfiguration LoadViewStartupConfiguration (string stProfile);
		void SaveViewStartupConfiguration (string stProfile, IViewStartupConfiguration viewStartupConfiguration);
	}
}
