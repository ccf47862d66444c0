/*
 * Exposes two logical-device target settings as static properties, each looked up by its path in
 * the global target settings provider.
 */
namespace PELTELOR.ElreVia.SafetyEditor.TargetSettings {
	using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.Core.Components;

	[TypeGuid ("{7237B42F-AC76-4785-AF6E-90B24E1D52E1}")]
	internal class LocalTargetSettings : ITargetSettingsUser {
		internal static IRegisteredTargetSetting DisableChildApp {
			get {
				// Looked up again on every read, with no caching; the escaped double backslash
				// yields one backslash separating the two path parts.
				IRegisteredTargetSetting setting = APEnvironment.TargetSettingsProvider.GetSetting ("logical-devices\\disableChildApp");
				return setting;
			}
		}

		internal static IRegisteredTargetSetting CreateMappingInParentApp {
			get {
				IRegisteredTargetSetting setting = APEnvironment.TargetSettingsProvider.GetSetting ("logical-devices\\createMappingInParentApp");
				return setting;
			}
		}
	}
}
