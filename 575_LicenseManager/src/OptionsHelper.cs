/*
 * Reads and writes the license manager settings under a fixed subkey of the UI option root. These
 * are three bool flags and two string lists, one of active and one of inactive license servers.
 * Each getter returns a default when no value of the expected type is stored.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Options;

namespace LicenseManager
{
	static class OptionsHelper
	{
		static readonly string WORKSTATION = "Workstation";
		static readonly string DEVICE = "Device";
		static readonly string DISPLAY_SERVER = "DisplayServer";
		static readonly string ACTIVE_LICENSE_SERVERS = "LicensesServers";
		static readonly string NOT_ACTIVE_LICENSE_SERVERS = "NotLicensesServers";
		static readonly string SUB_KEY = "{8021301B-AED8-4CAA-8533-8FC9A67EED5F}";

		/// <summary>
		/// The key is looked up again on every access rather than cached.
		/// </summary>
		static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.UI).CreateSubKey(SUB_KEY);
			}
		}

		public static bool WorkstationChecked
		{
			get
			{
				if (OptionKey.HasValue(WORKSTATION, typeof(bool)))
					return (bool)OptionKey[WORKSTATION];
				// The defaults differ: Workstation is on when unset, while Device and
				// DisplayServer are off.
				return true;
			}
			set { OptionKey[WORKSTATION] = value; }
		}

		public static bool DeviceChecked
		{
			get
			{
				if (OptionKey.HasValue(DEVICE, typeof(bool)))
					return (bool)OptionKey[DEVICE];
				return false;
			}
			set { OptionKey[DEVICE] = value; }
		}

		public static bool DisplayServers
		{
			get
			{
				if (OptionKey.HasValue(DISPLAY_SERVER, typeof(bool)))
					return (bool)OptionKey[DISPLAY_SERVER];
				return false;
			}
			set
			{
				OptionKey[DISPLAY_SERVER] = value;
			}
		}

		public static List<string> ActiveLicenseServer
		{
			get
			{
				if (OptionKey.HasValue(ACTIVE_LICENSE_SERVERS, typeof(List<string>)))
					return (List<string>)OptionKey[ACTIVE_LICENSE_SERVERS];
				// An unset list yields a new empty list, so the LicenseServerModel constructor can
				// loop over it without checking for null.
				return new List<string>();
			}
			set
			{
				OptionKey[ACTIVE_LICENSE_SERVERS] = value;
			}
		}

		public static List<string> NotActiveLicenseServer
		{
			get
			{
				if (OptionKey.HasValue(NOT_ACTIVE_LICENSE_SERVERS, typeof(List<string>)))
					return (List<string>)OptionKey[NOT_ACTIVE_LICENSE_SERVERS];
				return new List<string>();
			}
			set
			{
				OptionKey[NOT_ACTIVE_LICENSE_SERVERS] = value;
			}
		}
	}
}
