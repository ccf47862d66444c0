/*
 * Stores editor settings as named values in the environment's option storage and reads them back,
 * each through a static property with a fixed default for when the value is missing. Most values
 * live in one user-level sub key. License tickets use the same sub key name under the machine
 * root, and the communication-page settings use a second user-level sub key. Sizes go through a
 * shared Size TypeConverter as invariant strings, and lists are stored as ArrayLists. ComPageMode
 * picks a mode from several sources: the stored mode, then OEM customization, then a customizer
 * default, then UseClassicComPage. It may write its choice back and set the shared first-time
 * flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Every member besides the constructors is static, and the constructor is protected, so the
	/// class holds settings access without per-instance state.
	/// </summary>
	internal abstract class OptionsHelper
	{
		private const string RESOURCE_EDITOR_SIZE = "ResourceEditorSize";
		private const string RESOURCE_EDITOR_ACTIVE_TAB = "ResourceEditorActiveTab";
		private const string GATEWAY_SIZE = "GatewaySize";
		private const string LAST_ACTIVE_DEVICE_NAME = "LastActiveDeviceName";
		private const string LAST_ACTIVE_DEVICE_ADDRESS = "LastActiveDeviceAddress";
		private const string COMMUNICATION_FAVORITES = "CommunicationFavorites";
		private const string GATEWAY_FAVORITES = "GatewayFavorites";
		private const string FILTER_BY_TARGET_ID = "FilterByTargetID";
		private const string TICKET_STORAGE = "TicketStorage";
		/// <summary>
		/// This sub key name is used under both the user root (OptionKeyUser) and the machine root
		/// (OptionKeyMachine).
		/// </summary>
		private const string SUB_KEY = "{7317CCB9-0F5F-4100-A108-9C6B2BE560B4}";
		/// <summary>
		/// Built once in the static constructor and shared by ResourceEditorSize and GatewaySize,
		/// so the stored text uses invariant formatting whatever the current culture is.
		/// </summary>
		private static readonly TypeConverter SIZE_CONVERTER;
		private const string GROUP_COLUMN_WIDTH = "GroupColumnWidth";
		private const string SYMBOLGROUP_COLUMN_WIDTH = "SymbolGroupColumnWidth";
		private const string ADDREMOVE_COLUMN_WIDTH = "AddRemoveColumnWidth";
		private const string SYMBOLADDREMOVE_COLUMN_WIDTH = "SymbolAddRemoveColumnWidth";
		private const string MODIFY_COLUMN_WIDTH = "ModifyColumnWidth";
		private const string VIEW_COLUMN_WIDTH = "ViewColumnWidth";
		private const string EXECUTE_COLUMN_WIDTH = "ExecuteColumnWidth";
		private const string SUB_KEY_DEVICE_EDITOR = "{5F370A46-A40D-41dd-9B9E-8094E2158F4C}";
		private const string USE_CLASSIC_COM_PAGE = "UseClassicComPageMode";
		private const string COM_PAGE_MODE = "ComPageMode";
		private const string SHOW_ALL_SYNC_FILES = "ShowAllSyncFiles";
		private const string SHOW_ACCESS_RIGHTS_PAGE = "ShowAccessRightsPage";
		/// <summary>
		/// Set to true by the UseClassicComPage and ComPageMode getters when no stored value
		/// decided the result; nothing in this class resets it except the IsFirstTime setter.
		/// </summary>
		private static bool _bIsFirstTime;

		static OptionsHelper()
		{
			SIZE_CONVERTER = TypeDescriptor.GetConverter(typeof(Size));
		}

		protected OptionsHelper()
		{
		}

		internal static int GroupColumnWidth
		{
			get
			{
				// HasValue is asked for an int, so a value stored under this name with another
				// type counts as absent and the default of 128 is returned instead of a failing
				// cast.
				if (OptionKeyUser.HasValue(GROUP_COLUMN_WIDTH, typeof(int)))
					return (int)OptionKeyUser[GROUP_COLUMN_WIDTH];
				return 128;
			}
			set { OptionKeyUser[GROUP_COLUMN_WIDTH] = value; }
		}

		internal static int SymbolGroupColumnWidth
		{
			get
			{
				if (OptionKeyUser.HasValue(SYMBOLGROUP_COLUMN_WIDTH, typeof(int)))
					return (int)OptionKeyUser[SYMBOLGROUP_COLUMN_WIDTH];
				return 128;
			}
			set { OptionKeyUser[SYMBOLGROUP_COLUMN_WIDTH] = value; }
		}

		internal static int AddRemoveColumnWidth
		{
			get
			{
				if (OptionKeyUser.HasValue(ADDREMOVE_COLUMN_WIDTH, typeof(int)))
					return (int)OptionKeyUser[ADDREMOVE_COLUMN_WIDTH];
				return 128;
			}
			set { OptionKeyUser[ADDREMOVE_COLUMN_WIDTH] = value; }
		}

		internal static int SymbolAddRemoveColumnWidth
		{
			get
			{
				if (OptionKeyUser.HasValue(SYMBOLADDREMOVE_COLUMN_WIDTH, typeof(int)))
					return (int)OptionKeyUser[SYMBOLADDREMOVE_COLUMN_WIDTH];
				return 128;
			}
			set { OptionKeyUser[SYMBOLADDREMOVE_COLUMN_WIDTH] = value; }
		}

		internal static int ModifyColumnWidth
		{
			get
			{
				if (OptionKeyUser.HasValue(MODIFY_COLUMN_WIDTH, typeof(int)))
					return (int)OptionKeyUser[MODIFY_COLUMN_WIDTH];
				return 100;
			}
			set { OptionKeyUser[MODIFY_COLUMN_WIDTH] = value; }
		}

		internal static int ViewColumnWidth
		{
			get
			{
				if (OptionKeyUser.HasValue(VIEW_COLUMN_WIDTH, typeof(int)))
					return (int)OptionKeyUser[VIEW_COLUMN_WIDTH];
				return 100;
			}
			set { OptionKeyUser[VIEW_COLUMN_WIDTH] = value; }
		}

		internal static int ExecuteColumnWidth
		{
			get
			{
				if (OptionKeyUser.HasValue(EXECUTE_COLUMN_WIDTH, typeof(int)))
					return (int)OptionKeyUser[EXECUTE_COLUMN_WIDTH];
				return 100;
			}
			set { OptionKeyUser[EXECUTE_COLUMN_WIDTH] = value; }
		}

		public static string LastActiveDeviceName
		{
			get
			{
				if (OptionKeyUser.HasValue(LAST_ACTIVE_DEVICE_NAME, typeof(string)))
					return (string)OptionKeyUser[LAST_ACTIVE_DEVICE_NAME];
				return string.Empty;
			}
			set { OptionKeyUser[LAST_ACTIVE_DEVICE_NAME] = value; }
		}

		public static string LastActiveDeviceAddress
		{
			get
			{
				if (OptionKeyUser.HasValue(LAST_ACTIVE_DEVICE_ADDRESS, typeof(string)))
					return (string)OptionKeyUser[LAST_ACTIVE_DEVICE_ADDRESS];
				return string.Empty;
			}
			set { OptionKeyUser[LAST_ACTIVE_DEVICE_ADDRESS] = value; }
		}

		/// <summary>
		/// Returns Size.Empty (0 by 0) until a size has been saved; the setter stores the
		/// converter's invariant string form.
		/// </summary>
		public static Size ResourceEditorSize
		{
			get
			{
				if (OptionKeyUser.HasValue(RESOURCE_EDITOR_SIZE, typeof(string)))
					return (Size)SIZE_CONVERTER.ConvertFromInvariantString((string)OptionKeyUser[RESOURCE_EDITOR_SIZE]);
				return Size.Empty;
			}
			set { OptionKeyUser[RESOURCE_EDITOR_SIZE] = SIZE_CONVERTER.ConvertToInvariantString(value); }
		}

		public static int ResourceEditorActiveTab
		{
			get
			{
				if (OptionKeyUser.HasValue(RESOURCE_EDITOR_ACTIVE_TAB, typeof(int)))
					return (int)OptionKeyUser[RESOURCE_EDITOR_ACTIVE_TAB];
				return 0;
			}
			set { OptionKeyUser[RESOURCE_EDITOR_ACTIVE_TAB] = value; }
		}

		public static bool FilterByTargetID
		{
			get
			{
				// Defaults to true: the stored bool is used only when one exists, because of the
				// short-circuit OR.
				return !OptionKeyUser.HasValue(FILTER_BY_TARGET_ID, typeof(bool)) || (bool)OptionKeyUser[FILTER_BY_TARGET_ID];
			}
			set { OptionKeyUser[FILTER_BY_TARGET_ID] = value; }
		}

		public static Size GatewaySize
		{
			get
			{
				if (OptionKeyUser.HasValue(GATEWAY_SIZE, typeof(string)))
					return (Size)SIZE_CONVERTER.ConvertFromInvariantString((string)OptionKeyUser[GATEWAY_SIZE]);
				return Size.Empty;
			}
			set { OptionKeyUser[GATEWAY_SIZE] = SIZE_CONVERTER.ConvertToInvariantString(value); }
		}

		public static IList<ISingleLicenseStoreTicket> TicketStorage
		{
			get
			{
				// Tickets are kept under the machine root rather than the user root, unlike the
				// other settings of this sub key.
				if (OptionKeyMachine.HasValue(TICKET_STORAGE, typeof(ArrayList)))
				{
					// The stored ArrayList is turned into StoreTicket items and then copied by
					// LINQ into a new list, so changes to the returned list are not saved until it
					// is assigned back.
					IEnumerable tickets = Extensions.ToList<StoreTicket>((ArrayList)OptionKeyMachine[TICKET_STORAGE]);
					return tickets.Cast<ISingleLicenseStoreTicket>().ToList();
				}
				return new LList<ISingleLicenseStoreTicket>();
			}
			set
			{
				// Assigning null leaves the stored list unchanged, so an empty list is the only
				// way to store no tickets.
				if (value != null)
				{
					ArrayList list = new ArrayList();
					// The foreach casts each element to StoreTicket, so any other
					// ISingleLicenseStoreTicket implementation throws InvalidCastException here.
					foreach (StoreTicket ticket in value)
						list.Add(ticket);
					OptionKeyMachine[TICKET_STORAGE] = list;
				}
			}
		}

		/// <summary>
		/// Looked up again on every access, so each getter and setter goes back to the option
		/// storage root and no key object is cached.
		/// </summary>
		private static IOptionKey OptionKeyUser
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
		}

		private static IOptionKey OptionKeyMachine
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentMachine).CreateSubKey(SUB_KEY); }
		}

		public static string CommunicationFavorites
		{
			get
			{
				if (OptionKeyUser.HasValue(COMMUNICATION_FAVORITES, typeof(string)))
					return (string)OptionKeyUser[COMMUNICATION_FAVORITES];
				return string.Empty;
			}
			set { OptionKeyUser[COMMUNICATION_FAVORITES] = value; }
		}

		public static IList<Guid> GatewayFavorites
		{
			get
			{
				if (OptionKeyUser.HasValue(GATEWAY_FAVORITES, typeof(ArrayList)))
					return Extensions.ToList<Guid>((ArrayList)OptionKeyUser[GATEWAY_FAVORITES]);
				return new LList<Guid>();
			}
			set
			{
				if (value != null)
				{
					ArrayList list = new ArrayList();
					foreach (Guid guid in value)
						list.Add(guid);
					OptionKeyUser[GATEWAY_FAVORITES] = list;
				}
			}
		}

		internal static bool IsFirstTime
		{
			get { return _bIsFirstTime; }
			set { _bIsFirstTime = value; }
		}

		public static bool UseClassicComPage
		{
			get
			{
				// A stored user choice takes priority; the OEM value and the first-time flag are
				// consulted only when none exists.
				if (OptionKeyDeviceEditor.HasValue(USE_CLASSIC_COM_PAGE, typeof(bool)))
					return (bool)OptionKeyDeviceEditor[USE_CLASSIC_COM_PAGE];

				bool bUseClassic = false;
				object oemValue;
				// An OEM entry that is not a bool is treated like a missing one, so it sets the
				// first-time flag and the result stays false.
				if (IsOemValueAvailable("DeviceEditor", "UseClassicComPage", out oemValue) && oemValue is bool)
					bUseClassic = (bool)oemValue;
				else
					_bIsFirstTime = true;
				return bUseClassic;
			}
			set { OptionKeyDeviceEditor[USE_CLASSIC_COM_PAGE] = value; }
		}

		public static AvailableComPageModez ComPageMode
		{
			get
			{
				if (OptionKeyDeviceEditor.HasValue(COM_PAGE_MODE, typeof(int)))
				{
					int nMode = (int)OptionKeyDeviceEditor[COM_PAGE_MODE];
					// Any int outside 0 to (number of enum members - 1) is ignored and the
					// defaults below decide instead.
					if (nMode >= 0 && nMode < Enum.GetValues(typeof(AvailableComPageModez)).Length)
					{
						// A stored Custom mode without a customizer is replaced by Standard, and
						// the setter saves that, so later reads return Standard directly.
						if (APEnvironment.ComPageCustomizerOrNull == null && nMode == (int)AvailableComPageModez.Custom)
						{
							ComPageMode = AvailableComPageModez.Standard;
							return AvailableComPageModez.Standard;
						}
						return (AvailableComPageModez)nMode;
					}
				}

				object oemValue;
				// An OEM true value for classic wins over any customizer default, and it does not
				// set the first-time flag or save the mode.
				if (IsOemValueAvailable("DeviceEditor", "UseClassicComPage", out oemValue) && oemValue is bool && (bool)oemValue)
					return AvailableComPageModez.Classic;

				// With a customizer that has a non-empty page name, its default mode is saved
				// through the setter and the first-time flag is set; a Classic default also sets
				// UseClassicComPage through the setter.
				if (APEnvironment.ComPageCustomizerOrNull != null && !string.IsNullOrEmpty(APEnvironment.ComPageCustomizerOrNull.ComPageName))
				{
					_bIsFirstTime = true;
					ComPageMode = APEnvironment.ComPageCustomizerOrNull.DefaultMode;
					return APEnvironment.ComPageCustomizerOrNull.DefaultMode;
				}

				// This getter may itself set the first-time flag when neither a stored bool nor an
				// OEM bool exists.
				if (UseClassicComPage)
					return AvailableComPageModez.Classic;
				return AvailableComPageModez.Standard;
			}
			set
			{
				// Choosing Classic also sets UseClassicComPage to true; other modes leave that
				// flag as it is.
				OptionKeyDeviceEditor[COM_PAGE_MODE] = (int)value;
				if (value == AvailableComPageModez.Classic)
					UseClassicComPage = true;
			}
		}

		public static bool ShowAllSyncFiles
		{
			get
			{
				// Defaults to false: true only when a bool true is stored.
				return OptionKeyDeviceEditor.HasValue(SHOW_ALL_SYNC_FILES, typeof(bool)) && (bool)OptionKeyDeviceEditor[SHOW_ALL_SYNC_FILES];
			}
			set { OptionKeyDeviceEditor[SHOW_ALL_SYNC_FILES] = value; }
		}

		public static bool ShowAccessRightsPage
		{
			get
			{
				// Defaults to true, unlike ShowAllSyncFiles.
				return !OptionKeyDeviceEditor.HasValue(SHOW_ACCESS_RIGHTS_PAGE, typeof(bool)) || (bool)OptionKeyDeviceEditor[SHOW_ACCESS_RIGHTS_PAGE];
			}
			set { OptionKeyDeviceEditor[SHOW_ACCESS_RIGHTS_PAGE] = value; }
		}

		/// <summary>
		/// A user-level sub key kept apart from OptionKeyUser for the communication-page settings.
		/// </summary>
		private static IOptionKey OptionKeyDeviceEditor
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY_DEVICE_EDITOR); }
		}

		/// <summary>
		/// Gives true only when the OEM customization has the entry and its value is non-null;
		/// otherwise value is null. The cast to IEngine3 throws InvalidCastException if the engine
		/// does not implement it.
		/// </summary>
		private static bool IsOemValueAvailable(string stSection, string stKey, out object value)
		{
			value = null;
			IEngine3 engine = (IEngine3)APEnvironment.Engine;
			if (engine.OEMCustomization.HasValue(stSection, stKey))
			{
				value = engine.OEMCustomization.GetValue(stSection, stKey);
				return value != null;
			}
			return false;
		}
	}
}
