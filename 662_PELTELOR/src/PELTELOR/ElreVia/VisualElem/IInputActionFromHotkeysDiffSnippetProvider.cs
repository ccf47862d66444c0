using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Provides diff generic nodes for input actions with snippets created from hotkeys events.
    /// </summary>
    [ReleasedInterface]
    public interface IInputActionFromHotkeysDiffSnippetProvider : IDiffGenericSnippetProvider
    {
        /// <summary>
        /// Initializes the diff generic provider
        /// with optional hotkeys provider to create the diff generic nodes.
        /// </summary>
        /// <param name="hotkeysProvider">The hotkeys provider.</param>
        void Initialize(object hotkeysProvider);
    }
}
