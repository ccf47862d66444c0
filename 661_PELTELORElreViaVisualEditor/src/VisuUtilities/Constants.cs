/*
 * Gathers string and numeric constants for alarm code generation, attribute names and values, CSS
 * generic font families, IEC structure and member names, sort keys, vendor ids and font counts.
 * All are compile-time literals, so a changed value reaches its uses in this assembly only after a
 * rebuild.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace VisuUtilities
{
    /// <summary>
    /// Names of the alarm group function block, the constant GVLs and their variables, and the
    /// methods and programs named for download and online change.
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
        public const string VARIABLE_GEN_CHECKSUM_PREFIX = "gen_Checksum";
        public const string ALARM_CONFIG_GLOBAL_INSTANCE_NAME = "g_Inst";
        /// <summary>
        /// This is ALARM_CONFIG_WRAPPER_INSTANCE, a dot and ALARM_CONFIG_GLOBAL_INSTANCE_NAME
        /// written out as one literal ("g_instWrapper" + "." + "g_Inst"), so renaming either part
        /// means editing this string too.
        /// </summary>
        public const string ALARM_CONFIG_GLOBAL_INSTANCE = "g_instWrapper.g_Inst";
        public const string ALARM_CONFIG_WRAPPER_INSTANCE = "g_instWrapper";
    }

    internal static class AlarmConstants
    {
        public const int ALARM_GROUP_DEFAULT_LATCH_VARIABLES_COUNT = 2;
    }

    internal static class AttributeValues
    {
        internal static class AssignDestination
        {
            public const string Update = "Update";
        }

        internal static class EditorType
        {
            public const string Color = "Color";
        }
    }

    internal static class Attributes
    {
        public const string EditorType = "EditorType";
        public const string DefinedInHierarchicalInterface = "DefinedInHierarchicalInterface";
        /// <summary>
        /// The string is spelled with a lower-case d ("Assigndestination"), unlike the nested
        /// AttributeValues.AssignDestination class name, so use the constant rather than retyping
        /// the name.
        /// </summary>
        public const string Assigndestination = "Assigndestination";
        public const string ExpressionAllowed = "ExpressionAllowed";
        public const string ConstantOrExpression = "ConstantOrExpression";
        public const string UseTextListLocalization = "UseTextListLocalization";
        public const string Visible = "Visible";
        public const string VariableNameToGenerate = "VariableNameToGenerate";
        public const string Html5ControlEditorType = "Html5ControlEditorType";
        /// <summary>
        /// These two join an attribute name and a value with a dot; for example, EditorType + "." +
        /// "Text" gives "EditorType.Text".
        /// </summary>
        public const string EditorTypeText = "EditorType.Text";
        public const string EditorTypeArrayRange = "EditorType.ArrayRange";

        internal static class Boolean
        {
            /// <summary>
            /// These match the text of bool.ToString() and Boolean.TrueString and FalseString, so a
            /// formatted bool compares equal to them ordinally.
            /// </summary>
            public const string True = "True";
            public const string False = "False";
        }
    }

    /// <summary>Generic CSS font families.</summary>
    internal static class CSS_FontFamily
    {
        /// <summary>
        /// Standard CSS generic family keywords, written in lower case with hyphens as CSS spells
        /// them.
        /// </summary>
        public const string SERIF = "serif";
        public const string SANS_SERIF = "sans-serif";
        public const string MONOSPACE = "monospace";
        public const string SYSTEM_UI = "system-ui";
        public const string UI_SERIF = "ui-serif";
        public const string UI_SANS_SERIF = "ui-sans-serif";
        public const string UI_MONOSPACE = "ui-monospace";
    }

    internal static class CodeGenerationVariables
    {
        public const string Container = "Container";
        public const string Visu = "Visu";
    }

    internal static class IecStructureNames
    {
        public const string Font = "VisuStructFont";
        public const string VisuFbComboboxArray = "VisuFbComboBoxArray";
        public const string VisuFbElemTable = "VisuFbElemTable";
    }

    internal static class IecVisualElemMemberConstants
    {
        /// <summary>
        /// StaticPositionAngle below is the dotted path formed from m_StaticPosition and the
        /// StaticAngle member: "m_StaticPosition" + "." + "m_iAngle".
        /// </summary>
        public const string InputHandler = "m_pInputHandler";
        public const string FrameReferences = "m_References";
        public const string StaticAngle = "m_iAngle";
        public const string StaticPositionAngle = "m_StaticPosition.m_iAngle";
        public const string ForwardInputs = "ForwardInputs";
    }

    internal static class LicensingConstants
    {
        public const int SPECIAL_CONTROL_TAGS = 100;
    }

    /// <summary>
    /// The fields are static readonly, so only a static initializer or static constructor of this
    /// class can assign them.
    /// </summary>
    public static class TypeArrays
    {
        internal static readonly TypeClass[] s_TimeDateTypes;
        internal static readonly Enums.AdditionalTimeTypes[] s_AdditionalTimeTypes;
    }

    internal static class TypeNodeSortFlags
    {
        /// <summary>
        /// Compared numerically, the element name key (10) sorts before the element type key (20),
        /// which sorts before frame references (80).
        /// </summary>
        public const int SORT_FLAG_ELEMENT_NAME = 10;
        public const int SORT_FLAG_ELEMENT_TYPE = 20;
        public const int SORT_FLAG_FRAME_REFERENCES = 80;
    }

    internal static class VendorNameConstants
    {
        /// <summary>
        /// Two vendor identifiers, the current default and an older one, both kept as lower-case
        /// strings.
        /// </summary>
        public const string DEFAULT_VENDOR_ID = "elrevia";
        public const string OLD_VENDOR_ID = "cyvitro software solutions gmbh";
    }

    internal static class VisualObjectConstants
    {
        /// <summary>
        /// INITIAL_NUMBER_OF_FONTROWS (4) is smaller than TOTAL_NUMBER_OF_FONTS (10).
        /// </summary>
        internal const int TOTAL_NUMBER_OF_FONTS = 10;
        internal const int INITIAL_NUMBER_OF_FONTROWS = 4;
    }
}
