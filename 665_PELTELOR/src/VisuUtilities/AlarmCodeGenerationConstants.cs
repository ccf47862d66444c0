namespace VisuUtilities
{ 
    /// <summary>
    /// CodeGeneration constant names referring to alarm code that is created inside the visualization instance (i.E. __Alarm_Constants_GVL) or for methods e.g. (e.g. NotifyReinitDone)
    /// See feature FENVAVEL-44724 VisuXML - supporting multiple Online Changes.
    /// </summary>
    internal static class AlarmCodeGenerationConstants
    {
        public const string ALARM_GROUP_FB = "AlarmGroupFB";
        public const string ALARM_CONSTANTS_GVL = "__Alm_Constants_GVL";
        public const string ALARM_SUPERGLOBAL_CONSTANTS_GVL = "__Alm_Constants_Superglobal_GVL";
        public const string ALARM_CONSTANTS_GVL_MAX_LATCH_VARIABLES = "MAX_LATCH_VARIABLES";
        public const string ALARM_CONSTANTS_GVL_ALL_ALARM_COUNT = "ALL_ALARM_COUNT";
        public const string ALARM_CONSTANTS_GVL_ALL_ALARMGROUP_COUNT = "ALL_ALARMGROUP_COUNT";
        public const string ALARM_GROUP_COUNT_ALARMS = "COUNT_ALARMS";
        public const string ALARM_GROUP_COUNT_EVENTS = "COUNT_EVENTS";
        public const string ALARM_CONSTANTS_GVL_CHECKSUM = "__alarmConfigChecksum";
        public const string ALARM_CONSTANTS_GVL_OC_LICENSE = "__ALARM_ONLINE_CHANGE_LICENSE";
        public const string ALARM_CONSTANTS_GVL_CHECK_INSTANCE_ALARMS_DURING_COMPILATION = "__checkInstanceAlarmsDuringCompilation";
        /// <summary>
        /// Name of the generated program that must be called after download.
        /// </summary>
        public const string ALARM_CALL_AFTER_DOWNLOAD_PRG = "__CallAfterDownload"; //alarm program to call after download that initializes visu and alarms
        public const string ALARM_CREATE_ALARM_STORAGE_TASK = "CreateAlarmStorageTask";
        public const string ALARM_INIT_STORAGE_TASK_INFO = "InitStorageTaskInfo";
        public const string ALARM_CALL_AFTER_ONLINE_CHANGE_FUN = "__CallAfterOnlineChange";
        public const string ALARM_CALL_AFTER_CONCURRENT_ONLINE_CHANGE_FUN = "__CallAfterConcurrentOnlineChange";
        public const string ALARM_GVL_LICENSING_POU_CHANGES = "__Alm_LicPouChanges"; //Variable

        /// <summary>
        /// Constant whose value the runtime supplies, not the generator.
        /// </summary>
        public const string ALARM_GROUP_ID = "ALARMGROUP_ID"; //id should be set by runtime (constant)

        public const string ALARM_GLOBAL_ACTIVE_ALARMS_STORAGE_INST = "g_ActiveAlarmsStorage";
        public const string PROP_ACTIVE_ALARMS_STORAGE_FIRST_CYCLE = "g_bFirstCycleAfterOnlineChange";
        public const string METHOD_CLEAR_TEMPLATE_DICTIONARY = "ClearTemplateDictionary";
        public const string METHOD_STORE_ALARMS = "StoreAlarms";
        public const string METHOD_NOTIFY_REINIT_DONE = "NotifyReinitDone";
        public const string METHOD_NOTIFY_AFTER_CONCURRENT_OC = "NotifyAfterConcurrentOC"; 

        //special alarm functions
        public const string ALARM_GROUP_METHOD_INITIALIZE_ALARMS = "InitializeAlarms"; //must have the reinit flag
        public const string ALARM_GROUP_METHOD_REGISTER_TEMPLATE_INSTANCES = "RegisterTemplateInstances";
        public const string ALARM_GROUP_METHOD_RESET = "Reset";
        public const string ALARM_GROUP_METHOD_FBEXIT = "FB_Exit";
        public const string ALARM_STORAGE_TASK_GROUP_NAME_VAR = "stStorageTaskGroupName";
        /// <summary>
        /// In case some already compiled projects do not have this method yet we just check whether this method is available in at least one of the alarm configs in the visualization
        /// </summary>
        public const string GET_ALARM_TEMPLATE_CHECKSUM = "GetAlarmGroupTemplateChecksum";

        // Variables
        public const string VARIABLE_GEN_CHECKSUM_PREFIX = "gen_Checksum"; //variable in alarm config for TemplateChecksum

        public const string ALARM_CONFIG_GLOBAL_INSTANCE_NAME = "g_Inst";
        /// <summary>
        /// Always the wrapper instance name followed by the instance name; keep consistent with the
        /// two constants below.
        /// </summary>
        public const string ALARM_CONFIG_GLOBAL_INSTANCE = "g_instWrapper.g_Inst";
        public const string ALARM_CONFIG_WRAPPER_INSTANCE = "g_instWrapper";
    }
}
