/*
 * Declares a pin group that can be collapsed, with an event raised when its state toggles and a
 * flag telling whether collapsing is enabled.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	internal interface ICollapsiblePinGroup {
		event EventHandler<BoxPinGroupEventArgs> StateToggled;
		void SetState(GroupState state);
		void ToggleState();
		Boolean CollapseEnabled { get; }
	}
}
