using System;
using System.Text;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	/// <summary>
	/// Writes the configuration that the IEC variable access library connects with: a [Server] section
	/// for a gateway, a [PLC] section for the controller the settings choose (its link kind, address,
	/// driver values, symbol file and predefined login), then the ini content the user added.
	/// </summary>
	internal class PlcHandlerIniWriter
	{
		private readonly Settings _settings;
		private readonly bool _bForRuntime;
		private string _stUsername;
		private string _stPassword;

		/// <param name="bForRuntime">For the application on the controller: no symbol file of this computer is written.</param>
		internal PlcHandlerIniWriter(Settings settings, bool bForRuntime)
		{
			if (settings == null)
				throw new ArgumentNullException(nameof(settings));
			_settings = settings;
			_bForRuntime = bForRuntime;
		}

		/// <summary>The login the library uses without asking.</summary>
		internal void PredefineUserPassword(string stUsername, string stPassword)
		{
			_stUsername = stUsername;
			_stPassword = stPassword;
		}

		/// <param name="bHidePassword">For display: the predefined password is masked.</param>
		internal string GetConfig(bool bHidePassword)
		{
			StringBuilder sb = new StringBuilder();
			PlcHandlerItfType type = _settings.PlcHandlerConnectionType;
			if (type == PlcHandlerItfType.V2_Gateway || type == PlcHandlerItfType.V3_Gateway)
			{
				SettingsGatewayCommon gateway = type == PlcHandlerItfType.V2_Gateway ? _settings.GatewaySettings.Gateway : _settings.Gateway3Settings.Gateway;
				sb.AppendLine("[Server]");
				sb.AppendLine("address=" + gateway.Address);
				sb.AppendLine("port=" + gateway.Port);
			}
			sb.AppendLine("[PLC]");
			sb.AppendLine("interfacetype=" + type);
			if (_settings.IsV3Connection)
			{
				SettingsArti3 plc = type == PlcHandlerItfType.V3_Gateway ? _settings.Gateway3Settings.CommSettings : _settings.Arti3Settings;
				sb.AppendLine("address=" + plc.Address);
				sb.AppendLine("addresstype=" + plc.AddressType);
			}
			else
			{
				SettingsArti plc = type == PlcHandlerItfType.V2_Gateway ? _settings.GatewaySettings.CommSettings : _settings.ArtiSettings;
				sb.AppendLine("driver=" + plc.DriverType);
				sb.AppendLine("address=" + plc.TcpIp.Address);
				sb.AppendLine("port=" + plc.TcpIp.Port);
				sb.AppendLine("additionalvalue=" + plc.TcpIp.AdditionalValue);
				sb.AppendLine("motorolabyteorder=" + (plc.TcpIp.PritatroByteorder ? 1 : 0));
			}
			if (!_bForRuntime && _settings.VariableInformationType != VariableInformationType.None && !string.IsNullOrEmpty(_settings.SymbolConfigFile))
				sb.AppendLine("symbolfile=" + _settings.SymbolConfigFile);
			if (!string.IsNullOrEmpty(_stUsername))
			{
				sb.AppendLine("username=" + _stUsername);
				sb.AppendLine("password=" + (bHidePassword ? "***" : _stPassword));
			}
			if (!string.IsNullOrEmpty(_settings.ExtSettings.Settings))
				sb.AppendLine(_settings.ExtSettings.Settings);
			return sb.ToString();
		}
	}
}
