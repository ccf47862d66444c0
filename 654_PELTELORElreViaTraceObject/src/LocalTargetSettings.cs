using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The target settings the trace object reads (registered by the target settings provider,
    /// 178); registers as a target settings user so they can be looked up.
    /// </summary>
    [TypeGuid("{4F0C7A52-3B1E-4C9D-8E27-6A5D19B3C8F1}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>Whether the device records traces with its trace manager instead of a generated application.</summary>
        internal static IRegisteredTargetSetting Tracemanager
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("trace\\tracemanager"); }
        }

        /// <summary>The largest memory area of the trace application; -1 for the default.</summary>
        internal static IRegisteredTargetSetting MaxAreaSize
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("trace\\max-area-size"); }
        }

        /// <summary>The system tasks the device's trace manager records in, separated by commas.</summary>
        internal static IRegisteredTargetSetting SystemTasks
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("trace\\systemtasks"); }
        }

        internal static IRegisteredTargetSetting MaxNumberOfApps
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\max_number_of_apps"); }
        }
    }
}
