namespace VisuUtilities
{
	// These constants are values we added manually
	// Note: This has nothing to do with the constants in CmpAlarmConfiguration.
	// It is only used for the (deprecated) active alarms table
	internal static class AlarmConstants
	{
		// Internal default value.
		// Vision will fill one more row.
		// a latch variable value of '0' means not set 
		public const int ALARM_GROUP_DEFAULT_LATCH_VARIABLES_COUNT = 2;
	}
}
