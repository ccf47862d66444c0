using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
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
