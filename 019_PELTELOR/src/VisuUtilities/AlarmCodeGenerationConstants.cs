namespace VisuUtilities
{
    internal static class AlarmCodeGenerationConstants
    {
        #region Constants required for code generation

        // naming for the generated FBs

        public const string ALARM_GROUP_FB = "AlarmGroupFB";


        // naming for the generated GVLs ||  "ST name EXP name" and structure type is used ( for the code generation ) where it is necessary.
        public const string ALARM_CONSTANTS_GVL = "__Alm_Constants_GVL";
        /// <summary>
        /// These names end up as identifiers in generated IEC code and templates, so renaming one
        /// breaks every template that refers to it by text.
        /// </summary>
        public const string ALARM_SUPERGLOBAL_CONSTANTS_GVL = "__Alm_Constants_Superglobal_GVL";
        public const string ALARM_CONSTANTS_GVL_MAX_LATCH_VARIABLES = "MAX_LATCH_VARIABLES";
        public const string ALARM_CONSTANTS_GVL_ALL_ALARM_COUNT = "ALL_ALARM_COUNT";
        public const string ALARM_CONSTANTS_GVL_ALL_ALARMGROUP_COUNT = "ALL_ALARMGROUP_COUNT";
        public const string ALARM_GROUP_COUNT_ALARMS = "COUNT_ALARMS";
        public const string ALARM_GROUP_COUNT_EVENTS = "COUNT_EVENTS";
        /// <summary>
        /// The name carries the "__" prefix like the other generated identifiers, which keeps it
        /// apart from user variable names.
        /// </summary>
        public const string ALARM_CONSTANTS_GVL_CHECKSUM = "__alarmConfigChecksum";
        public const string ALARM_CONSTANTS_GVL_OC_LICENSE = "__ALARM_ONLINE_CHANGE_LICENSE";

        public const string ALARM_CONSTANTS_GVL_CHECK_INSTANCE_ALARMS_DURING_COMPILATION = "__checkInstanceAlarmsDuringCompilation";

        // generated Fbs/Prgs referenced in templates

        public const string ALARM_CALL_AFTER_DOWNLOAD_PRG = "__CallAfterDownload";

        /// <summary>
        /// Templates refer to these POUs by their text name, so the string must match the name the
        /// generator emits exactly.
        /// </summary>
        public const string ALARM_CREATE_ALARM_STORAGE_TASK = "CreateAlarmStorageTask";

        public const string ALARM_INIT_STORAGE_TASK_INFO = "InitStorageTaskInfo";

        public const string ALARM_CALL_AFTER_ONLINE_CHANGE_FUN = "__CallAfterOnlineChange";

        public const string ALARM_CALL_AFTER_CONCURRENT_ONLINE_CHANGE_FUN = "__CallAfterConcurrentOnlineChange";

        public const string ALARM_GVL_LICENSING_POU_CHANGES = "__Alm_LicPouChanges";

        // naming for Variables which has an interface reference generated and referenced in templates

        public const string ALARM_GROUP_ID = "ALARMGROUP_ID"; // lookup of m_vecReferences !

        /// <summary>
        /// Name of the global storage instance that the templates look up, so it has to match
        /// across generator and templates.
        /// </summary>
        public const string ALARM_GLOBAL_ACTIVE_ALARMS_STORAGE_INST = "g_ActiveAlarmsStorage";

        // naming for the properties referenced in templates and generated

        public const string PROP_ACTIVE_ALARMS_STORAGE_FIRST_CYCLE = "g_bFirstCycleAfterOnlineChange";

        // method names of the AlarmConfiguration object referenced in templates

        public const string METHOD_CLEAR_TEMPLATE_DICTIONARY = "ClearTemplateDictionary";

        /// <summary>
        /// These are method names on the AlarmConfiguration object that templates call; a change
        /// here must be made in the templates as well.
        /// </summary>
        public const string METHOD_STORE_ALARMS = "StoreAlarms";

        public const string METHOD_NOTIFY_REINIT_DONE = "NotifyReinitDone";

        public const string METHOD_NOTIFY_AFTER_CONCURRENT_OC = "NotifyAfterConcurrentOC";

        // method names of the generated AlarmGroupFB referenced in templates

        public const string ALARM_GROUP_METHOD_INITIALIZE_ALARMS = "InitializeAlarms";

        /// <summary>
        /// These are methods of the generated AlarmGroupFB (see ALARM_GROUP_FB) that templates call
        /// by name.
        /// </summary>
        public const string ALARM_GROUP_METHOD_REGISTER_TEMPLATE_INSTANCES = "RegisterTemplateInstances";

        public const string ALARM_GROUP_METHOD_RESET = "Reset";

        public const string ALARM_GROUP_METHOD_FBEXIT = "FB_Exit";

        // Others

        public const string ALARM_STORAGE_TASK_GROUP_NAME_VAR = "stStorageTaskGroupName";

        public const string GET_ALARM_TEMPLATE_CHECKSUM = "GetAlarmGroupTemplateChecksum";

        /// <summary>
        /// Prefix that generated checksum variable names begin with.
        /// </summary>
        public const string VARIABLE_GEN_CHECKSUM_PREFIX = "gen_Checksum";

        #endregion Constants required for code generation

        public const string ALARM_CONFIG_GLOBAL_INSTANCE_NAME = "g_Inst";
        /// <summary>
        /// Expands to "g_instWrapper.g_Inst", so it has to stay in step with
        /// ALARM_CONFIG_WRAPPER_INSTANCE and ALARM_CONFIG_GLOBAL_INSTANCE_NAME below.
        /// </summary>
        public const string ALARM_CONFIG_GLOBAL_INSTANCE = "g_instWrapper." + ALARM_CONFIG_GLOBAL_INSTANCE_NAME;
        public const string ALARM_CONFIG_WRAPPER_INSTANCE = "g_instWrapper";
    }
}
