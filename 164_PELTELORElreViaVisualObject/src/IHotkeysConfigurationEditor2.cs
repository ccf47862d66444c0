/*
 * Adds a settable read-only mode to the hotkeys configuration editor.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHotkeysConfigurationEditor2: IHotkeysConfigurationEditor
	{
		bool ReadOnly { get; set; }
	}
}
