/*
 * Diff snippet provider for hotkeys, initialized with the provider that reads hotkey
 * configurations from objects.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHotkeysDiffSnippetProvider : IDiffGenericSnippetProvider
	{
		void Initialize(IHotkeysConfigurationProvider provider);
	}
}
