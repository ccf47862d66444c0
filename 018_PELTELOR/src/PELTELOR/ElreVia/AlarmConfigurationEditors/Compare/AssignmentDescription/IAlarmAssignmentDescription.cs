/*
 * Assignment description that identifies its alarm by an integer index.
 */
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	interface IAlarmAssignmentDescription : IAssignmentDescription
	{
		int Index { get; }
	}
}
