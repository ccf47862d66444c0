using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using System.IO;
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Exception raised when an online setting of a device is invalid
	/// </summary>
	internal class OnlineSettingsException : Exception
	{
		/// <summary>
		/// Device whose online setting could not be used.
		/// </summary>
		public IDeviceObject m_dev;

		/// <summary>
		/// For example, the message becomes "Setting 'OnlineDevice-typeguid': expected type
		/// 'string' but found ...".
		/// </summary>
		public OnlineSettingsException(IDeviceObject dev, string stSetting, string message)
			: base("Setting '" + stSetting + "': " + message)
		{
			this.m_dev = dev;
		}
	}

	/// <summary>
	/// Online settings (as in the device description) for some device. One instance per device description (not per device instance!)
	/// </summary>
	internal abstract class OnlineSettingsFormat
	{
		/// <summary>
		/// Name of the section where the online settings are made
		/// </summary>
		internal const string SECTION = "onlinemanager";

		/// <summary>
		/// Name of the settings value which defines the online device (Guid)
		/// </summary>
		internal const string ONLINE_DEVICE = "OnlineDevice-typeguid";

		/// <summary>
		/// Name of the settings value which defines the online application (Guid)
		/// </summary>
		internal const string ONLINE_APPL = "OnlineApplication-typeguid";

		/// <summary>
		/// Name of the settings value which defines the online device extension (Guid)
		/// </summary>
		internal const string ONLINE_DEVICE_EXT = "OnlineDeviceExt-typeguid";

		/// <summary>
		/// Name of the settings value which defines the online communication buffer size (Integer >= 100)
		/// </summary>
		internal const string ONLINE_COM_BUFFER_SIZE_PATH = SECTION + "\\communication-buffer-size";
	}

	/// <summary>
	/// Access to the online settings of a device.
	/// </summary>
	/// <remarks>
	/// Reads the online settings from the target settings of a device
	/// and creates the custom classes named there.
	/// </remarks>
	internal abstract class OnlineSettings
	{
		/// <summary>
		/// Attempts to create an online handler or online application instance.
		/// This method may return null if the settings value is missing in the device description
		/// or the handler cannot be instantiated.
		/// </summary>
		/// <param name="stSettingToGet">Settings value name whose guid shall be obtained</param>
		/// <param name="ident">Settings identification</param>
		/// <returns>new instance or null</returns>
		internal static object CreateCustomClassInstanceSilently(string stSettingToGet,
			IDeviceIdentification ident)
		{
			// Silent variant. Any exception from the lookup, the Guid parse or TryCreate yields
			// null, and a non-string setting also yields null.
			object customClass = null;
			if (ident != null)
			{
				try
				{
					ITargetSetting ts = GetOnlineSetting(stSettingToGet, ident);
					if (ts != null && ts.Type == SettingType.String)
						//may fail
						customClass = APEnvironment.TryCreate(new Guid(ts.DefaultValue as string));
				}
				catch
				{
				}
			}

			return customClass;
		}

		/// <summary>
		/// Creates an online handler or online application instance.
		/// This method returns null if the settings value is missing in the device description.
		/// If the handler cannot be instantiated, an exception is thrown.
		/// </summary>
		/// <param name="stSettingToGet">Settings value name whose guid shall be obtained</param>
		/// <param name="dev">Device constituting the settings context</param>
		/// <returns>new instance or null if setting does not exist</returns>
		/// <exception cref="OnlineSettingsException">When the setting exists but the instantiation fails.</exception>
		internal static object CreateCustomClassInstance(string stSettingToGet,
			IDeviceObject dev)
		{
			// Guid.Empty means the setting is absent or dev is not an IDeviceObject5. The errors
			// of GetOnlineSettingGuid propagate as OnlineSettingsException.
			Guid guid = GetOnlineSettingGuid(stSettingToGet, dev);
			if (guid == Guid.Empty)
				return null;

			// Both creation failures map to the same message. Any other exception from Create
			// propagates unchanged.
			try
			{
				return APEnvironment.Create(guid);
			}
			catch (TypeNotFoundException)
			{
				throw new OnlineSettingsException(dev, stSettingToGet, string.Format("Could not instantiate specified type (Guid {0}) - Is your profile missing the plugin implementing it?", guid));
			}
			catch (MissingVersionConstraintException)
			{
				throw new OnlineSettingsException(dev, stSettingToGet, string.Format("Could not instantiate specified type (Guid {0}) - Is your profile missing the plugin implementing it?", guid));
			}
		}

		internal static Guid GetOnlineSettingGuid(string stSettingToGet, IDeviceObject dev)
		{
			IDeviceObject5 dev5 = dev as IDeviceObject5;
			if (dev5 == null)
				return Guid.Empty;

			ITargetSetting tsSettings = GetOnlineSetting(stSettingToGet, dev5.DeviceIdentificationNoSimulation);
			if (tsSettings == null)
				return Guid.Empty;

			// Unlike the silent variant, a non-string setting is an error here rather than a null
			// result.
			if (tsSettings.Type != SettingType.String)
				throw new OnlineSettingsException(dev, stSettingToGet, "expected type 'string' but found '" + tsSettings.TypeName + "'");
			try
			{
				return new Guid(tsSettings.DefaultValue as string);
			}
			catch (FormatException)
			{
				throw new OnlineSettingsException(dev, stSettingToGet, @"expected a GUID string but found '" + tsSettings.DefaultValue + "'");
			}
		}

		internal static ITargetSetting GetOnlineSetting(string stSettingToGet,
			IDeviceIdentification di)
		{
			if (di == null)
				return null;

			ITargetSettingsList tsList = APEnvironment.TargetSettingsMgr.Settings;
			if (tsList == null)
				return null;

			// No settings and stub settings are treated alike. The lookup then falls back to the
			// highest repository version of the same device id and type.
			ITargetSettings tsDevice = tsList.GetTargetSettingsById(di);
			if (tsDevice == null || tsDevice is IStubTargetSettings)
			{
				//there are no new settings available for the exact device version stored in the project
				//find latest version of that device present in the repository
				IDeviceIdentification identLatest = null;
				System.Version versionLatest;
				if (System.Version.TryParse(di.Version, out versionLatest))
				{
					IDeviceCollection collDevices = APEnvironment.DeviceRepository.GetAllDevices();
					if (collDevices != null)
					{
						foreach (PELTELOR.ElreVia.DeviceObject.IDeviceDescription dd in collDevices)
						{
							System.Version version;
							if (dd.DeviceIdentification.Id == di.Id && dd.DeviceIdentification.Type == di.Type
								&& System.Version.TryParse(dd.DeviceIdentification.Version, out version)
								&& version > versionLatest)
							{
								versionLatest = version;
								identLatest = dd.DeviceIdentification;
							}
						}
						// If no higher version exists, tsDevice keeps its earlier value, which may
						// be the stub whose section is read below.
						if (identLatest != null)
							tsDevice = tsList.GetTargetSettingsById(identLatest);
					}
				}
			}

			if (tsDevice == null)
				return null;

			// A device without the online manager section has no online settings, so the result is
			// null.
			ITargetSection tsElreViaSection = tsDevice.Sections[OnlineSettingsFormat.SECTION];
			if (tsElreViaSection == null)
				return null;

			return tsElreViaSection.Settings[stSettingToGet];
		}
	}

	/// <summary>
	/// Functions for persistence of last and new resolved settings in user profiles.
	/// </summary>
	internal static class ProjectUserOptionshelper
	{
		/// <summary>
		/// Subkey of the project user options that holds the stored logins. Changing it leaves
		/// earlier entries unread.
		/// </summary>
		private const string SUB_KEY = "{FE9F63D4-9E34-43ce-9322-D46747A00F33}";
		private const string LAST_USED_INTERACTIVE_LOGIN = "LastUsedInteractiveLogin";
		private const string OEMCUSTOMIZATION_SECTION = "OnlineManager";
		private const string OEMCUSTOMIZATION_REQUEST_IDENTS_ON_FIRST_CONNECT = "RequestInteractiveLoginIdentsOnFirstConnect";
		/// <summary>
		/// Static, so the visited devices are shared across projects until
		/// ResetInteractiveLoginIdentsObjectGuids is called. Every SetInteractiveLoginIdent call
		/// appends, and duplicates are kept.
		/// </summary>
		private static List<string> _listVisitedInteractiveLoginIdentsObjectGuids = new List<string>();

		internal static InteractiveLoginIdent GetInteractiveLoginIdent(Guid guidObject)
		{
			// Stored guid strings are lowercased by the ObjectGuidString setter, so the lookup
			// compares the lowercase form.
			string guid = guidObject.ToString().ToLowerInvariant();
			InteractiveLoginIdent lastSettings = null;
			// When the customization flag is set, a device not stored through
			// SetInteractiveLoginIdent in this session gets null. The first connect then has no
			// preset. Guid.ToString() yields lowercase hex, matching the stored strings.
			if (((PELTELOR.ElreVia.Core.IEngine3)APEnvironment.Engine).OEMCustomization.HasValue(OEMCUSTOMIZATION_SECTION, OEMCUSTOMIZATION_REQUEST_IDENTS_ON_FIRST_CONNECT)
				&& ((PELTELOR.ElreVia.Core.IEngine3)APEnvironment.Engine).OEMCustomization.GetBoolValue(OEMCUSTOMIZATION_SECTION, OEMCUSTOMIZATION_REQUEST_IDENTS_ON_FIRST_CONNECT)
				&& !_listVisitedInteractiveLoginIdentsObjectGuids.Contains(guidObject.ToString()))
				//cancel dialog login creds dialog here, if we did not login to this device yet
				return lastSettings;
			if (OptionKey.HasValue(LAST_USED_INTERACTIVE_LOGIN, typeof(ArrayList)))
			{
				ArrayList interactiveLoginIdents = OptionKey[LAST_USED_INTERACTIVE_LOGIN] as ArrayList;
				if (interactiveLoginIdents != null)
					for (int i = 0; i < interactiveLoginIdents.Count; i++)
					{
						InteractiveLoginIdent curSettings = interactiveLoginIdents[i] as InteractiveLoginIdent;
						if (curSettings != null)
						{
							if (curSettings.ObjectGuidString == guid)
							{
								// First match wins. A copy is returned, so changes by the caller
								// do not alter the stored list entry.
								lastSettings = new InteractiveLoginIdent() { HostName = curSettings.HostName, NodeName = curSettings.NodeName, UserName = curSettings.UserName, ID = curSettings.ID, ObjectGuidString = guid, Address = curSettings.Address };
								break;
							}
						}
					}
			}
			return lastSettings;
		}

		/// <summary>
		/// Set interactive login item to option storage.
		/// </summary>
		/// <param name="ident">The login item to store</param>
		public static void SetInteractiveLoginIdent(InteractiveLoginIdent ident)
		{
			// The device counts as visited from here on, even if storing below fails.
			_listVisitedInteractiveLoginIdentsObjectGuids.Add(ident.ObjectGuidString);
			bool bPresetIsListed = false;
			ArrayList arList = new ArrayList();
			// An existing entry for the same device is replaced in place, keeping the list order.
			// Otherwise the new entry is appended.
			if (OptionKey.HasValue(LAST_USED_INTERACTIVE_LOGIN, typeof(ArrayList)))
			{
				arList = (ArrayList)OptionKey[LAST_USED_INTERACTIVE_LOGIN];

				for (int i = 0; i < arList.Count; i++)
				{
					InteractiveLoginIdent curSettings = arList[i] as InteractiveLoginIdent;
					if (curSettings != null)
					{
						//replace same Settings with new ones
						if (curSettings.ObjectGuidString == ident.ObjectGuidString)
						{
							arList[i] = ident;
							bPresetIsListed = true;
							break;
						}
					}
				}
			}
			if (!bPresetIsListed)
				arList.Add(ident);
			// The whole list is written back so the option storage holds the change.
			OptionKey[LAST_USED_INTERACTIVE_LOGIN] = arList;
		}

		internal static void ResetInteractiveLoginIdentsObjectGuids()
		{
			if (_listVisitedInteractiveLoginIdentsObjectGuids != null)
				_listVisitedInteractiveLoginIdentsObjectGuids.Clear();
		}

		private static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.ProjectUser).CreateSubKey(SUB_KEY); }
		}
	}
	/// <summary>
	/// Last used interactive login data for a device, stored in the project user options
	/// </summary>
	[StorageVersion("3.5.5.0")]
	[TypeGuidAttribute("{B8999A76-B046-48DA-8E9D-B62DEF75ED6C}")]
	public class InteractiveLoginIdent : GenericObject2
	{
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateCopy)]
		[DefaultSerialization("UserName")]
		private string _stUserName = string.Empty;
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateCopy)]
		[DefaultSerialization("ObjectGuidString")]
		private string _stGuidObject = string.Empty;
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateCopy)]
		[DefaultSerialization("NodeName")]
		private string _stNodeName = string.Empty;
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateCopy)]
		[DefaultSerialization("HostName")]
		private string _stHostName = string.Empty;
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateCopy)]
		[DefaultSerialization("ID")]
		private string _stID = string.Empty;
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateCopy)]
		[DefaultSerialization("Address")]
		private string _stAddress = string.Empty;

		public InteractiveLoginIdent() : base() { }

		public string Address
		{
			get { return _stAddress; }
			set { _stAddress = value; }
		}
		public string ID
		{
			get { return _stID; }
			set { _stID = value; }
		}
		public string UserName
		{
			get { return _stUserName; }
			set { _stUserName = value; }
		}
		public string HostName
		{
			get { return _stHostName; }
			set { _stHostName = value; }
		}

		public string ObjectGuidString
		{
			get { return _stGuidObject; }
			// Lowercased so comparisons with Guid.ToString() match. A null value throws
			// NullReferenceException.
			set { _stGuidObject = value.ToLowerInvariant(); }
		}

		public string NodeName
		{
			get { return _stNodeName; }
			set { _stNodeName = value; }
		}
	}
}
