namespace VisuUtilities
{
    /// <summary>
    /// Names used in generated alarm code; changing a value changes the identifiers in the
    /// generated code.
    /// </summary>
    internal static class AlarmCodeGenerationConstants
    {
        /// <summary>
        /// Global name of the alarm group FB.
        /// </summary>
        public const string ALARM_GROUP_FB = "AlarmGroupFB";

        /// <summary>
        /// Name of the constants GVL that contains alarm configuration constants such as counts, alarm group ids etc
        /// </summary>
        public const string ALARM_CONSTANTS_GVL = "__Alm_Constants_GVL";

        /// <summary>
        /// Name of the constants GVL that contains alarm configuration constants such as counts, alarm group ids etc. This GVL is generated when all applications are combined
        /// </summary>
        public const string ALARM_SUPERGLOBAL_CONSTANTS_GVL = "__Alm_Constants_Superglobal_GVL";

        /// <summary>
        /// Name if the alarm constants: number of type latch variables (both internal and external)
        /// </summary>
        public const string ALARM_CONSTANTS_GVL_MAX_LATCH_VARIABLES = "MAX_LATCH_VARIABLES";

        /// <summary>
        /// Name if the alarm constants: number of all alarms
        /// </summary>
        public const string ALARM_CONSTANTS_GVL_ALL_ALARM_COUNT = "ALL_ALARM_COUNT";

        /// <summary>
        /// Name if the alarm constants: number of all alarm groups
        /// </summary>
        public const string ALARM_CONSTANTS_GVL_ALL_ALARMGROUP_COUNT = "ALL_ALARMGROUP_COUNT";

        /// <summary>
        /// Name if the alarm constants: number of all alarms in one alrma group
        /// </summary>
        public const string ALARM_GROUP_COUNT_ALARMS = "COUNT_ALARMS";

        /// <summary>
        /// Name if the alarm constants: number of all events in one alrma group
        /// </summary>
        public const string ALARM_GROUP_COUNT_EVENTS = "COUNT_EVENTS";

        /// <summary> Name if the alarm constants: checksum of the project configuration</summary>
        public const string ALARM_CONSTANTS_GVL_CHECKSUM = "__alarmConfigChecksum";

        /// <summary> Name if the alarm constants: checksum of the project configuration while Online Change License Settings</summary>
        public const string ALARM_CONSTANTS_GVL_OC_LICENSE = "__ALARM_ONLINE_CHANGE_LICENSE";

        /// <summary> Name of the variable containing the settings for "Check alarms of all instances during compilation"</summary>
        public const string ALARM_CONSTANTS_GVL_CHECK_INSTANCE_ALARMS_DURING_COMPILATION = "__checkInstanceAlarmsDuringCompilation";

        /// <summary>
        /// Name of the program that handles initialization of a storage task after download.
        /// </summary>
        public const string ALARM_CALL_AFTER_DOWNLOAD_PRG = "__CallAfterDownload";

        /// <summary>
        /// Name of the method that creates storage task
        /// </summary>
        public const string ALARM_CREATE_ALARM_STORAGE_TASK = "CreateAlarmStorageTask";

        /// <summary>
        /// Name of the method that stores the storage task info in cached data
        /// </summary>
        public const string ALARM_INIT_STORAGE_TASK_INFO = "InitStorageTaskInfo";

        /// <summary>
        /// Name of the function that handles initialization of alarm grup FBs after online change.
        /// </summary>
        public const string ALARM_CALL_AFTER_ONLINE_CHANGE_FUN = "__CallAfterOnlineChange";

        /// <summary>
        /// Name of the function that handles initialization of alarm grup FBs after concurrent online change.
        /// </summary>
        public const string ALARM_CALL_AFTER_CONCURRENT_ONLINE_CHANGE_FUN = "__CallAfterConcurrentOnlineChange";

