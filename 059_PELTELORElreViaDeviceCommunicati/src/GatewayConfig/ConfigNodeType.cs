/*
 * Kinds of node in the gateway configuration tree.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	public enum ConfigNodeType
	{
		Interface,
		Setting,
		MainNetDummy,
		SettingDummy
	}
}
