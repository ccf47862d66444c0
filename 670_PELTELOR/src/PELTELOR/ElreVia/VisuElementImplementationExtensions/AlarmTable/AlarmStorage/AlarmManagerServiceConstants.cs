namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable.AlarmStorage
{
	/// <summary>
	/// Constants that reflect the structure of protocol messages dedicated to the AlarmManagerService.
	/// </summary>
	internal static class AlarmManagerServiceConstants
	{
		// Commands
		internal const int COMMAND_GET_COUNT = 0x81;
		/// <summary>
		/// Commands are 0x82 and 0x83, following GET_COUNT at 0x81.
		/// </summary>
		internal const ushort COMMAND_GET_ALARMS = 130;
		internal const ushort COMMAND_GET_ALARMS2 = 131;

		// Tags for Reply of "Get alarm count" (MTYPE_HE_REPLY)
		internal const int TAG_APPLICATION_NAME = 1; //optional, but unused
		internal const int TAG_ALARM_GROUPS = 2; //optional, but unused
		internal const int TAG_ALARM_CLASSES = 3; //optional, but unused
		internal const int TAG_PRIORITY = 4;	//optional, but unused
		internal const int TAG_ROW_SPECIFICATION = 5; // optional alarm selector, but unused
		internal const int TAG_ROW_ID = 6; // optional alarm selector, but unused
		/// <summary>
		/// Tag values are only unique within one reply level, so this 1 does not clash with
		/// TAG_APPLICATION_NAME.
		/// </summary>
		internal const int TAG_GET_COUNT_REPLY = 1;

		// Tags for Reply of "Get alarms".
		internal const int TAG_GET_ALARMS_REPLY = 0x82;
		internal const int TAG_GET_ALARMS_ERROR = 1;
		internal const int TAG_GET_ALARMS_ROWS = 2;
		internal const int TAG_GET_ALARMS_ROW_ID = 3;

		// Tags for Reply of "Get alarms 2",
		internal const int TAG_GET_ALARMS2_REPLY = 0x83;
		internal const int TAG_GET_ALARMS2_ALARM = 0x84;
		internal const int TAG_GET_ALARMS2_ALARM_CONSTANT_VALUES = 0x21;
		/// <summary>
		/// Numeric and string latch variables use separate tags, 0x22 and 0x32, so the reader can
		/// pick the decoding.
		/// </summary>
		internal const int TAG_GET_ALARMS2_ALARM_LATCH_VARIABLE = 0x22;
		internal const int TAG_GET_ALARMS2_ALARM_STRING_LATCH_VARIABLE = 0x32;
	}
}
