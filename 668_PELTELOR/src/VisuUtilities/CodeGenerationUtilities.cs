using System.Diagnostics.CodeAnalysis;


namespace VisuUtilities
{
    /// <summary>
    /// Vendor identifiers.
    /// </summary>
    internal static class VendorNameConstants
    {
        public const string DEFAULT_VENDOR_ID = "elrevia";
        /// <summary>
        /// A second vendor id, kept next to the default one.
        /// </summary>
        public const string OLD_VENDOR_ID = "3s-smart software solutions gmbh";
    }

    /// <summary>
    /// Constants that identify some member names from the CAA.VisualElement library that
    /// are referenced explicitly by the framework during code generation.
    /// </summary>
    internal static class IecVisualElemMemberConstants
    {
        public const string InputHandler = "m_pInputHandler";
        public const string FrameReferences = "m_References";
        public const string StaticAngle = "m_iAngle";
        /// <summary>
        /// Path to a member inside a nested structure, so it has to stay in step with the library's
        /// structure layout.
        /// </summary>
        public const string StaticPositionAngle = "m_StaticPosition.m_iAngle";
        public const string ForwardInputs = "ForwardInputs";
    }

    /// <summary>
    /// Constant names of variables within the generated code for the Visualization.
    /// </summary>
    internal static class CodeGenerationVariables
    {
        /// <summary>
        /// Name of the root instance variable within the generated code.
        /// </summary>
        public const string Container = "Container";
        public const string Visu = "Visu";
    }

    /// <summary>
    /// IEC names of the structures that are contained in the CmpCAAVisElemTypes.lib and are used as constant
    /// storage within Visualization.
    /// </summary>
    internal static class IecStructureNames
    {
        public const string Font = "VisuStructFont";
        public const string VisuFbComboboxArray = "VisuFbComboBoxArray";
        public const string VisuFbElemTable = "VisuFbElemTable";
    }

    /// <summary>
    /// Names of attributes used during code generation.
    /// </summary>
    internal static class Attributes
    {
        /// <summary>
        /// Attribute that determines the editor type.
        /// </summary>
        public const string EditorType = "EditorType";
        public const string DefinedInHierarchicalInterface = "DefinedInHierarchicalInterface";
        public const string Assigndestination = "Assigndestination";
        public const string ExpressionAllowed = "ExpressionAllowed";
        public const string ConstantOrExpression = "ConstantOrExpression";
        public const string UseTextListLocalization = "UseTextListLocalization";
        public const string Visible = "Visible";
        public const string VariableNameToGenerate = "VariableNameToGenerate";
        public const string Html5ControlEditorType = "Html5ControlEditorType";
        /// <summary>
        /// Dotted values that join the EditorType attribute name with one of its values.
        /// </summary>
        public const string EditorTypeText = "EditorType.Text";
        public const string EditorTypeArrayRange = "EditorType.ArrayRange";

        /// <summary>
        /// Represents a <see cref="bool"/> value with the strings 'True' or 'False'.
        /// </summary>
        internal static class Boolean
        {
            public const string True = "True";
            public const string False = "False";
        }
    }

    /// <summary>
    /// Select valid values for the Html5Control Editor type of the corresponding attribute
    /// of the parametrizable classes.
    /// </summary>
    internal static class AttributeValues
    {
        internal static class EditorType
        {
            public const string Color = "Color";
        }

        /// <summary>
        /// Assigndestination indicates via which communication pattern the target code should expect user inputs
        /// and forward communication about the value to the runtime PLC.
        /// </summary>
        internal static class AssignDestination
        {
            public const string Update = "Update";
        }
    }

    /// <summary>
    /// Public class whose arrays are internal, so only this assembly can use them.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
    public static class TypeArrays
    {
        /// <summary>
        /// Type classes allowed for time and date values. The order in the array may matter to its
        /// users.
        /// </summary>
        internal static readonly PELTELOR.ElreVia.Core.LanguageModel.TypeClass[] s_TimeDateTypes = { PELTELOR.ElreVia.Core.LanguageModel.TypeClass.STRING, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.BOOL, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.REAL, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LREAL, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.BYTE, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.WORD, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DWORD, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LWORD, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.SINT, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.USINT, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.INT, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LINT, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UINT, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.ULINT };
        /// <summary>
        /// Time and date types that are not part of the TypeClass array above.
        /// </summary>
        internal static readonly Enums.AdditionalTimeTypes[] s_AdditionalTimeTypes = { Enums.AdditionalTimeTypes.TIME, Enums.AdditionalTimeTypes.LTIME, Enums.AdditionalTimeTypes.DATE, Enums.AdditionalTimeTypes.TOD, Enums.AdditionalTimeTypes.LTOD, Enums.AdditionalTimeTypes.DT, Enums.AdditionalTimeTypes.LDT };
    }

