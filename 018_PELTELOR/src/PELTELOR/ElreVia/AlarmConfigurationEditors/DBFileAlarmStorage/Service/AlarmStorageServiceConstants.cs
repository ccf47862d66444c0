/*
 * Command codes and tag numbers for requests to the alarm storage service and for its results.
 */
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Service
{
	internal static class AlarmStorageServiceConstants
	{
		// command
		internal const int COMMAND_GET_MIN_MAX_TIMESTAMPS = 132;
		/// <summary>
		/// Typed as UInt16, while the other command code is an int.
		/// </summary>
		internal const UInt16 COMMAND_GET_ALARMS3 = 133;

		// parameter tags
		internal const int TAG_APPLICATION_NAME = 1;
		/// <summary>
		/// Parameter tags and result tags are grouped separately, so a value may repeat across the
		/// two groups.
		/// </summary>
		internal const int TAG_GET_ALARMS3_PARAMETER	= 7;
		internal const int TAG_GET_ALARMS3_GLOBAL_PARAMETER= 8;

		// result tags
		internal const int TAG_ERROR = 1;
		internal const int TAG_MIN_MAX_TIMESTAMPS = 35;
		internal const int TAG_GET_ALARMS3_RESULT = 36;
		internal const int TAG_GET_ALARMS3_ALARM = 132;
		internal const int TAG_GET_ALARMS3_ALARM_CONSTANT_VALUES = 33;
		internal const int TAG_GET_ALARMS3_ALARM_LATCH_VARIABLE	= 34;
		internal const int TAG_GET_ALARMS2_ALARM_STRING_LATCH_VARIABLE =  50;
		internal const int TAG_GET_ALARMS3_ALARM_OFFSET	= 51;
	}
}
