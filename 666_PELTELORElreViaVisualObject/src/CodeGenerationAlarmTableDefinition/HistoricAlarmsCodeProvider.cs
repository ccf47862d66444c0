/*
 * Base for code providers that record, once at construction, whether historic alarms are
 * supported.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
	internal abstract class HistoricAlarmsCodeProvider
	{
		protected bool _bSupportsHistoricAlarms;

		internal HistoricAlarmsCodeProvider(bool bSupportsHistoricAlarms)
		{
			_bSupportsHistoricAlarms = bSupportsHistoricAlarms;
		}


	}
}
