/*
 * Holds the identifier strings used when generating alarm code. They name the alarm group function
 * block, the constant global variable lists and the constants inside them, and generated programs,
 * methods and functions. They also name global instances and give a prefix for generated checksum
 * variables. A second class holds the default number of latch variables for a new alarm group.
 */
namespace VisuUtilities
{
    internal static class AlarmCodeGenerationConstants
    {
        public const string ALARM_GROUP_FB = "AlarmGroupFB";
        public const string ALARM_CONSTANTS_GVL = "__Alm_Constants_GVL";
        public const string ALARM_SUPERGLOBAL_CONSTANTS_GVL = "__Alm_Constants_Superglobal_GVL";
        /// <summary>
        /// These three names, and the checksum and license names below, are members of the
        /// constants lists named just above.
        /// </summary>
        public const string ALARM_CONSTANTS_GVL_MAX_LATCH_VARIABLES = "MAX_LATCH_VARIABLES";
        public const string ALARM_CONSTANTS_GVL_ALL_ALARM_COUNT = "ALL_ALARM_COUNT";
        public const string ALARM_CONSTANTS_GVL_ALL_ALARMGROUP_COUNT = "ALL_ALARMGROUP_COUNT";
        public const string ALARM_GROUP_COUNT_ALARMS = "COUNT_ALARMS";
        public const string ALARM_GROUP_COUNT_EVENTS = "COUNT_EVENTS";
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
        public const string ALARM_GLOBAL_ACTIVE_ALARMS_STORAGE_INST = "g_ActiveAlarmsStorage";

        public const string PROP_ACTIVE_ALARMS_STORAGE_FIRST_CYCLE = "g_bFirstCycleAfterOnlineChange";

        public const string METHOD_CLEAR_TEMPLATE_DICTIONARY = "ClearTemplateDictionary";
        public const string METHOD_STORE_ALARMS = "StoreAlarms";
        public const string METHOD_NOTIFY_REINIT_DONE = "NotifyReinitDone";
        public const string METHOD_NOTIFY_AFTER_CONCURRENT_OC = "NotifyAfterConcurrentOC";
        public const string ALARM_GROUP_METHOD_INITIALIZE_ALARMS = "InitializeAlarms";
        public const string ALARM_GROUP_METHOD_REGISTER_TEMPLATE_INSTANCES = "RegisterTemplateInstances";
        public const string ALARM_GROUP_METHOD_RESET = "Reset";
        public const string ALARM_GROUP_METHOD_FBEXIT = "FB_Exit";

        public const string ALARM_STORAGE_TASK_GROUP_NAME_VAR = "stStorageTaskGroupName";
        public const string GET_ALARM_TEMPLATE_CHECKSUM = "GetAlarmGroupTemplateChecksum";
        /// <summary>
        /// A prefix, so the generated variable names begin with this text.
        /// </summary>
        public const string VARIABLE_GEN_CHECKSUM_PREFIX = "gen_Checksum";
        public const string ALARM_CONFIG_GLOBAL_INSTANCE_NAME = "g_Inst";
        /// <summary>
        /// Built at compile time by joining the wrapper name, a dot and the instance name, giving
        /// g_instWrapper.g_Inst; the wrapper literal is written here and in the next constant, so a
        /// change to it must be made in both places.
        /// </summary>
        public const string ALARM_CONFIG_GLOBAL_INSTANCE = "g_instWrapper" + "." + ALARM_CONFIG_GLOBAL_INSTANCE_NAME;
        public const string ALARM_CONFIG_WRAPPER_INSTANCE = "g_instWrapper";
    }
    internal static class AlarmConstants
    {
        /// <summary>
        /// A new alarm group starts with 2 latch variables.
        /// </summary>
        public const int ALARM_GROUP_DEFAULT_LATCH_VARIABLES_COUNT = 2;
    }
}
