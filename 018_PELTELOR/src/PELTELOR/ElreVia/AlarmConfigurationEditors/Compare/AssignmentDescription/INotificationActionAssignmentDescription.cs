/*
 * Assignment description that addresses a notification action by integer index.
 */
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	interface INotificationActionAssignmentDescription : IAssignmentDescription
	{
		int Index { get; }
	}
}
