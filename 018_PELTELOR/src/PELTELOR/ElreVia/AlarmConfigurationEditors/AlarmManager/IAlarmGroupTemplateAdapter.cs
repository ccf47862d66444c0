/*
 * Extends the group adapter with the alarm group template object it wraps.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager
{
	public interface IAlarmGroupTemplateAdapter : IAlarmGroupAdapter
	{
		PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmGroupTemplateObject AlarmGroupTemplateObject { get; }
	}
}
