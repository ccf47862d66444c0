/*
 * Adds a settable list of group access rights to a hotkey input.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHotkeyInput2 : IHotkeyInput
	{
		List<IVisuAccessRightHotkeyInfo> AccessRights { get; set; }
	}
}
