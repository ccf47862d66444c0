/*
 * Describes a key by its canonical name, its modifiers, and whether it reacts to key down.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHotkey
	{
		HotkeyModifiers Modifiers { get; set; }
		bool ReactToKeyDown { get; set; }
		string CanonicalKeyName { get; set; }
	}
}
