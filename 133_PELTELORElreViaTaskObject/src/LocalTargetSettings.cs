/*
 * Exposes four registered target settings for the task object, three task-configuration watchdog
 * settings and the runtime version; every read of a property asks the target settings provider
 * again for the setting under its path key, so nothing is cached here.
 */
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.TaskObject
{
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{0E6CBB5D-A225-4D39-A7EF-7BA79B42231D}")]
	class LocalTargetSettings : ITargetSettingsUser
	{
		internal static IRegisteredTargetSetting DefaultWatchdogSensitivity
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(@"taskconfiguration\default-watchdog-sensitivity"); }
		}

		internal static IRegisteredTargetSetting WatchdogEnabled
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(@"taskconfiguration\watchdog-enabled"); }
		}

		internal static IRegisteredTargetSetting DefaultWatchdogTime
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(@"taskconfiguration\default-watchdog-time"); }
		}

		internal static IRegisteredTargetSetting RuntimeVersion
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(@"runtime_identification\version"); }
		}
	}
}
