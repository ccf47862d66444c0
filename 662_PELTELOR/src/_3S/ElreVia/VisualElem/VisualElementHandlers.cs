using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.VisualElem
{
	/// <summary>
	/// Handler for changes of a visual element.
	/// </summary>
	[ReleasedDelegate]
	public delegate void VisualElementChangedHandler(object sender, VisualElementChangedEventArgs e);

	/// <summary>
	/// Handler for changes of the hotkey configuration of a visual element.
	/// </summary>
	[ReleasedDelegate]
	public delegate void VisualElementHotkeyConfigurationChangedEventHandler(object sender, VisualElementHotkeyConfigurationChangedEventArgs e);
}
