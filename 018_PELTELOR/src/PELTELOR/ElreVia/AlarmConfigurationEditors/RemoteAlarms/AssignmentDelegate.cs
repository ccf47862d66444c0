namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
	/// <summary>
	/// Assigns a changed value to the remote alarms object.
	/// </summary>
	/// <param name="remoteAlarmsToModify">The remote alarms object to modify.</param>
	/// <param name="valueNode">The node whose value changed.</param>
	/// <param name="value">The value changed.</param>
	internal delegate void AssignmentDelegate(AlarmConfigurationObjects.RemoteAlarms.IRemoteAlarmsObject remoteAlarmsToModify, ValueDiffNode valueNode, object value);
}
