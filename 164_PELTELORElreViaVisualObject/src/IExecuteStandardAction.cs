/*
 * Extends the hotkey action contract with an input action that callers can both read and replace.
 */
namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude />
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IExecuteStandardAction : IHotkeyAction
	{
		/// <exclude />
		PELTELOR.ElreVia.VisualElem.IInputAction InputAction
		{
			get;
			set;
		}
	}
}
