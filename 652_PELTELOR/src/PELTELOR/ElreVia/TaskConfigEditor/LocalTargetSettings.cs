/*
 * Exposes two memory-layout target settings, looked up by path through the target settings
 * provider.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.TaskConfigEditor
{

	[TypeGuid("66666666-1f20-4973-a021-5439fbaf7499")]
	internal class LocalTargetSettings: ITargetSettingsUser
	{

		/// <summary>
		/// No caching: each get repeats the lookup and returns whatever the provider gives at that
		/// moment.
		/// </summary>
		internal static IRegisteredTargetSetting MaxStackSize { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"memory-layout\max-stack-size"); } }
		internal static IRegisteredTargetSetting MaxStackSizeExternalCall { get { return APEnvironment.TargetSettingsProvider.GetSetting(@"memory-layout\max-stack-size-external-call"); } }

	}
}
