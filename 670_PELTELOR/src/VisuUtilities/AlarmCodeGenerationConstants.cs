/*
 * Holds the identifier strings that generated alarm code and the code around it must agree on.
 * These cover function block, global variable list, method, property, task and variable names.
 * Because they are matched as plain text, any change here must be made to the matching generated
 * name too.
 */
namespace VisuUtilities
{
	// Note: This has nothing to do with the constants in CmpAlarmConfiguration.
	// It is only used for the (deprecated) active alarms table
	internal static class AlarmCodeGenerationConstants
	{
		public const string ALARM_GROUP_FB = "AlarmGroupFB";
		/// <summary>
		/// This one and the superglobal list below differ only by the "Superglobal" part, so they
		/// must not be mixed up.
		/// </summary>
		public const string ALARM_CONSTANTS_GVL = "__Alm_Constants_GVL";
		public const string ALARM_SUPERGLOBAL_CONSTANTS_GVL = "__Alm_Constants_Superglobal_GVL";
		/// <summary>
		/// These three are member names inside the constants list named above, as their shared
		/// ALARM_CONSTANTS_GVL_ prefix shows.
		/// </summary>
		public const string ALARM_CONSTANTS_GVL_MAX_LATCH_VARIABLES = "MAX_LATCH_VARIABLES";
		public const string ALARM_CONSTANTS_GVL_ALL_ALARM_COUNT = "ALL_ALARM_COUNT";
		public const string ALARM_CONSTANTS_GVL_ALL_ALARMGROUP_COUNT = "ALL_ALARMGROUP_COUNT";
		public const string ALARM_GROUP_COUNT_ALARMS = "COUNT_ALARMS";
		public const string ALARM_GROUP_COUNT_EVENTS = "COUNT_EVENTS";
		/// <summary>
		/// These names use different letter case from one another, so copy each string exactly
		/// rather than retyping it in one style.
		/// </summary>
		public const string ALARM_CONSTANTS_GVL_CHECKSUM = "__alarmConfigChecksum";
		public const string ALARM_CONSTANTS_GVL_OC_LICENSE = "__ALARM_ONLINE_CHANGE_LICENSE";
		public const string ALARM_CONSTANTS_GVL_CHECK_INSTANCE_ALARMS_DURING_COMPILATION = "__checkInstanceAlarmsDuringCompilation";
		public const string ALARM_CALL_AFTER_DOWNLOAD_PRG = "__CallAfterDownload";
		public const string ALARM_CREATE_ALARM_STORAGE_TASK = "CreateAlarmStorageTask";
		public const string ALARM_INIT_STORAGE_TASK_INFO = "InitStorageTaskInfo";
		public const string ALARM_CALL_AFTER_ONLINE_CHANGE_FUN = "__CallAfterOnlineChange";
		public const string ALARM_CALL_AFTER_CONCURRENT_ONLINE_CHANGE_FUN = "__CallAfterConcurrentOnlineChange";
		public const string ALARM_GVL_LICENSING_POU_CHANGES = "__Alm_LicPouChanges";

		public const string ALARM_GROUP_ID = "ALARMGROUP_ID";

		// Names of things that become defined by
		// CmpAlarmHandlingFB
		public const string ALARM_GLOBAL_ACTIVE_ALARMS_STORAGE_INST = "g_ActiveAlarmsStorage";

		// Properties of ActiveAlarmsStorage
		public const string PROP_ACTIVE_ALARMS_STORAGE_FIRST_CYCLE = "g_bFirstCycleAfterOnlineChange";

		// Methods of ActiveAlarmsStorage
		public const string METHOD_CLEAR_TEMPLATE_DICTIONARY = "ClearTemplateDictionary";
		/// <summary>
		/// These are used as names and not called directly, so renaming one needs the same change
		/// on the storage side.
		/// </summary>
		public const string METHOD_STORE_ALARMS = "StoreAlarms";
		public const string METHOD_NOTIFY_REINIT_DONE = "NotifyReinitDone";
		public const string METHOD_NOTIFY_AFTER_CONCURRENT_OC = "NotifyAfterConcurrentOC";

		// Methods of AlarmGroupFB
		public const string ALARM_GROUP_METHOD_INITIALIZE_ALARMS = "InitializeAlarms";
		/// <summary>
		/// These names are kept as plain strings, so a rename of a method of that block is not
		/// caught at build time.
		/// </summary>
		public const string ALARM_GROUP_METHOD_REGISTER_TEMPLATE_INSTANCES = "RegisterTemplateInstances";
		public const string ALARM_GROUP_METHOD_RESET = "Reset";
		public const string ALARM_GROUP_METHOD_FBEXIT = "FB_Exit";
		
		public const string ALARM_STORAGE_TASK_GROUP_NAME_VAR = "stStorageTaskGroupName";
		/// <summary>
		/// Unlike the group methods above, this name has no ALARM_GROUP_METHOD_ prefix.
		/// </summary>
		public const string GET_ALARM_TEMPLATE_CHECKSUM = "GetAlarmGroupTemplateChecksum";
		/// <summary>
		/// This is only the start of a name, not a whole identifier.
		/// </summary>
		public const string VARIABLE_GEN_CHECKSUM_PREFIX = "gen_Checksum";

		public const string ALARM_CONFIG_GLOBAL_INSTANCE_NAME = "g_Inst";
		/// <summary>
		/// This is built by joining strings when the program is compiled, which gives
		/// "g_instWrapper.g_Inst". It repeats the wrapper literal instead of using
		/// ALARM_CONFIG_WRAPPER_INSTANCE, so renaming the wrapper means changing both strings.
		/// </summary>
		public const string ALARM_CONFIG_GLOBAL_INSTANCE = "g_instWrapper." + ALARM_CONFIG_GLOBAL_INSTANCE_NAME;

		public const string ALARM_CONFIG_WRAPPER_INSTANCE = "g_instWrapper";
	}
}
