/*
 * Identifies the export dialog's controls and areas, so that errors and enabling can target them.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Export
{
	public enum EditorPosition
	{
		Undefined = 0,

		Ok = 1,
		ExportFile = 2,
		ExportRange = 3,
		TimestampFrom = 4,
		TimestampTo = 5,
		Language = 6,
		RealFormat = 7,
		DateFormat = 8,
		TimeFormat = 9,
		FormattingOptions = 10,
		LocalTime = 11
	}
}
