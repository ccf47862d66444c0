/*
 * Binds a hotkey to an action and an element id, and is identified by a read-only id.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHotkeyInput : IGenericObject
	{
		long Id { get; }
		IHotkey Hotkey { get; }
		IHotkeyAction InputAction { get; set; }
		int ElementId { get; set; }
	}
}
