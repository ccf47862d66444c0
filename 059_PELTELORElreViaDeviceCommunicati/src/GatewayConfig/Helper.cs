/*
 * Holds static state that the gateway configuration editor shares: the current configuration form
 * and gateway controller, which are assigned from outside, and the tree's column indexes. It also
 * provides lookups by interface type and name. Searches that go through the form return null until
 * GatewayConfigForm is assigned.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using System.Net.Sockets;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	public static class Helper
	{
		static GatewayConfigFormEx _gatewayConfigFormEx = null;
		static GatewayController _gwController = null;

		public static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		/// <summary>
		/// Column 0 holds the ConfigNodeData of each node, which the editor casts; column 1 shows
		/// the setting value.
		/// </summary>
		public static readonly int COLUMN_INTERFACE = 0;
		public static readonly int COLUMN_SETTING = 1;


		/// <summary>
		/// NONE, ROUTER_INSTANCE and any value not listed yield an empty string.
		/// </summary>
		public static string GetComponentName(GatewayConfigInterfaceType type)
		{
			switch (type)
			{
			case GatewayConfigInterfaceType.NONE:
				return string.Empty;
			case GatewayConfigInterfaceType.SERIAL_PORT:
				return "CmpBlkDrvCom";
			case GatewayConfigInterfaceType.UDP:
				return "CmpBlkDrvUdp";
			case GatewayConfigInterfaceType.SHARED_MEMORY:
				return "CmpBlkDrvShm";
			case GatewayConfigInterfaceType.CAN_CLIENT:
				return "CmpBlkDrvCanClient";
			case GatewayConfigInterfaceType.TCP:
				return "CmpBlkDrvTcp";
			case GatewayConfigInterfaceType.USB:
				return "CmpBlkDrvUsb";
			case GatewayConfigInterfaceType.ROUTER:
				return "CmpRouter";
			case GatewayConfigInterfaceType.ROUTER_INSTANCE:
			default:
				return String.Empty;
			}
		}

		public static GatewayController GatewayController
		{
			get
			{
				return _gwController;
			}
			set
			{
				_gwController = value;

			}
		}

		public static GatewayConfigFormEx GatewayConfigForm
		{
			get
			{
				return _gatewayConfigFormEx;
			}
			set
			{
				_gatewayConfigFormEx = value;
			}
		}

		/// <summary>
		/// Returns the first setting whose display name matches exactly and case-sensitively, or
		/// null when the form is unset, the interface is absent or no name matches.
		/// </summary>
		public static GatewayDefaultConfigSetting FindConfigBySettingName(GatewayConfigInterfaceType interfaceType, string stHumanReadableName)
		{
			if (_gatewayConfigFormEx != null)
			{
				IGatewayConfigInterface itf = null;
				if (_gatewayConfigFormEx.Interfaces.TryGetValue(interfaceType, out itf))
				{
					foreach (GatewayDefaultConfigSetting setting in itf.InterfaceSettingsAvailable)
					{
						if (setting.HumanReadableName == stHumanReadableName)
						{
							return setting;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Compares against each interface's own HumanReadableName and needs GatewayConfigForm to
		/// be assigned before the call.
		/// </summary>
		internal static IGatewayConfigInterface FindInterfaceBySettingName(string stHumanReadableName)
		{
			foreach(IGatewayConfigInterface itf in _gatewayConfigFormEx.Interfaces.Values)
			{
				if(itf.HumanReadableName == stHumanReadableName)
				{
					return itf;
				}
			}
			return null;
		}

		/// <summary>
		/// ROUTER, ROUTER_INSTANCE and NONE get an empty string.
		/// </summary>
		internal static string GetInterfaceDocumentation(GatewayConfigInterfaceType type)
		{
			string text = string.Empty;
			switch (type)
			{
			case GatewayConfigInterfaceType.SERIAL_PORT:
				text = Strings.Docu_Itf_SerialPort;
				break;
			case GatewayConfigInterfaceType.UDP:
				text = Strings.Docu_Itf_UDP;
				break;
			case GatewayConfigInterfaceType.SHARED_MEMORY:
				text = Strings.Docu_Itf_SHM;
				break;
			case GatewayConfigInterfaceType.CAN_CLIENT:
				text = Strings.Docu_Itf_CanClient;
				break;
			case GatewayConfigInterfaceType.TCP:
				text = Strings.Docu_Itf_TCP;
				break;
			case GatewayConfigInterfaceType.USB:
				text = Strings.Docu_Itf_USB;
				break;
			default:
				break;
			}
			return text;
		}
	}
}
