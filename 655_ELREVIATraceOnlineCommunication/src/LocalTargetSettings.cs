/*
 * Looks up, by path key through APEnvironment.TargetSettingsProvider, the registered target
 * settings read here: runtime version, code generator guid and two code generator flags. Each
 * property repeats the lookup on every get, and values are then read against a specific
 * ITargetSettings, as ProjectHelper does.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace ELREVIA.TraceOnlineCommunication
{
	[TypeGuid("{038ffd74-2373-4275-96da-2e736d472253}")]
	internal static class LocalTargetSettings
	{
		internal static IRegisteredTargetSetting RuntimeVersion
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version"); }
		}
		internal static IRegisteredTargetSetting CodegeneratorGuid
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\codegenerator-guid"); }
		}
		internal static IRegisteredTargetSetting Int64AsInt32
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\int64-as-int32"); }
		}
		internal static IRegisteredTargetSetting LintDataTypes
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\lint-data-types"); }
		}
	}
}
