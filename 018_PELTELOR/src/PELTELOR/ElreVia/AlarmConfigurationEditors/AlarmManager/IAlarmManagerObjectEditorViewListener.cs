/*
 * Callbacks the alarm manager view uses to get its page name, icon and control, run standard
 * commands, and read or set the text selection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager
{
	interface IAlarmManagerObjectEditorViewListener
	{
		String PageName { get; }
		Icon Icon { get; }
		Control Control { get; }

		// from IStandardCommands
		void Reload();
		bool CanExecuteStandardCommand(Guid commandGuid);
		void ExecuteStandardCommand(Guid commandGuid);

		// from IWordPosition
		void Select(long nPosition, int nLength);
		void GetSelection(out long nPosition, out int nLength);
	}
}
