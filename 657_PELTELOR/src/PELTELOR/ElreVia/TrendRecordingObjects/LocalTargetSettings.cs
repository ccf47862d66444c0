/*
 * Names the target settings used by trend recording and task configuration and exposes each as a
 * static property. Every property asks TargetSettingsProvider for its setting by path on each
 * access, so nothing is cached here. Utilities checks TrendRecordingDisabled and Pagesize for null
 * before using them.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    /// <summary>
    /// Marked as an ITargetSettingsUser with a fixed TypeGuid; it declares no instance members of
    /// its own.
    /// </summary>
    [TypeGuid("{095A7F1F-D70F-4468-BEFF-F4184FDF7442}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>
        /// Each path is a section, a backslash, then a key, with the backslash escaped in the C#
        /// literal.
        /// </summary>
        internal static IRegisteredTargetSetting RuntimeVersion
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version"); }
        }
        internal static IRegisteredTargetSetting TrendRecordingDisabled
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("trendrecording\\disabled"); }
        }
        internal static IRegisteredTargetSetting Pagesize
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("trendrecording\\pagesize"); }
        }
        internal static IRegisteredTargetSetting MaxNumberOfRecords
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("trendrecording\\maxnumofrecords"); }
        }
        internal static IRegisteredTargetSetting StoreEveryNMillis
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("trendrecording\\storeeverynmillis"); }
        }
        internal static IRegisteredTargetSetting StorageLimit
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("trendrecording\\limit"); }
        }
        internal static IRegisteredTargetSetting StorageLimitValue
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("trendrecording\\limitvalue"); }
        }
        /// <summary>
        /// SupportInterval and the two cycle time bounds read the taskconfiguration section, and
        /// SupportMulticore reads runtime_features.
        /// </summary>
        internal static IRegisteredTargetSetting SupportInterval
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\supportinterval"); }
        }
        internal static IRegisteredTargetSetting CycleTimeMinUs
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\cycletimemin_us"); }
        }
        internal static IRegisteredTargetSetting CycleTimeMaxUs
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\cycletimemax_us"); }
        }
        internal static IRegisteredTargetSetting SupportMulticore
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\support-multicore"); }
        }
    }
}
