/*
 * Names three device target settings for data sources, data server and data server protocol
 * support. Each property asks the target settings provider again on every read, so nothing is
 * cached here.
 */
namespace PELTELOR.ElreVia.DataSourcesObject {
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.TargetSettings;

	[TypeGuid("{90048A2F-C5EC-4E18-B69D-CB53C376E9B0}")]
	internal sealed class LocalTargetSettings: ITargetSettingsUser {
		internal static IRegisteredTargetSetting DatasourcesSupportedByDevice => APEnvironment.TargetSettingsProvider.GetSetting("datasources\\supportedbydevice");
		internal static IRegisteredTargetSetting DataserverSupportedByDevice => APEnvironment.TargetSettingsProvider.GetSetting("dataserver\\supportedbydevice");
		internal static IRegisteredTargetSetting DataserverProtocolSupportedByDevice => APEnvironment.TargetSettingsProvider.GetSetting("dataserver\\protocolsupport");
	}
}
