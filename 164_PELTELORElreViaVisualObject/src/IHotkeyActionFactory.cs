/*
 * Creates hotkey actions: a mouse action, or a standard action built from an input action.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHotkeyActionFactory
	{
		IExecuteMouseAction CreateMouseAction();
		IExecuteStandardAction CreateStandardAction(IInputAction inputAction);
	}
}
