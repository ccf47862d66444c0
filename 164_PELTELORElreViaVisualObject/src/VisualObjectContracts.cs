// Contracts of the visual object (PELTELOR.ElreVia.VisualObject) that no part declares, written from their callers
// in 164, 666 and 661 (members only where a caller uses them).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The action a hotkey starts (IHotkeyInput.InputAction): a standard input action or the mouse events.
	/// </summary>
	[ReleasedInterface]
	public interface IHotkeyAction
	{
	}

	/// <summary>
	/// A hotkey action that hands mouse events on; code generation gives it a helper input action.
	/// </summary>
	[ReleasedInterface]
	public interface IExecuteMouseAction : IHotkeyAction
	{
		IInputAction CodeGenerationHelp { get; set; }
	}

	/// <summary>
	/// Finds the elements of a visual object that hotkeys may name.
	/// </summary>
	[ReleasedInterface]
	public interface IVisualElementForHotkeysProvider
	{
		IVisualElem GetElementById(IObject obj, int nElementId);
		ICollection<IVisualElem> GetAllElements(IObject obj);
	}
}
