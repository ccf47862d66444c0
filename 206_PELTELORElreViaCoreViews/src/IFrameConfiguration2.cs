/*
 * Adds file path lookups for the menu, toolbar and keyboard configurations, keyed by profile and
 * user like the Load and Save methods they sit beside.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrameConfiguration2 : IFrameConfiguration
	{
		string GetMenuConfigurationFilePath (string stProfile, string stUser);
		string GetToolbarConfigurationFilePath (string stProfile, string stUser);
		string GetKeyboardConfigurationFilePath (string stProfile, string stUser);
	}
}
