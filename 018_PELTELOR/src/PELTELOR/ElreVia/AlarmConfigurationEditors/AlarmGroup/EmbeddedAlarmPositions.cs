namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
	/// <summary>
	/// The positions within an alarm's row of the alarm table, the last part of an alarm's editor position (written from
	/// its caller, the alarm group editor's controller; the alarm actions compute an alarm's position with 0 as well).
	/// </summary>
	internal enum EmbeddedAlarmPositions : byte
	{
		Alarm = 0
	}
}
