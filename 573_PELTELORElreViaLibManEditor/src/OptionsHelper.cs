/*
 * Reads and writes the library manager's persisted settings through the option storage. Every
 * accessor rebuilds its key on each use from one of three roots (current, project user or machine)
 * plus SUB_KEY. Per-view settings add a further sub key named after a persistency Guid. Getters
 * return a stored value only when it exists with the expected type; otherwise they return a fixed
 * default. Setters store values under the same names.
 */
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor {
	internal static class OptionsHelper {
		/// <summary>
		/// These strings are the value names stored under SUB_KEY. Renaming one makes values saved
		/// under the old name unreadable.
		/// </summary>
		private const string LIBRARY_DOWNLOAD_NOT_SUPPORTED = "LibraryDownloadNotSupported";
		private const string LIBRARY_DOWNLOAD_DEFAULT_SERVER = "LibraryDownloadDefaultServer";
		private const string LIBRARY_DOWNLOAD_SERVERS = "LibraryDownloadServers";
		private const string LIBRARY_DOWNLOAD_DISABLED_SERVERS = "LibraryDownloadDisabledServers";
		private const string COMPANY_FILTER = "CompanyFilter";
		private const string GROUP_BY_CATEGORY = "GroupByCategory";
		private const string EXPERT_MODE = "ExpertMode";
		private const string CHECK_FOR_UPDATES_ON_LOAD = "CheckForUpdatesOnLoad";
		private const string FIND_LIBRARY_MATCH_CASE = "FindLibraryMatchCase";
		private const string FIND_LIBRARY_INCLUDE_COMMENTS = "FindLibraryIncludeComments";
		private const string FIND_LIBRARY_PICK_LIST = "FindLibraryPickList";
		private const string EXPORT_LIBRARY_PARAMETER_DIRECTORY = "ExportLibraryParameterDirectory";
		private const string LIBRARY_BROWSER_2_LIST_VIEW = "LibraryBrowser2ListView";
		private const string SHOW_ADD_LIBRARIES_WITHOUT_PLACEHOLDER = "ShowAddLibrariesWithoutPlaceholdersCommand";
		private const string SHOW_DEFAULT_LIBRARY_PROPERTY = "ShowDefaultLibraryProperty";
		private const string PARAMETER_LISTS_COLLAPSED = "ParameterListsCollapsed";
		private const string EXPORT_LIBRARY_DIRECTORY = "ExportLibraryDirectory";

		/// <summary>
		/// Every key built in this class, under any root, places its values beneath this sub key.
		/// </summary>
		private const string SUB_KEY = "{816F0281-00D5-4d94-AF82-41F3F6A77C51}";

		#region Library Download

		/// <summary>
		/// False unless the machine root holds a bool set to true. Machine values are only read in
		/// this class.
		/// </summary>
		public static bool LibraryDownloadNotSupported {
			get {
				return (MachineOptionKey.HasValue(LIBRARY_DOWNLOAD_NOT_SUPPORTED, typeof(bool)) && (bool)MachineOptionKey[LIBRARY_DOWNLOAD_NOT_SUPPORTED]);
			}
		}

		/// <summary>
		/// A built-in address is returned when no string is stored.
		/// </summary>
		public static string LibraryDownloadDefaultServer {
			get {
				return (MachineOptionKey.HasValue(LIBRARY_DOWNLOAD_DEFAULT_SERVER, typeof(string)) ? (string)MachineOptionKey[LIBRARY_DOWNLOAD_DEFAULT_SERVER] : "https://store.example/Libs/");
			}
		}

		/// <summary>
		/// A stored list is returned as is, even when empty. Without one, a new list holds just the
		/// default server, or nothing when that is blank. This fallback list is not written back
		/// until the setter runs.
		/// </summary>
		public static ArrayList LibraryDownloadServers {
			get {
				if (OptionKey.HasValue(LIBRARY_DOWNLOAD_SERVERS, typeof(ArrayList))) {
					return ((ArrayList)OptionKey[LIBRARY_DOWNLOAD_SERVERS]);
				}

				ArrayList stServers = new ArrayList();
				string stDefaultServer = LibraryDownloadDefaultServer;
				if (!string.IsNullOrWhiteSpace(stDefaultServer)) {
					stServers.Add(stDefaultServer);
				}
				return (stServers);
			}

			set {
				OptionKey[LIBRARY_DOWNLOAD_SERVERS] = value;
			}
		}

		/// <summary>
		/// Returns a new empty list when nothing is stored.
		/// </summary>
		public static ArrayList LibraryDownloadDisabledServers {
			get {
				if (OptionKey.HasValue(LIBRARY_DOWNLOAD_DISABLED_SERVERS, typeof(ArrayList))) {
					return ((ArrayList)OptionKey[LIBRARY_DOWNLOAD_DISABLED_SERVERS]);
				}

				return (new ArrayList());
			}

			set {
				OptionKey[LIBRARY_DOWNLOAD_DISABLED_SERVERS] = value;
			}
		}
		#endregion


		/// <summary>
		/// The filter lives under a nested key named by the Guid in braced "B" form. The getter
		/// returns null when no string is stored.
		/// </summary>
		public static string GetCompanyFilter(Guid persistencyKey) {
			if (GetOptionKey(persistencyKey).HasValue(COMPANY_FILTER, typeof(string))) {
				return ((string)GetOptionKey(persistencyKey)[COMPANY_FILTER]);
			}

			return (null);
		}

		public static void SetCompanyFilter(Guid persistencyKey, string stCompanyFilter) {
			GetOptionKey(persistencyKey)[COMPANY_FILTER] = stCompanyFilter;
		}

		/// <summary>
		/// Grouping defaults to true when unset, unlike the other bool options here, which default
		/// to false.
		/// </summary>
		public static bool GetGroupByCategory(Guid persistencyKey) {
			return (GetOptionKey(persistencyKey).HasValue(GROUP_BY_CATEGORY, typeof(bool)) ? (bool)GetOptionKey(persistencyKey)[GROUP_BY_CATEGORY] : true);
		}

		public static void SetGroupByCategory(Guid persistencyKey, bool bGroupByCategory) {
			GetOptionKey(persistencyKey)[GROUP_BY_CATEGORY] = bGroupByCategory;
		}

		public static bool GetExpertMode(Guid persistencyKey) {
			return (GetOptionKey(persistencyKey).HasValue(EXPERT_MODE, typeof(bool)) && (bool)GetOptionKey(persistencyKey)[EXPERT_MODE]);
		}

		public static void SetExpertMode(Guid persistencyKey, bool bExpertMode) {
			GetOptionKey(persistencyKey)[EXPERT_MODE] = bExpertMode;
		}

		/// <summary>
		/// A missing value, or one stored with another type, reads as false.
		/// </summary>
		public static bool LibraryBrowser2ListView {
			get { return OptionKey.HasValue(LIBRARY_BROWSER_2_LIST_VIEW, typeof(bool)) && (bool)OptionKey[LIBRARY_BROWSER_2_LIST_VIEW];}
			set { OptionKey[LIBRARY_BROWSER_2_LIST_VIEW] = value;}
		}

		internal static bool ShowAddLibrariesWithoutPlaceholdersCommand {
			get {return OptionKey.HasValue(SHOW_ADD_LIBRARIES_WITHOUT_PLACEHOLDER, typeof(bool)) && (bool)OptionKey[SHOW_ADD_LIBRARIES_WITHOUT_PLACEHOLDER];}
			set { OptionKey[SHOW_ADD_LIBRARIES_WITHOUT_PLACEHOLDER] = value; }
		}

		internal static bool ShowDefaultLibraryProperty {
			get { return OptionKey.HasValue(SHOW_DEFAULT_LIBRARY_PROPERTY, typeof(bool)) && (bool)OptionKey[SHOW_DEFAULT_LIBRARY_PROPERTY]; }
			set { OptionKey[SHOW_DEFAULT_LIBRARY_PROPERTY] = value; }
		}

		internal static bool ParameterListsCollapsed {
			get { return OptionKey.HasValue(PARAMETER_LISTS_COLLAPSED, typeof(bool)) && (bool)OptionKey[PARAMETER_LISTS_COLLAPSED];}
			set {
				OptionKey[PARAMETER_LISTS_COLLAPSED] = value;
			}
		}

		public static string ExportLibrariesDirectory {
			get {
				if (OptionKey.HasValue(EXPORT_LIBRARY_DIRECTORY, typeof(string))) {
					return (string)OptionKey[EXPORT_LIBRARY_DIRECTORY];
				}
				return (null);
			}

			set {
				OptionKey[EXPORT_LIBRARY_DIRECTORY] = value;
			}
		}

		public static string ExportLibraryParameterDirectory {
			get {
				if (OptionKey.HasValue(EXPORT_LIBRARY_PARAMETER_DIRECTORY, typeof(string))) {
					return ((string)OptionKey[EXPORT_LIBRARY_PARAMETER_DIRECTORY]);
				}
				return (null);
			}

			set {
				OptionKey[EXPORT_LIBRARY_PARAMETER_DIRECTORY] = value;
			}
		}

		/// <summary>
		/// Stored under the project user root, so this setting follows the project user rather than
		/// the current root.
		/// </summary>
		public static bool CheckForUpdatesOnLoad {
			get { 
				return ProjectUserOptionKey.HasValue(CHECK_FOR_UPDATES_ON_LOAD, typeof(bool)) && (bool)ProjectUserOptionKey[CHECK_FOR_UPDATES_ON_LOAD];
			}

			set { ProjectUserOptionKey[CHECK_FOR_UPDATES_ON_LOAD] = value; }
		}

		public static bool FindLibraryMatchCase {
			get { return OptionKey.HasValue(FIND_LIBRARY_MATCH_CASE, typeof(bool)) && (bool)OptionKey[FIND_LIBRARY_MATCH_CASE]; }
			set { OptionKey[FIND_LIBRARY_MATCH_CASE] = value; }
		}

		public static bool FindLibraryIncludeComments {
			get { return OptionKey.HasValue(FIND_LIBRARY_INCLUDE_COMMENTS, typeof(bool)) && (bool)OptionKey[FIND_LIBRARY_INCLUDE_COMMENTS]; }
			set { OptionKey[FIND_LIBRARY_INCLUDE_COMMENTS] = value; }
		}

		/// <summary>
		/// Returns an empty array when no string array is stored.
		/// </summary>
		public static string[] FindLibraryPickList {
			get { 
				return OptionKey.HasValue(FIND_LIBRARY_PICK_LIST, typeof(string[])) ? (string[])OptionKey[FIND_LIBRARY_PICK_LIST] : new string[0]; 
			}
		}

		/// <summary>
		/// Keeps the list most recent first, without duplicates, and at most 16 entries long. For
		/// example, adding "b" to [a, b, c] gives [b, a, c]. Adding a new term to a full list of 16
		/// drops the oldest entry.
		/// </summary>
		public static void AddToFindLibraryPickList(string st) {
			LList<string> items = new LList<string>(FindLibraryPickList);
			items.Remove(st);
			items.Insert(0, st);
			while (items.Count > 16) {
				items.RemoveAt(items.Count - 1);
			}

			OptionKey[FIND_LIBRARY_PICK_LIST] = items.ToArray();
		}

		/// <summary>
		/// The sub key is requested again on every access, so a HasValue check followed by a read
		/// opens it twice.
		/// </summary>
		private static IOptionKey OptionKey {
			get {
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Current).CreateSubKey(SUB_KEY);
			}
		}

		/// <summary>
		/// Settings for each persistency key stay separate because each Guid gets its own nested
		/// key under SUB_KEY.
		/// </summary>
		private static IOptionKey GetOptionKey(Guid persistencyKey) {
			return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Current).CreateSubKey(SUB_KEY).CreateSubKey(persistencyKey.ToString("B"));
		}

		private static IOptionKey ProjectUserOptionKey {
			get {
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.ProjectUser).CreateSubKey(SUB_KEY);
			}
		}

		private static IOptionKey MachineOptionKey {
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Machine).CreateSubKey(SUB_KEY); }
		}
	}
}
