// Names the alarm code generators write into the generated language model: in no part, written from their
// callers (the deactivator and value provider generators, Utils); the values are those the other generators of
// this part write as literals ("__Alm_", "AlarmManager.", "ALARM_ID", "IsDeactivated", "uiID", the element names).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>The prefix of the implicit objects generated for alarms.</summary>
    internal static class UtilConstants
    {
        internal const string ALARM_IMPLICIT_PREFIX = "__Alm_";
    }

    /// <summary>The namespace of the alarm manager library that the generated code names its types in.</summary>
    internal static class ComponentNameProvider
    {
        internal const string SUITE_20_NAMESPACE = "AlarmManager.";
    }

    /// <summary>Names of the alarm manager library and of this part's generated objects.</summary>
    internal static class GlobalReferences
    {
        internal const string ALARM_ID = "ALARM_ID";

        /// <summary>IDeactivator.IsDeactivated returns its result in the method's name.</summary>
        internal const string IDEACTIVATOR_METHOD_DEACTIVATED_RETURN_VALUE = "IsDeactivated";

        internal const string OBJECTNAME_ALARM_CONFIGURATION = "AlarmConfiguration";
    }

    /// <summary>Variables the generated methods declare.</summary>
    internal static class VariableDeclarations
    {
        internal const string ID = "uiID";

        internal const string COUNT_ALARMS_UINT = "uiCountAlarms";

        internal const string OFFSET_UINT = "uiOffset";
    }

    /// <summary>Element and attribute names of the language model the generators write.</summary>
    internal static class LanguageModelExportConstants
    {
        internal const string LM_POU = "pou";
        internal const string LM_METHOD = "method";
        internal const string LM_INTERFACE = "interface";
        internal const string LM_BODY = "body";
        internal const string LM_ID = "id";
        internal const string LM_NAME = "name";
        internal const string LM_POU_ID = "pou-id";
    }

    /// <summary>Latch variables every alarm group has (see AlarmCommon.GetDefaultNumberLatchVars).</summary>
    internal static class AlarmsLatched
    {
        internal const int MIN_LATCH_VARS = 2;
    }
}