    /// <summary>
    /// Constants for sorting of visualization nodes.
    /// </summary>
    internal static class TypeNodeSortFlags
    {
        /// <summary>
        /// Sort keys spaced apart, which leaves room for new keys between them.
        /// </summary>
        public const int SORT_FLAG_ELEMENT_NAME = 10;
        public const int SORT_FLAG_ELEMENT_TYPE = 20;
        public const int SORT_FLAG_FRAME_REFERENCES = 80;
    }

    /// <summary>
    /// Constants for alarm code generation.
    /// </summary>
    internal static class AlarmCodeGenerationConstants
    {
        /// <summary>
        /// This constants identifies the Alarmgroup-Library functionblock as such.
        /// </summary>
        public const string ALARM_GROUP_FB = "AlarmGroupFB";

        /// <summary>
        /// Defines a name for the generated global variable list for constants.
        /// </summary>
        public const string ALARM_CONSTANTS_GVL = "__Alm_Constants_GVL";

        /// <summary>
        /// Defines a name for the generated super global variable list for constants.
        /// </summary>
        public const string ALARM_SUPERGLOBAL_CONSTANTS_GVL = "__Alm_Constants_Superglobal_GVL";

        /// <summary>
        /// Defines a name for the constant that contains the maximum count of latch variables.
        /// </summary>
        public const string ALARM_CONSTANTS_GVL_MAX_LATCH_VARIABLES = "MAX_LATCH_VARIABLES";

        /// <summary>
        /// Defines a name for the constant that contains the total count of all alarms.
        /// </summary>
        public const string ALARM_CONSTANTS_GVL_ALL_ALARM_COUNT = "ALL_ALARM_COUNT";

        /// <summary>
        /// Defines a name for the constant that contains the total count of all groups.
        /// </summary>
        public const string ALARM_CONSTANTS_GVL_ALL_ALARMGROUP_COUNT = "ALL_ALARMGROUP_COUNT";

        /// <summary>
        /// Defines the name of the alarm group constant for the count of alarm template usages
        /// </summary>
        public const string ALARM_GROUP_COUNT_ALARMS = "COUNT_ALARMS";

        /// <summary>
        /// Defines the name of the alarm group constant for the count of events
        /// </summary>
        public const string ALARM_GROUP_COUNT_EVENTS = "COUNT_EVENTS";

        /// <summary>
        /// Defines a name for a variables that contains alarm and trace config changes checksum.
        /// </summary>
        public const string ALARM_CONSTANTS_GVL_CHECKSUM = "__alarmConfigChecksum";

        /// <summary>
        /// Variable defining the online change license for 'Alarm Management'
        /// </summary>
        public const string ALARM_CONSTANTS_GVL_OC_LICENSE = "__ALARM_ONLINE_CHANGE_LICENSE";

        /// <summary>
        /// Variable which definies if it is necessary to check the alarm configuration during compilation
        /// </summary>
        public const string ALARM_CONSTANTS_GVL_CHECK_INSTANCE_ALARMS_DURING_COMPILATION = "__checkInstanceAlarmsDuringCompilation";

        /// <summary>
        /// Defines a name for the PRG which should be executed after the project has
        /// been downloaded to a specific target.
        /// </summary>
        public const string ALARM_CALL_AFTER_DOWNLOAD_PRG = "__CallAfterDownload";

        /// <summary>
        /// Defines the name of the CreateAlarmStorageTask FB.
        /// </summary>
        public const string ALARM_CREATE_ALARM_STORAGE_TASK = "CreateAlarmStorageTask";

        /// <summary>
        /// This constants defines the name of the FB which creates the storage and priority information about the used storage task.
        /// </summary>
        public const string ALARM_INIT_STORAGE_TASK_INFO = "InitStorageTaskInfo";

        /// <summary>
        /// Defines a name for the function that should be executed after online change is
        /// performed successfully without AWL changes.
        /// </summary>
        public const string ALARM_CALL_AFTER_ONLINE_CHANGE_FUN = "__CallAfterOnlineChange";

        /// <summary>
        /// Defines a name for the function that can be executed after online change is
        /// performed successfully with AWL (concurrent) changes.
        /// </summary>
        public const string ALARM_CALL_AFTER_CONCURRENT_ONLINE_CHANGE_FUN = "__CallAfterConcurrentOnlineChange";

        /// <summary>
        /// Name of the generated list that tracks POU changes for alarm licensing.
        /// </summary>
        public const string ALARM_GVL_LICENSING_POU_CHANGES = "__Alm_LicPouChanges";

        /// <summary>
        /// Alarmgroup id generation variable and constant name.
        /// </summary>
        public const string ALARM_GROUP_ID = "ALARMGROUP_ID";

