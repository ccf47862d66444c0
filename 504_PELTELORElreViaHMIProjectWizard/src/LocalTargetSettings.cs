/*
 * Gives named access to the target settings this wizard reads: the application limit and fixed
 * application name, and support for and default insertion of target and web visualizations. Each
 * property asks the settings provider again on every read for the setting registered under its
 * backslash-separated path. Callers then read the value for one target with GetIntValue,
 * GetStringValue or GetBoolValue.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.HMIProjectWizard
{
    [TypeGuid("{4B74A166-7235-49A1-97B1-BBED15AD43DE}")]
    class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>
        /// Read as an integer; only the value 1 lets FixedAppName supply the application name.
        /// </summary>
        internal static IRegisteredTargetSetting MaxNumberOfApps
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\max_number_of_apps"); }
        }

        internal static IRegisteredTargetSetting FixedAppName
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\fixed_app_name"); }
        }

        /// <summary>
        /// This setting and TargetVisualizationOptional are combined with OR when deciding whether
        /// a target visualization is supported.
        /// </summary>
        internal static IRegisteredTargetSetting TargetVisualization
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization"); }
        }
        internal static IRegisteredTargetSetting TargetVisualizationOptional
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_optional"); }
        }
        internal static IRegisteredTargetSetting TargetVisualizationInsertByDefault
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_insertbydefault"); }
        }
        /// <summary>
        /// Together with WebVisualizationInsertByDefault, decides whether a web visualization is
        /// added under the visualization manager.
        /// </summary>
        internal static IRegisteredTargetSetting WebVisualization
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\webvisualization"); }
        }
        internal static IRegisteredTargetSetting WebVisualizationInsertByDefault
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\webvisualization_insertbydefault"); }
        }
    }
}
