/*
 * Declares the callbacks a task configuration model uses to drive its view. Through them the model
 * hands over the POU table model, enables, shows or flags controls chosen by EEditorPosition
 * flags, and moves focus. It also supplies choice lists and time limits, and displays the current
 * setting values.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.TaskConfig;

namespace _3S.ElreVia.TaskEditor.Configuration
{
	/// <summary>
	/// Interface for a listener on a task configuration model</summary>
	internal interface ITaskConfigModelListener
	{
		#region -----+----- methods -----+-----

		void SetTableModel(POUModel tableModel);
		void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
		void SetVisible(EEditorPosition eEditorPosition, bool bVisible);
		void ShowErrorMessage(EEditorPosition eEditorPosition, string stErrorMessage);
		void ShowInfoMessage(EEditorPosition eEditorPosition, string stInfoMessage);

		void SetCursor(Cursor cursor);
		void SetFocus(EEditorPosition position);
		/// <summary>
		/// Focuses a table cell by row and column, separately from SetFocus, which takes an
		/// EEditorPosition flag.
		/// </summary>
		void FocusCell(int iRow, int iCol);

		void SetPriorityRange(int iMinTaskPriority, int iMaxTaskPriority);
		void SetTaskTypes(ICollection<CBTypeItem> colAvailableTaskTypes);
		void SetTaskGroups(ITaskGroup[] taskGroups);
		void ForceTaskGroupDisplayable(string stTaskGroup);
		void SetParentTasks(ICollection<string> colParentTaskNames);
		void SetExternalEvents(ICollection<string> colExternalEventNames);

		void ApplyCycleTimeConstraints(uint uiCycleTimeMin, uint uiCycleTimeMax, uint uiCycleTimeModulo, bool bSupportMicroseconds);
		void ApplyWatchDogConstraints(uint iWatchDogTimeMin, uint iWatchDogTimeMax, bool bSupportExtendedWatchdog, bool bSupportMicroseconds);
		void SetSystemTickMicroseconds(uint uiSystemTickUs);

		void ShowPriority(string stPriority);
		void ShowTaskType(KindOfTask eKindOfTask, bool bExternalWithInterval);
		/// <summary>
		/// The time and its unit arrive as separate strings, matching how the interval undo action
		/// stores them.
		/// </summary>
		void ShowCyclicTaskInterval(string stTime, string stUnit, bool bForceMicrosecondSupport);
		void ShowEvent(string stEvent);
		void ShowExternalEvent(string stExternalEvent);
		void ShowParentApplicationTask(string stParentApplicationTask);
		/// <summary>
		/// Watchdog time, unit and sensitivity are shown together here, while
		/// ShowWatchdogSensitivity and ShowWatchdogEnabled update single parts.
		/// </summary>
		void ShowWatchdogConfiguration(string stTime, string stTimeUnit, string stSensitivity, bool bForceMicrosecondSupport);
		void ShowWatchdogSensitivity(string stSensitivity);
		void ShowWatchdogEnabled(bool bEnabled);
		void ShowTaskGroup(string stTaskGroup);

		#endregion // methods
	}
}