        /// <summary>
        /// Constant defining the instance string to the global alarm configuration variable
        /// </summary>
        public const string ALARM_CONFIG_GLOBAL_INSTANCE_NAME = "g_Inst";

        /// <summary>
        ///  Constant defining the instance string to the global alarm configuration variable
        /// </summary>
        public const string ALARM_CONFIG_GLOBAL_INSTANCE = "g_instWrapper.g_Inst";

        /// <summary>
        /// Constant defining the instance string to the global alarm configuration variable
        /// </summary>
        public const string ALARM_CONFIG_WRAPPER_INSTANCE = "g_instWrapper";

        /// <summary>
        /// Defines the name of the member in which the global alarm storage variable is referenced.
        /// </summary>
        public const string ALARM_GLOBAL_ACTIVE_ALARMS_STORAGE_INST = "g_ActiveAlarmsStorage";

        /// <summary>
        /// Defines the name of the property that indicates whether the first cycle after
        /// an online change was already performed.
        /// </summary>
        public const string PROP_ACTIVE_ALARMS_STORAGE_FIRST_CYCLE = "g_bFirstCycleAfterOnlineChange";


        /// <summary>
        /// Constant that defines the clear template changes method on alarm group instance object.
        /// </summary>
        public const string METHOD_CLEAR_TEMPLATE_DICTIONARY = "ClearTemplateDictionary";

        /// <summary>
        ///  Constant that defines the store alarms method on alarm group instance object.
        /// </summary>
        public const string METHOD_STORE_ALARMS = "StoreAlarms";

        /// <summary>
        /// Constant that defines the notify alarm configuration changes done
        /// method on alarm diagnosis instance object.
        /// </summary>
        public const string METHOD_NOTIFY_REINIT_DONE = "NotifyReinitDone";

        /// <summary>
        /// Constant that defines the notify after concurrent online change method 
        /// on alarm diagnosis instance object.
        /// </summary>
        public const string METHOD_NOTIFY_AFTER_CONCURRENT_OC = "NotifyAfterConcurrentOC";


        /// <summary>
        /// Defines method to initialize alarm configuration structure.
        /// </summary>
        public const string ALARM_GROUP_METHOD_INITIALIZE_ALARMS = "InitializeAlarms";

        /// <summary>
        /// Defines method to register alarm group template usages by group template id.
        /// </summary>
        public const string ALARM_GROUP_METHOD_REGISTER_TEMPLATE_INSTANCES = "RegisterTemplateInstances";

        /// <summary>
        /// Defines method Reset of alarm group instance object.
        /// </summary>
        public const string ALARM_GROUP_METHOD_RESET = "Reset";

        /// <summary>
        /// Constant that defines the FB exit variable for given alarm group instance object.
        /// </summary>
        public const string ALARM_GROUP_METHOD_FBEXIT = "FB_Exit";

        /// <summary>
        /// Constant that defines the current storage task name
        /// </summary>
        public const string ALARM_STORAGE_TASK_GROUP_NAME_VAR = "stStorageTaskGroupName";

        /// <summary>
        /// Constant that contains the method name for the alarm group template checksum calculation method
        /// </summary>
        public const string GET_ALARM_TEMPLATE_CHECKSUM = "GetAlarmGroupTemplateChecksum";

        /// <summary>
        /// Prefix of the generated checksum variable.
        /// </summary>
        public const string VARIABLE_GEN_CHECKSUM_PREFIX = "gen_Checksum";
    }

    /// <summary>
    /// Constants for alarm configuration.
    /// </summary>
    internal static class AlarmConstants
    {
        /// <summary>
        /// Number of latch variables an alarm group gets unless a different count is set.
        /// </summary>
        public const int ALARM_GROUP_DEFAULT_LATCH_VARIABLES_COUNT = 2;
    }

    /// <summary>
    /// Constants for licensing.
    /// </summary>
    internal static class LicensingConstants
    {
        /// <summary>
        /// Maximum of special control tags per visualization.
        /// </summary>
        public const int SPECIAL_CONTROL_TAGS = 100;
    }

    internal static class VisualObjectConstants
    {
        /// <summary>
        /// Fixed number of fonts, of which this many rows are shown at the start.
        /// </summary>
        internal const int TOTAL_NUMBER_OF_FONTS = 10;
        internal const int INITIAL_NUMBER_OF_FONTROWS = 4;
    }
    /// <summary>
    /// Generic CSS font family keywords; they are written as given, without quotes.
    /// </summary>
    internal static class CSS_FontFamily
    {
        public const string SERIF = "serif";
        public const string SANS_SERIF = "sans-serif";
        public const string MONOSPACE = "monospace";
        public const string SYSTEM_UI = "system-ui";
        public const string UI_SERIF = "ui-serif";
        public const string UI_SANS_SERIF = "ui-sans-serif";
        public const string UI_MONOSPACE = "ui-monospace";
    }
}
