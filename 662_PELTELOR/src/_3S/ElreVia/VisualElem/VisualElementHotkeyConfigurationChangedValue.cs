/*
 * Names which part of an element's hotkey configuration changed; each alias shares its value with
 * one member above, so a switch may label only one name of each pair.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	public enum VisualElementHotkeyConfigurationChangedValue : int
	{
		[ReleasedEnumMember]
		Keyname = 0,
		[ReleasedEnumMember]
		ModifierAlt = 1,
		[ReleasedEnumMember]
		ModifierShift = 2,
		[ReleasedEnumMember]
		ModifierControl = 3,
		[ReleasedEnumMember]
		RaisedEvents = 4,
		[ReleasedEnumMember]
		AccessRightsFromElem = 5,
		// The visual editor's (661) names of the same changes.
		KeyName = Keyname, AltState = ModifierAlt, ShiftState = ModifierShift, CtrlState = ModifierControl,
		HotkeyEvents = RaisedEvents, AccessRight = AccessRightsFromElem,
	}
}
