/*
 * Looks up two settings in the runtime_features group by path on every read; the factory uses them
 * to pick a fixed application name.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.PlcLogicObject
{
    [TypeGuid("{61AC1AAC-37C2-4040-B38F-FC959273CB88}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        #region struct runtime_features
        /// <summary>
        /// Not cached: each access goes through APEnvironment.TargetSettingsProvider again, so the
        /// lookup always uses the current provider.
        /// </summary>
        internal static IRegisteredTargetSetting MaxNumberOfApps
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\max_number_of_apps"); }
        }
        internal static IRegisteredTargetSetting FixedAppName
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\fixed_app_name"); }
        }
        #endregion
    }
}
