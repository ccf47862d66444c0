/*
 * Fixed names and numbers for generating alarm, font, visual-element and licensing code. Each
 * group sits in its own internal static class, so only this assembly sees it. Attributes and
 * AttributeValues share their names with classes in PELTELOR.ElreVia.VisualObject.CodeGeneration,
 * so a file importing both namespaces must qualify them.
 */
using System;

namespace VisuUtilities
{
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
    /// Written out in full rather than built from its neighbours. It equals
    /// ALARM_CONFIG_WRAPPER_INSTANCE + "." + ALARM_CONFIG_GLOBAL_INSTANCE_NAME only while all three
    /// are kept in step.
    /// </summary>
    public const string ALARM_CONFIG_GLOBAL_INSTANCE = "g_instWrapper.g_Inst";
    public const string ALARM_CONFIG_WRAPPER_INSTANCE = "g_instWrapper";
  }

  internal static class AlarmConstants
  {
    /// <summary>
    /// The number 2 is a count. ALARM_CONSTANTS_GVL_MAX_LATCH_VARIABLES above is only a name, not a
    /// number, and the two are not linked here.
    /// </summary>
    public const int ALARM_GROUP_DEFAULT_LATCH_VARIABLES_COUNT = 2;
  }

  /// <summary>
  /// Same class name as PELTELOR.ElreVia.VisualObject.CodeGeneration.AttributeValues but with
  /// different members. Its EditorType holds Color, which that class lacks.
  /// </summary>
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

  /// <summary>
  /// Both this class and the Attributes in CodeGeneration declare EditorType = "EditorType" and
  /// Visible = "Visible", so the two agree on those texts.
  /// </summary>
  internal static class Attributes
  {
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
    /// Both values are the EditorType text followed by a dot and a suffix, such as "EditorType" +
    /// ".Text". They are literals, so a change to EditorType won't carry over to them.
    /// </summary>
    public const string EditorTypeText = "EditorType.Text";
    public const string EditorTypeArrayRange = "EditorType.ArrayRange";

    /// <summary>
    /// The same texts that bool.ToString() produces.
    /// </summary>
    internal static class Boolean
    {
      public const string True = "True";
      public const string False = "False";
    }
  }

  /// <summary>
  /// Generic font family keywords from CSS, in the lowercase form the CSS Fonts standard uses.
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
  /// The values 10, 20 and 80 leave gaps between them. In ascending order they are element name,
  /// element type, then frame references.
  /// </summary>
  internal static class TypeNodeSortFlags
  {
    public const int SORT_FLAG_ELEMENT_NAME = 10;
    public const int SORT_FLAG_ELEMENT_TYPE = 20;
    public const int SORT_FLAG_FRAME_REFERENCES = 80;
  }

  /// <summary>
  /// Two vendor identifier strings, a default and an older one, both in lowercase.
  /// </summary>
  internal static class VendorNameConstants
  {
    public const string DEFAULT_VENDOR_ID = "elrevia";
    public const string OLD_VENDOR_ID = "3s-smart software solutions gmbh";
  }

  /// <summary>
  /// INITIAL_NUMBER_OF_FONTROWS (4) is below TOTAL_NUMBER_OF_FONTS (10).
  /// </summary>
  internal static class VisualObjectConstants
  {
    internal const int TOTAL_NUMBER_OF_FONTS = 10;
    internal const int INITIAL_NUMBER_OF_FONTROWS = 4;
  }
}
