/*
 * Holds one setting value of an online gateway together with its default setting definition,
 * interface and config string. Only Value can change after construction, and the internal
 * constructor restricts creation to this assembly.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using System.Net.Sockets;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	public class GatewayOnlineConfigSetting
	{
		GatewayDefaultConfigSetting _default;
		GatewayConfigInterfaceType _interface;

		string _stConfigString = String.Empty;
		string _stValue = String.Empty;

		internal GatewayOnlineConfigSetting(GatewayDefaultConfigSetting AssociatedDefaultSetting, GatewayConfigInterfaceType AssociatedInterface, string stConfigString, string stValue)
		{
			_default = AssociatedDefaultSetting;
			_interface = AssociatedInterface;
			_stConfigString = stConfigString;
			_stValue = stValue;
		}

		public GatewayDefaultConfigSetting AssociatedDefaultSetting { get { return _default; } }
		public GatewayConfigInterfaceType AssociatedInterface { get { return _interface; } }
		public string ConfigString { get { return _stConfigString; } }
		public string Value { get { return _stValue; } set { _stValue = value; } }
	}
}
