/*
 * Exposes the trace object's localized texts as properties, each of which looks up its own name in
 * this assembly's Strings resources for the culture set in Culture. One ResourceManager is created
 * on first use and kept for every later lookup. The texts themselves are not cached, so each read
 * goes to the manager, and a change to Culture applies from the next read.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.TraceObject.Resources
{
    /// <summary>
    /// The trace object's texts, read from Strings.resx (no part holds them; the names are those
    /// its callers read).
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Null until ResourceManager is first read, then kept for the life of the process.
        /// </summary>
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    // The base name must be the namespace-qualified name of the embedded Strings
                    // resources. The manager reads them from the assembly that holds this class
                    // and, for other cultures, from its satellite assemblies.
                    resourceManager = new ResourceManager("PELTELOR.ElreVia.TraceObject.Resources.Strings", typeof(Strings).Assembly);
                }

                return resourceManager;
            }
        }

        /// <summary>
        /// Null unless set. With a null culture, GetString uses the current thread's UI culture, so
        /// setting this pins every text below to one culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property's key is its string literal, not the property name. A key missing from the
        /// resources, for the culture and its fallbacks, gives null rather than an error.
        /// </summary>
        internal static string BufferSizeTooBig => ResourceManager.GetString("BufferSizeTooBig", Culture);

        internal static string DeviceTraceFactoryDescription => ResourceManager.GetString("DeviceTraceFactoryDescription", Culture);

        internal static string DeviceTraceFactoryName => ResourceManager.GetString("DeviceTraceFactoryName", Culture);

        internal static string DeviceTraceObjectBaseName => ResourceManager.GetString("DeviceTraceObjectBaseName", Culture);

        internal static string InvalidTraceVariable => ResourceManager.GetString("InvalidTraceVariable", Culture);

        internal static string InvalidTraceVariablePropAndBit => ResourceManager.GetString("InvalidTraceVariablePropAndBit", Culture);

        internal static string InvalidTriggerVariable => ResourceManager.GetString("InvalidTriggerVariable", Culture);

        internal static string InvalidTriggerVariablePropAndBit => ResourceManager.GetString("InvalidTriggerVariablePropAndBit", Culture);

        internal static string NameOfTrace => ResourceManager.GetString("NameOfTrace", Culture);

        internal static string NoTaskSelectedHint => ResourceManager.GetString("NoTaskSelectedHint", Culture);

        internal static string NumberedDiagramNamePattern => ResourceManager.GetString("NumberedDiagramNamePattern", Culture);

        internal static string Pos_BufferSize => ResourceManager.GetString("Pos_BufferSize", Culture);

        internal static string Pos_CycleToLeave => ResourceManager.GetString("Pos_CycleToLeave", Culture);

        internal static string Pos_Declare => ResourceManager.GetString("Pos_Declare", Culture);

        internal static string Pos_RecordCondition_1 => ResourceManager.GetString("Pos_RecordCondition_1", Culture);

        internal static string Pos_Task => ResourceManager.GetString("Pos_Task", Culture);

        internal static string Pos_Timestamps => ResourceManager.GetString("Pos_Timestamps", Culture);

        internal static string Pos_Trace_Var_2 => ResourceManager.GetString("Pos_Trace_Var_2", Culture);

        internal static string Pos_Trigger_1 => ResourceManager.GetString("Pos_Trigger_1", Culture);

        internal static string Pos_Trigger_Level_1 => ResourceManager.GetString("Pos_Trigger_Level_1", Culture);

        internal static string Pos_Values => ResourceManager.GetString("Pos_Values", Culture);

        internal static string Pos_Values_After_T => ResourceManager.GetString("Pos_Values_After_T", Culture);

        internal static string RecordConditionContainsPointerDeRef => ResourceManager.GetString("RecordConditionContainsPointerDeRef", Culture);

        internal static string TaskNotDefined_1 => ResourceManager.GetString("TaskNotDefined_1", Culture);

        internal static string TraceFactoryDescription => ResourceManager.GetString("TraceFactoryDescription", Culture);

        internal static string TraceFactoryName => ResourceManager.GetString("TraceFactoryName", Culture);

        internal static string TraceObjectBaseName => ResourceManager.GetString("TraceObjectBaseName", Culture);

        internal static string TriggerIsPointerDeRef => ResourceManager.GetString("TriggerIsPointerDeRef", Culture);

        internal static string TriggerLevelRequired => ResourceManager.GetString("TriggerLevelRequired", Culture);

        /// <summary>
        /// As with every text here, the value is read anew on each access, so a caller that stores
        /// it keeps the culture in force when it read it.
        /// </summary>
        internal static string VisuTraceDoesNotSupportParameters => ResourceManager.GetString("VisuTraceDoesNotSupportParameters", Culture);
    }
}
