/*
 * Lists the kinds of value change the alarm manager can apply.
 */
using System;

using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Action
{
	/// <summary>
	/// Actions that modify values.
	/// </summary>
	internal enum ModificationAction
	{
		TaskActive,
		TaskInterval,
		TaskPriority,
		/// <summary>
		/// Numbered 3 here, unlike ConfigurationEntry.ChangeStateToNormal, which is 58.
		/// </summary>
		ChangeStateToNormal,
		AssignInactiveTimestamps,
		StoreOnlyCompletedAlarms
	}
}
