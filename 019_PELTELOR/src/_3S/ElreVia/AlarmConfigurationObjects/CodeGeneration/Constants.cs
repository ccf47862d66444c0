namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal static class Constants
    {
        #region namespaces / paths / UITLS Namespace

        /// <summary>
        /// the default namespace of all alarmconfiguration objects
        /// </summary>
        internal const string NAMESPACE = "AlarmManager.";

        /// <summary>
        /// the namespace of the string utilities library of the elrevia runtime.
        /// </summary>
        internal const string STRING_UITLS_NAMESPACE = "AlarmManager.Stu.";

        #endregion // namespaces / paths / UITLS Namespace

        /// <summary>
        /// Every generated identifier begins with "__Alm_", which keeps it apart from user names;
        /// generated enums use "Alm_" instead.
        /// </summary>
        internal const string GEN_IDENTIFIER_PREFIX = "__Alm_";

        internal const string GEN_ENUM_PREFIX = "Alm_";

        internal const string ALARM_ID_TYPE = "ALARM_ID";

        /// <summary>
        /// Built from GEN_IDENTIFIER_PREFIX plus a second underscore and "AlarmConfiguration".
        /// </summary>
        internal const string ALARM_CONFIG_NAME_GENERATED = "__Alm__AlarmConfiguration";

        // placeholders for the alarmtexts in generated code

        internal const string PLACEHOLDER_ALARM = "ALARM";

        /// <summary>
        /// Placeholder tokens that stand in alarm texts and are filled in by the generated code.
        /// </summary>
        internal const string PLACEHOLDER_STATE = "STATE";

        #region iec FBs

        internal const string ALARM_SYNC_GLOBALS = "AlarmSyncGlobals";

        #endregion // iec FBs

        internal const string ALARM_HANDLER_INST = "g_AlarmHandler_Inst";

        /// <summary>
        /// Name of the interface used in generated code; the trailing "3" is part of that name.
        /// </summary>
        internal const string IALARMCLASS = "IAlarmClass3";

        /// <summary>
        /// OnlineChange slot initialization for Alarm configuration
        /// </summary>
        internal const int ONLINE_CHANGE_INIT_SLOT_ALARMCONFIG = 1000;

        /// <summary>
        /// OnlineChange slot initialization for Alarm classes
        /// </summary>
        internal const int ONLINE_CHANGE_INIT_SLOT_ALARMCLASS = 999;

        /// <summary>
        /// OnlineChange slot checking whether license issues occur
        /// </summary>
        internal const int ONLINE_CHANGE_LICENSE_CHECK_SLOT_ALARMCONFIG = 1000;
    }

    internal enum EKindOfLiteral
    {
        Bool,
        Numeric
    }
}
