namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Basic Interface to access the Gateway
	/// </summary>
	public interface IGatewayConfigInterface
	{
		/// <summary>
		/// Name of the interface (used in the TreeView showing gateway configuration)
		/// </summary>
		string HumanReadableName
		{
			// This text is shown in the configuration tree.
			get;
		}

		/// <summary>
		/// Enum of the interface type (e.g. GatewayConfigInterfaceType.SERIAL_PORT)
		/// </summary>
		GatewayConfigInterfaceType InterfaceType
		{
			get;
		}

		/// <summary>
		///  Contains the InterfaceSettings used to create a new Configuration
		///  (e.g. SystemInterface.INSTALLED_DEVICES = "Installed_Devices" ...)
		/// </summary>
		List<GatewayDefaultConfigSetting> InterfaceSettingsAvailable
		{
			// These are the default settings offered when a new configuration is created, as
			// opposed to the values currently on the gateway.
			get;
		}
		
		/// <summary>
		/// List of the current configured settings (ConfigString, Value) on the Gateway
		/// </summary>
		List<GatewayOnlineConfigSetting> InterfaceSettingsOnline
		{
			// These are the values currently set on the gateway, stored as configuration string
			// and value pairs.
			get;
		}

		/// <summary>
		///  Adds a new setting to InterfaceSettingsOnline
		/// </summary>
		/// <param name="AssociatedInterface">Which Interface shoud the setting be added to?</param>
		/// <param name="stConfigString">Which setting to add?</param>
		/// <param name="Value">Value to set</param>
		void AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType AssociatedInterface, string stConfigString, string Value);

		/// <summary>
		///  GUID to associate the created driver with the Interface
		/// </summary>
		Guid AssociatedDriverGuid
		{
			// Links a created driver back to this interface, so the value must stay the same for
			// the life of the interface.
			get;
		}
		
		
		/// <summary>
		///  Interface should update setting with the given data (e.g. Change a value in the Driver)
		/// </summary>
		/// <param name="data">Data with stettings</param>
		void UpdateSetting(ConfigNodeData data);
		
		/// <summary>
		///  Interface should update global setting with the given data (e.g. an ini file)
		/// </summary>
		/// <param name="stSetting">Setting to update</param>
		/// <param name="stValue">Value to set</param>
		void UpdateGlobalValue(string stSetting, string stValue);
		
		/// <summary>
		///  Interface should get a global setting (e.g. an ini file)
		/// </summary>
		/// <param name="stSetting">Setting, that we align wit a global value</param>
		string GetGlobalValue(string stSetting);
	}
}
