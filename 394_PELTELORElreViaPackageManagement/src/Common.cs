/*
 * Shared helpers for package installation: fingerprinting files, directories and profiles,
 * expanding %NAME% placeholders in install paths, resolving repository and GatewayPLC folders,
 * enumerating local users, checking file-system rights, reading setup metadata and asking an OEM
 * callback whether a package may be installed. Placeholder expansion loops over
 * ExpandOneEnvironmentVariable, which asks ReplaceWithEnvironmentVariable for each value; that
 * method in turn draws on ResolveRepositoryLocation, GetPLCFolderFromIni and GetPlcFolderFromFile.
 * Several values are read once and then cached in static fields (KeepRepositories, the user list),
 * so later calls in the same process return the first result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Operations;
using PELTELOR.ElreVia.PackageManagement.Properties;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics.Contracts;
using System.Xml;
using System.Reflection;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal static class Common
	{
		public static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
		public static readonly Guid GUID_PACKAGE_MANAGEMENT_PLUGIN = new Guid("{90D7F9D2-27C9-4789-8250-6C18262B4A0E}");
		public static readonly CultureInfo[] CULTURES = new CultureInfo[] { new CultureInfo("de"), new CultureInfo("en"), new CultureInfo("it"), new CultureInfo("es"), new CultureInfo("ru"), new CultureInfo("ja"), new CultureInfo("zh-chs") };

		#region constants

		/// <summary>
		/// Cache for EnumerateUsers; stays null until the first call fills it, and is never rebuilt
		/// afterwards.
		/// </summary>
		private static string[] s_stUsers = null;
		private const string s_SystemLibraryRepositoryName = "System";
		private static bool? s_KeepRepositories = null;
		private static string s_CMDLINE_OPTION_REPOROOT = "repositoryRoot";
		private static string s_CMDLINE_KEEP_REPOSITORIES = "keepRepositories";
		#endregion

		#region properties

		/// <summary>
		/// Looks up the command-line switch on first access only and keeps the answer in
		/// s_KeepRepositories for the rest of the process.
		/// </summary>
		internal static bool KeepRepositories
		{
			get
			{
				if (!s_KeepRepositories.HasValue)
					s_KeepRepositories = ((IEngine9)APEnvironment.Engine).CommandLineManager.HasSwitch(s_CMDLINE_KEEP_REPOSITORIES);
				return s_KeepRepositories.Value;
			}
		}
		/// <summary>
		/// Name of the placeholder that ReplaceWithEnvironmentVariable resolves through
		/// ResolveRepositoryLocation.
		/// </summary>
		internal static string RepositoryLocation => "REPOSITORY_LOCATION";
		internal static bool DuringPackageInstallation { get; set; }
		internal static bool DeferredPackageInstallation { get; set; }
		/// <summary>
		/// First throws InvalidOperationException when no repository is named "System" (the
		/// comparison ignores case), so callers get no null here.
		/// </summary>
		internal static IManagedLibraryRepository SystemLibraryRepository => APEnvironment.ManagedLibraryMgr.GetAllRepositories().First(repo => repo.Name.Equals(s_SystemLibraryRepositoryName, StringComparison.InvariantCultureIgnoreCase));

		#endregion

		#region public methods

		/// <summary>
		/// Strips a trailing ".profile" left after the extension is removed, e.g. "Std.profile.xml"
		/// gives "Std.profile" and then "Std".
		/// </summary>
		public static string GetProfileName(string profilePath)
		{
            string profileName = LongPath.GetFileNameWithoutExtension(profilePath);
            if (profileName.EndsWith("profile"))
                return profileName.Replace(".profile", "");
            else
                return profileName;
        }

        /// <summary>
        /// Returns the exception without throwing it, so the caller decides whether to throw; an
        /// OEM-configured value takes precedence, and the "as" cast yields null if that value is
        /// not an Exception.
        /// </summary>
        public static Exception AssertPackageManagerOutOfDate(Version currentVersion, Version requestedVersion)
		{
			if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("PackageManager", "PackageManagerOutOfDateException"))
				return ((IEngine3)APEnvironment.Engine).OEMCustomization.GetValue("PackageManager", "PackageManagerOutOfDateException") as Exception;

			return new PackageManagerOutOfDateException(currentVersion, requestedVersion);
		}
		public static string GetCurrentExecutingDirectory(this Assembly assembly)
		{
			//Get Executing directory
			string executableDirectory = LongPath.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
			return executableDirectory;
		}
		
		/// <summary>
		/// The Uri constructor throws UriFormatException for relative strings, so only absolute
		/// paths or URIs reach the IsFile check; null or empty input gives false.
		/// </summary>
		internal static bool IsLocalPath(string stUrl)
		{
			if (string.IsNullOrEmpty(stUrl)) return false;

			Uri uri = new Uri(stUrl);
			return uri.IsFile;
		}
		
		/// <summary>
		/// Returns the first source marked Internal, or null when none is.
		/// </summary>
		internal static IRepositorySource GetSystemDeviceRepository(IRepositorySourceCollection sources)
		{
			foreach (IRepositorySource source in sources)
			{
				if (source.Internal)
					return source;
			}
			return null;
		}
		/// <summary>
		/// Produces the MD5 digest as upper-case hex byte pairs joined by dashes; a null name, a
		/// missing file or any read failure gives null instead of an exception.
		/// </summary>
		internal static string CalculateFileChecksum(string stFile)
		{
			if (stFile == null)
				return null;
			if (!LongPathFile.Exists(stFile))
				return null;
			try
			{
				MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
				return BitConverter.ToString(provider.ComputeHash(LongPathFile.ReadAllBytes(stFile)));
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// The result is a readable listing rather than a single hash: one "relative/path = file
		/// checksum" line per file, sorted by path, so two trees compare equal only if they hold
		/// the same relative paths with the same contents.
		/// </summary>
		internal static string CalculateDirectoryChecksum(string stDirectory)
		{
			if (stDirectory == null)
				return null;
			if (!LongPathDirectory.Exists(stDirectory))
				return null;

			Dictionary<string, string> chunks = new Dictionary<string, string>();
			// An empty base makes keys begin with "/", e.g. "/a.dll" and "/sub/b.dll".
			CalculateDirectoryChecksum(string.Empty, stDirectory, chunks);

			StringBuilder sb = new StringBuilder();
			List<string> keys = new List<string>(chunks.Keys);
			keys.Sort();
			foreach (string key in keys)
			{
				sb.AppendFormat("{0} = {1}", key, chunks[key]);
				sb.AppendLine();
			}

			return sb.ToString();
		}

		/// <summary>
		/// Walks the tree depth-first, extending the relative key prefix with each subdirectory
		/// name; a file whose checksum fails is stored with a null value, which appears as nothing
		/// after "= ".
		/// </summary>
		private static void CalculateDirectoryChecksum(string stBaseDirectory, string stDirectory, Dictionary<string, string> checksumParts)
		{
			if (stDirectory == null)
				return;
			if (!LongPathDirectory.Exists(stDirectory))
				return;

			Debug.Assert(null != checksumParts);

			string[] strFiles = LongPathDirectory.GetFiles(stDirectory, "*", SearchOption.TopDirectoryOnly);
			foreach (string file in strFiles)
				checksumParts[stBaseDirectory + "/" + LongPath.GetFileName(file)] = CalculateFileChecksum(file);

			string[] strDirs = LongPathDirectory.GetDirectories(stDirectory, "*", SearchOption.TopDirectoryOnly);
			foreach (string dir in strDirs)
				CalculateDirectoryChecksum(stBaseDirectory + "/" + LongPath.GetFileName(dir), dir, checksumParts);
		}

		/// <summary>
		/// Entries are sorted first so the digest does not depend on the order GetEntries returns
		/// them; each becomes the text "id = ConstraintTypeName hashcode", the UTF-8 bytes are
		/// concatenated, and the whole buffer is hashed with MD5.
		/// </summary>
		internal static string CalculateProfileChecksum(Profile profile)
		{
			if (null == profile)
				return null;

			List<Guid> ids = new List<Guid>(profile.GetEntries());
			ids.Sort();
			MemoryStream stream = new MemoryStream();
			foreach (Guid id in ids)
			{
				VersionConstraint constraint = profile.GetVersionConstraint(id);
				Debug.Assert(null != constraint);
				string text = string.Format("{0} = {1} {2}", id.ToString(), constraint.GetType().Name, constraint.GetHashCode().ToString(System.Globalization.CultureInfo.InvariantCulture));
				byte[] bytes = ASCIIEncoding.UTF8.GetBytes(text);
				stream.Write(bytes, 0, bytes.Length);
			}
			// ToArray still works after Close on a MemoryStream, so closing before hashing is
			// harmless.
			stream.Close();

			MD5CryptoServiceProvider crypto = new MD5CryptoServiceProvider();
			return BitConverter.ToString(crypto.ComputeHash(stream.ToArray()));
		}

		/// <summary>
		/// Formats as "kind: data", e.g. "File: setup.ini".
		/// </summary>
		internal static string GetDisplayText(IItem item)
		{
			Debug.Assert(null != item);
			return string.Format("{0}: {1}", item.GetKindText(), item.GetDataText());
		}

		internal static string GetDisplayText(IPostInstallAction action)
		{
			Debug.Assert(null != action);
			return string.Format("{0}: {1}", action.GetKindText(), action.GetDataText());
		}

		/// <summary>
		/// Replaces only the first %NAME% pair in the path. E.g. "%AP_ROOT%\x": index 0, indexEnd
		/// 8, variable "AP_ROOT", and the path becomes the root folder plus "\x". Returns whether
		/// the text changed, which ExpandEnvironmentVariables uses to decide whether to loop again.
		/// </summary>
		private static bool ExpandOneEnvironmentVariable(ref string path, IPackageInstallationContext context)
		{
			Debug.Assert(path != null);

			int index = path.IndexOf('%');
			// A lone '%' or a '%' in the last position means there is no pair to expand.
			if (index < 0 || index + 1 >= path.Length)
				return false;

			int indexEnd = path.IndexOf('%', index + 1);
			if (indexEnd < 0)
				return false;

			string variable = path.Substring(index + 1, indexEnd - index - 1);

			// special package manager variables
			string value = ReplaceWithEnvironmentVariable(context, variable);
			// An unresolved variable keeps its "%NAME%" text, leaving the path unchanged so the
			// caller's loop stops.
			if (value == null)
				value = path.Substring(index, indexEnd - index + 1);

			string pathOld = path;
			if ((indexEnd + 1) < pathOld.Length)
				path = pathOld.Substring(0, index) + value + pathOld.Substring(indexEnd + 1);
			else
				path = pathOld.Substring(0, index) + value;

			return pathOld != path;
		}

		/// <summary>
		/// User variables from an IPackageInstallationContext10 win over built-in names and are
		/// matched by their upper-cased name; the built-in switch below is case-sensitive, and any
		/// other name falls back to the process environment, which gives null when it is unset.
		/// </summary>
		private static string ReplaceWithEnvironmentVariable(IPackageInstallationContext context, string variable)
		{
			IPackage package = context.Package;
			// User variables
			if (context is IPackageInstallationContext10 newContext)
			{
				if (newContext.UserEnvironmentVariables?.ContainsKey(variable.ToUpper()) ?? false)
				{
					return newContext.UserEnvironmentVariables[variable.ToUpper()];
				}
			}
			string value = null;
			switch (variable)
			{
				case "AP_COMMON":
					value = ComponentManager.Singleton.CommonFolder;
					break;
				case "AP_COMMON32":
					value = ComponentManager.Singleton.Common32Folder;
					break;
				case "AP_PLUGINS":
					value = ComponentManager.Singleton.AdditionalPlugInsFolder ?? ComponentManager.Singleton.PlugInsFolder;
					break;
				case "AP_PROFILES":
					value = ComponentManager.Singleton.ProfilesFolder;
					break;
				case "AP_ROOT":
					value = ComponentManager.Singleton.RootFolder;
					break;
				case "DESKTOP":
					value = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
					break;
				case "DESKTOP_DIRECTORY":
					value = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
					break;
				case "APP_DATA_ELREVIA":
					value = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
					value = LongPath.Combine(value, ((IEngine3)APEnvironment.Engine).OEMCustomization.ProductPathComponent);
					break;
				case "COMMON_APP_DATA_ELREVIA":
					value = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
					value = LongPath.Combine(value, ((IEngine3)APEnvironment.Engine).OEMCustomization.ProductPathComponent);
					break;
				// Uses the ini setting, otherwise the GatewayPLC folder next to the root folder;
				// an empty string (not null) is returned when the folder is missing, so the
				// placeholder is replaced by nothing rather than kept.
				case "GATEWAYPLC":
					value = GetPLCFolderFromIni();
					if (string.IsNullOrEmpty(value))
						value = LongPath.GetFullPath(LongPath.Combine(ComponentManager.Singleton.RootFolder, "..\\GatewayPLC"));
					if (!LongPathDirectory.Exists(value))
						value = string.Empty;
					break;
				case "GATEWAYPLC_CFG_CRTWIN":
					value = GetPlcFolderFromFile("GATEWAYPLC_CFG_CRTWIN");
					break;
				case "GATEWAYPLC_CFG_GTW":
					value = GetPlcFolderFromFile("GATEWAYPLC_CFG_GTW");
					break;
				case "GATEWAYPLC_CFG_HMI":
					value = GetPlcFolderFromFile("GATEWAYPLC_CFG_HMI");
					break;
				case "GATEWAYPLC_CFG_SM":
					value = GetPlcFolderFromFile("GATEWAYPLC_CFG_SM");
					break;
				case "GATEWAYPLC_CFG_RTV":
					value = GetPlcFolderFromFile("GATEWAYPLC_CFG_RTV");
					break;
				case "PACKAGE_VERSION":
					value = package.Version.ToString();
					break;
				case "PACKAGE_NAME":
					value = package.Name.LocalizedString;
					break;
				case "ACTIVE_PROFILE":
					value = APEnvironment.ProfileName;
					break;
				case "REPOSITORY_LOCATION":
					value = ResolveRepositoryLocation();
					break;
				case "GLOBAL_DEPENDENCIES":
					value = ComponentManager.Singleton.AdditionalProfilesFolder ?? ComponentManager.Singleton.ProfilesFolder;
					break;
				default:
					value = Environment.GetEnvironmentVariable(variable);
					break;
			}
			return value;
		}

		/// <summary>
		/// Rooted paths pass through unchanged; e.g. "Repos" with base "R\Settings" becomes
		/// "R\Settings\Repos".
		/// </summary>
		private static string MakeAbsolutePathIfRelative(string path, string basePath)
		{
			if (System.IO.Path.IsPathRooted(path))
				return path;
			return System.IO.Path.Combine(basePath, path);
		}

		/// <summary>
		/// Precedence: the repositoryRoot command-line option, then the OEM RepositoryRoot value,
		/// then Configuration/RepositoryRoot in Settings\RepositoryLocations.ini, then PROGRAMDATA
		/// plus the product path component. Relative values from the first three are resolved
		/// against the root folder's Settings directory.
		/// </summary>
		private static string ResolveRepositoryLocation()
		{

			string stRootFolder = LongPath.Combine(ComponentManager.Singleton.RootFolder, "Settings");
			string root = ((IEngine9)APEnvironment.Engine).CommandLineManager.GetOption(s_CMDLINE_OPTION_REPOROOT);
			if (!string.IsNullOrEmpty(root))
				return MakeAbsolutePathIfRelative(root, stRootFolder);

			if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("PackageManager", "RepositoryRoot"))
				return MakeAbsolutePathIfRelative(((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue("PackageManager", "RepositoryRoot"), stRootFolder);

			try
			{
				string location = LongPath.Combine(stRootFolder, "RepositoryLocations.ini");
				if (LongPathFile.Exists(location))
				{
					IniFile ini = new IniFile();
					ini.Load(location);
					IniSection section = ini.ReadSection("Configuration");
					IniSectionEntry entry = section?.GetSectionEntry("RepositoryRoot");
					if (entry != null)
						return MakeAbsolutePathIfRelative(entry.GetValue(), stRootFolder);
				}
			}
			catch
			{ }

			return LongPath.Combine(Environment.GetEnvironmentVariable("PROGRAMDATA"), Common.ProductPathComponent);
		}

		/// <summary>
		/// Reads GatewayPLC from the ini section named after the active profile, falling back to
		/// the "Default" section; a relative value is resolved against the root folder itself, not
		/// Settings. Any failure yields an empty string.
		/// </summary>
		private static string GetPLCFolderFromIni()
		{
			string stValGatewayPLC = string.Empty;

			try
			{
				string stRootFolder = LongPath.Combine(ComponentManager.Singleton.RootFolder, "Settings");
				string stIniFile = LongPath.Combine(stRootFolder, "RepositoryLocations.ini");
				if (LongPathFile.Exists(stIniFile))
				{
					IniFile ini = new IniFile();
					ini.Load(stIniFile);
					IniSection section = ini.ReadSection(APEnvironment.ProfileName);
					if (null == section)
						section = ini.ReadSection("Default");
					if (section != null)
					{
						IniSectionEntry entry = section.GetSectionEntry("GatewayPLC");
						if (null != entry)
						{
							stValGatewayPLC = entry.GetValue();
							if (!LongPath.IsPathRooted(stValGatewayPLC))
								stValGatewayPLC = LongPath.GetFullPath(LongPath.Combine(ComponentManager.Singleton.RootFolder, stValGatewayPLC));
						}
					}
				}
			}
			catch
			{ }
			return stValGatewayPLC;
		}
		/// <summary>
		/// Resolves the GatewayPLC folder as the GATEWAYPLC case does, but reports an error through
		/// the message service when it is missing, then opens the config file for the requested
		/// type and looks for a working-directory line.
		/// </summary>
		private static string GetPlcFolderFromFile(string configtype)
		{
			string defaultConfigFolderDirName = GetPLCFolderFromIni();
			if (string.IsNullOrEmpty(defaultConfigFolderDirName))
				defaultConfigFolderDirName = LongPath.GetFullPath(LongPath.Combine(ComponentManager.Singleton.RootFolder, "..\\GatewayPLC"));

			if (!LongPathDirectory.Exists(defaultConfigFolderDirName))
			{
				APEnvironment.MessageService.Error(Resources.GateWayPlcFolderError, "GateWayPlcFolderError");
				return string.Empty;
			}

			string strfilePath = defaultConfigFolderDirName;
			switch (configtype)
			{
				case "GATEWAYPLC_CFG_CRTWIN":
					strfilePath = LongPath.Combine(defaultConfigFolderDirName, "ELREVIAControl.cfg");
					break;

				case "GATEWAYPLC_CFG_GTW":
					strfilePath = LongPath.Combine(defaultConfigFolderDirName, "Gateway.cfg");
					break;

				case "GATEWAYPLC_CFG_HMI":
					strfilePath = LongPath.Combine(defaultConfigFolderDirName, "ELREVIAHMI.cfg");
					break;

				case "GATEWAYPLC_CFG_SM":
					strfilePath = LongPath.Combine(defaultConfigFolderDirName, "ELREVIASoftMotion.cfg");
					break;

				case "GATEWAYPLC_CFG_RTV":
					strfilePath = LongPath.Combine(defaultConfigFolderDirName, "targetvisuremote.cfg");
					break;
			}

			// A missing or empty config file falls back to the GatewayPLC folder itself.
			if (!LongPathFile.Exists(strfilePath))
				return defaultConfigFolderDirName;

			string[] strLines = LongPathFile.ReadAllLines(strfilePath);
			if ((null == strLines) || (!strLines.Any()))
				return defaultConfigFolderDirName;

			// The first line whose trimmed, lower-cased text starts with
			// "windows.workingdirectory=" wins; its remainder is returned lower-cased, e.g.
			// "Windows.WorkingDirectory=D:\Gw" gives "d:\gw".
			for (int i = 0; i < strLines.Length; i++)
			{
				if (strLines[i].Trim().ToLower().StartsWith("windows.workingdirectory=") && (i + 1 <= strLines.Length))
				{
					return strLines[i].Trim().ToLower().Replace("windows.workingdirectory=", "");
				}
			}

			return defaultConfigFolderDirName;
		}
		/// <summary>
		/// OEM override of the product folder name, defaulting to "ELREVIA"; used both for the
		/// APP_DATA placeholders and for the last repository-location fallback.
		/// </summary>
		private static string ProductPathComponent
		{
			get
			{
				if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue(null, "ProductPathComponent"))
					return ((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue(null, "ProductPathComponent");
				return "ELREVIA";
			}
		}

		/// <summary>
		/// Expansion restarts from the start of the string after each replacement, so a substituted
		/// value that itself holds %NAME% is expanded in a later pass.
		/// </summary>
		internal static string ExpandEnvironmentVariables(string stPath, IPackageInstallationContext context)
		{
			while (ExpandOneEnvironmentVariable(ref stPath, context)) ;
			return stPath;
		}

		//\brief Enumerates the users on the machine.
		internal static string[] EnumerateUsers()
		{
			if (null == s_stUsers)
			{
				List<string> lstUsers = new List<string>();
				// Finds the AppData path relative to the current profile, e.g. profile
				// "C:\USERS\U1" and AppData "C:\USERS\U1\APPDATA\ROAMING" give "APPDATA\ROAMING";
				// every sibling profile folder containing that subpath is then counted as a user.
				string stAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).ToUpperInvariant();
				string stUserProfileFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile).ToUpperInvariant();
				string stCurrentUser = Environment.UserName.ToUpperInvariant();
				DirectoryInfo curentuserFold = new DirectoryInfo(stUserProfileFolder);
				DirectoryInfo spacificUserFold = curentuserFold.Parent;
				// A profile folder without a parent leaves only the current user.
				if (spacificUserFold == null)
				{
					s_stUsers = new string[] { stCurrentUser };
					return s_stUsers;
				}
				else
				{
					string subFolderPath = string.Empty;
					try
					{
						// Remove throws when the AppData path is shorter than the profile path;
						// the catch then falls back to the current user alone.
						subFolderPath = stAppDataFolder.Remove(0, stUserProfileFolder.Length).TrimStart(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
					}
					catch
					{
						s_stUsers = new string[] { stCurrentUser };
						return s_stUsers;
					}
					// Folder names are returned as found on disk, while the fallback entries above
					// are upper-cased.
					DirectoryInfo[] spacificUserFolders = spacificUserFold.GetDirectories();
					foreach (DirectoryInfo userfold in spacificUserFolders)
					{
						string stUsername = userfold.Name;
						if (LongPathDirectory.Exists(LongPath.Combine(userfold.FullName, subFolderPath)))
						{
							lstUsers.Add(stUsername);
						}
					}
					s_stUsers = lstUsers.ToArray();
				}
			}
			return s_stUsers;
		}
		//\brief Checks whether the user has write acceess to the path.
		internal static bool WriteAccess(string path)
		{
			return CheckAccess(path, true, false);
		}

		//\brief Checks whether the user has execute acceess to the path.
		internal static bool ExecuteAccess(string path)
		{
			return CheckAccess(path, false, true);
		}

		//\brief Checks whether the user has acceess to the path.
		private static bool CheckAccess(string path, bool write, bool execute)
		{
			// Rules include explicit and inherited entries, with identities as SIDs so they can be
			// matched against the current user's SID and group SIDs.
			AuthorizationRuleCollection rules;
			if (LongPathFile.Exists(path))
			{
				rules = AuthFile.GetAccessControl(path).GetAccessRules(true, true, typeof(SecurityIdentifier));
			}
			else if (LongPathDirectory.Exists(path))
			{
				rules = Directory.GetAccessControl(path).GetAccessRules(true, true, typeof(SecurityIdentifier));
			}
			else
			{
				rules = null;
			}

			if (null != rules)
			{
				IdentityReferenceCollection groups = WindowsIdentity.GetCurrent().Groups;
				string sUserIdentity = WindowsIdentity.GetCurrent().User.Value;

				FileSystemRights rights = 0;
				if (write)
					rights |= FileSystemRights.Write;
				if (execute)
					rights |= FileSystemRights.ReadAndExecute;

				// first check for deny
				if (rules.OfType<FileSystemAccessRule>().Any(r => (groups.Contains(r.IdentityReference) || r.IdentityReference.Value == sUserIdentity) && (r.AccessControlType == AccessControlType.Deny) && ((r.FileSystemRights & rights) == rights)))
					return false;

				// then check for allow
				if (!rules.OfType<FileSystemAccessRule>().Any(r => (groups.Contains(r.IdentityReference) || r.IdentityReference.Value == sUserIdentity) && (r.AccessControlType == AccessControlType.Allow) && ((r.FileSystemRights & rights) == rights)))
					return false;

				return true;    // ok
			}
			else
			{
				// For a path that does not exist yet, the nearest existing ancestor decides;
				// reaching a path with no parent gives false.
				string stParent = LongPath.GetDirectoryName(path);
				return (!string.IsNullOrEmpty(stParent)) && CheckAccess(stParent, write, execute);
			}
		}
		/// <summary>
		/// Reads IDEExecutable, StartMenuFolder, IconFile and IconIndex elements under the root of
		/// SetupInfo.xml in the common folder. Returns true whenever the file loads, even if some
		/// elements are absent (those outputs are null); a missing file or any exception gives
		/// false with all outputs null.
		/// </summary>
		internal static bool GetSetupInfo(out string ideExecutable, out string startMenuFolder, out string iconFile, out int? iconIndex)
		{
			try
			{
				string stFile = LongPath.Combine(ComponentManager.Singleton.CommonFolder, "SetupInfo.xml");
				if (!LongPathFile.Exists(stFile))
				{
					ideExecutable = null;
					startMenuFolder = null;
					iconFile = null;
					iconIndex = null;
					return false;
				}

				XmlDocument doc = new XmlDocument();
				using (var stream = LongPathFile.Open(stFile, FileMode.Open, FileAccess.Read, FileShare.Read, 1024, FileOptions.None))
				{
					doc.Load(stream);
				}

				if (doc.DocumentElement["IDEExecutable"] != null)
					ideExecutable = doc.DocumentElement["IDEExecutable"].InnerText;
				else
					ideExecutable = null;

				if (doc.DocumentElement["StartMenuFolder"] != null)
					startMenuFolder = doc.DocumentElement["StartMenuFolder"].InnerText;
				else
					startMenuFolder = null;

				if (doc.DocumentElement["IconFile"] != null)
					iconFile = doc.DocumentElement["IconFile"].InnerText;
				else
					iconFile = null;

				if (doc.DocumentElement["IconIndex"] != null)
				{
					// A non-numeric IconIndex leaves the index null rather than failing the whole
					// read.
					if (int.TryParse(doc.DocumentElement["IconIndex"].InnerText, out int result))
						iconIndex = result;
					else
						iconIndex = null;
				}
				else
					iconIndex = null;

				return true;
			}
			catch
			{
				ideExecutable = null;
				startMenuFolder = null;
				iconFile = null;
				iconIndex = null;
				return false;
			}
		}
		/// <summary>
		/// Runs the action up to ten times with a 200 ms pause after each failure (at most 1.8 s of
		/// waiting); the exception from the tenth attempt is rethrown.
		/// </summary>
		internal static void ExecuteHaveMercy(Action action)
		{
			for (int i = 0; i < 10; ++i)
			{
				try
				{
					action();
					break;
				}
				catch (Exception ex)
				{
					if (i == 9)
						throw ex;
					System.Threading.Thread.Sleep(200);
				}
			}
		}

		/// <summary>
		/// Consults an OEM Func&lt;Guid, Version, Exception&gt; callback; a non-null result blocks
		/// installation and is handed back through ex. No callback, or a value of another type,
		/// allows installation.
		/// </summary>
		internal static bool CanInstallPackage(IPackage package, out Exception ex)
		{
			ex = null;

			if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("PackageManager", "InstallationCallback"))
			{
				if (((IEngine3)APEnvironment.Engine).OEMCustomization.GetValue("PackageManager", "InstallationCallback") is Func<Guid, Version, Exception> callback)
				{
					ex = callback(package.Id, package.Version);
					if (ex != null)
						return false;
				}
			}
			return true;
		}
		#endregion
	}
}