        /// <summary> Name of the global GVL for alarm licensing</summary>
        public const string ALARM_GVL_LICENSING_POU_CHANGES = "__Alm_LicPouChanges";

        /// <summary>
        /// Name of the variable of an alarm group that contains the alarm group ID.
        /// </summary>
        public const string ALARM_GROUP_ID = "ALARMGROUP_ID";

        /// <summary>
        /// Name of the global instance of type <see cref="FB_ActiveAlarmsStorage"/> that is used to store active alarm data
        /// </summary>
        public const string ALARM_GLOBAL_ACTIVE_ALARMS_STORAGE_INST = "g_ActiveAlarmsStorage";

        /// <summary>
        /// Name of the variable of the ActiveAlarmsStorage that indicates whether the first cycle after online change happened.
        /// </summary>
        public const string PROP_ACTIVE_ALARMS_STORAGE_FIRST_CYCLE = "g_bFirstCycleAfterOnlineChange";

        /// <summary>
        /// Name of the method that clears the dictionary with internal texts
        /// </summary>
        public const string METHOD_CLEAR_TEMPLATE_DICTIONARY = "ClearTemplateDictionary";

        /// <summary>
        /// Name of the method that stores the alrams in the file
        /// </summary>
        public const string METHOD_STORE_ALARMS = "StoreAlarms";

        /// <summary>
        /// Name of the method that notifies visu about re-initialisation
        /// </summary>
        public const string METHOD_NOTIFY_REINIT_DONE = "NotifyReinitDone";

        /// <summary>
        /// Name of the method that notifies alarm storage service after a concurrent OC
        /// </summary>
        public const string METHOD_NOTIFY_AFTER_CONCURRENT_OC = "NotifyAfterConcurrentOC";

        /// <summary>
        /// Name of the method that initializes an alarm group. Performs variable<-->alarm association, sets external texts, creates instances of source variables etc.
        /// </summary>
        public const string ALARM_GROUP_METHOD_INITIALIZE_ALARMS = "InitializeAlarms";

        /// <summary>
        /// Name of the method that registers templtae instances in dictionary.
        /// </summary>
        public const string ALARM_GROUP_METHOD_REGISTER_TEMPLATE_INSTANCES = "RegisterTemplateInstances";

        /// <summary>
        /// Name of the method that resets alarm group.
        /// </summary>
        public const string ALARM_GROUP_METHOD_RESET = "Reset";

        /// <summary>
        /// Name of the exit method of an alarm group.
        /// </summary>
        public const string ALARM_GROUP_METHOD_FBEXIT = "FB_Exit";

        /// <summary>
        /// Name of the task group name <see cref="Alarming.IAlarmStorageTaskInfo.TaskGroupName"/>
        /// </summary>
        public const string ALARM_STORAGE_TASK_GROUP_NAME_VAR = "stStorageTaskGroupName";

        /// <summary>
        /// Name of the method that calculates the checksum of an alarm group template.
        /// </summary>
        public const string GET_ALARM_TEMPLATE_CHECKSUM = "GetAlarmGroupTemplateChecksum";

        /// <summary>
        /// Name of the variable referencing the calculated checksum of an alarm group.
        /// </summary>
        public const string VARIABLE_GEN_CHECKSUM_PREFIX = "gen_Checksum";

        /// <summary>
        /// Name of the global instance of the alarm configuration FB
        /// </summary>
        public const string ALARM_CONFIG_GLOBAL_INSTANCE_NAME = "g_Inst";

        /// <summary>
        /// Name of the global instance of the alarm configuration FB that is created inside the wrapper <see cref="ALARM_CONFIG_WRAPPER_INSTANCE"/>
        /// </summary>
        public const string ALARM_CONFIG_GLOBAL_INSTANCE = "g_instWrapper.g_Inst";

        /// <summary>
        /// Name of the global wrapper instance to save instance data across OC
        /// </summary>
        public const string ALARM_CONFIG_WRAPPER_INSTANCE = "g_instWrapper";
    }
}
