/*
 * Maps command Guids to Windows Forms shortcuts in both directions as arrays, so one command can
 * have several shortcuts and one shortcut several commands; assign and unassign each change one
 * pair.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IShortcutConfiguration
	{
		Shortcut[] GetShortcuts(Guid commandGuid);
		Guid[] GetCommands(Shortcut shortcut);
		void AssignShortcut (Guid commandGuid, Shortcut shortcut);
		void UnassignShortcut (Guid commandGuid, Shortcut shortcut);
	}
}
