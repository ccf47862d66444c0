/*
 * Access rights dialog helper. It is initialized with hotkey group rights, a parent Guid and a
 * property-view flag, reports user management state, and returns entries for the hotkey or
 * property dialog.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using System.Collections;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IInputHelperAccessRightsDialog
	{
        void InitializeForHotkeys(List<IVisuAccessRightHotkeyInfo> nodeGroupsAndRights, Guid ParentGuid, bool FromPropView);
        bool NoUserMgmtConfigured { get; }
        bool ShowErrorProvider { get; }
        List<IVisuAccessRightHotkeyInfo> GetEntriesForHotkeyDialog();
		/// <summary>
		/// Returns an untyped ArrayList, unlike the typed list used for hotkeys.
		/// </summary>
		System.Collections.ArrayList GetEntriesForPropertyDialog();
	}
}
