using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Context to receive input action diff generic snippets created from hotkeys and other events.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IInputActionFromHotkeysDiffSnippetContext : IDiffGenericSnippetContext
    {
        /// <summary>
        /// Gets the hotkey id.
        /// </summary>
        long HotkeyId { get; }
    }
}
