/*
 * Keeps one process-wide, newest-first list of motion profiles read from a profile directory, and
 * tracks which profile version the project uses. On first access the singleton resolves the
 * directory, moves pending .lmprofile files from the temp folder into it, and loads each one
 * through LanrovelMotionProfile.Create. Only the first file seen per version is kept.
 * LanrovelMotionVersion stores the chosen version in the options and copies project options into
 * the workspace object. It then raises VersionChanged and can force a clean-all. After a device
 * update, a stored version with no loaded profile is replaced by the first available one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WorkspaceObject;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.IniFiles;
using System.Linq;
using PELTELOR.ElreVia.Core;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles
{
	internal class LanrovelMotionProfiles
	{
		#region Singleton

		/// <summary>
		/// Created on first access to Singleton. Construction does file I/O and subscribes to
		/// device updates.
		/// </summary>
		private static LanrovelMotionProfiles s_singleton = null;

		public static LanrovelMotionProfiles Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					Trace.WriteLine($"new LanrovelMotionProfiles()");
					s_singleton = new LanrovelMotionProfiles();
				}
				return s_singleton;
			}
		}

		private LanrovelMotionProfiles()
		{
			// The directory must be resolved first, because creating, moving and collecting all
			// use ProfileDir.
			GetProfileDir();

			if (!Directory.Exists(ProfileDir))
				Directory.CreateDirectory(ProfileDir);
			MoveTempProfileToProfileDir();

			CollectProfiles();
			APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
		}

		public void OnDeviceUpdated(object sender, DeviceEventArgs e)
		{
			// The available versions are rebuilt first. If the stored version has no matching
			// header, First throws, and the catch switches to the first available version with a
			// clean-all.
			UpdateAvailableVersions();
			var version = LanrovelMotionVersion.GetVersion();

			try
			{
				AvailableVersions.First(x => x.Version == version);
			}
			catch
			{
				LanrovelMotionVersion.SetNewestVersion(true);
			}
		}

		public void UpdateAvailableVersions()
		{
			// Projects each loaded profile to its header and removes duplicate headers with
			// Fun.Unique.
			ICollection<FASTProfileHeader> versions = Fun.Unique<FASTProfileHeader>(
										Fun.Map<ILanrovelMotionProfile, FASTProfileHeader>(p => p.Header, Profiles));
			AvailableVersions = versions;
		}

		public IEnumerable<FASTProfileHeader> AvailableVersions { get; private set; }

		#endregion

		#region Member

		public IList<ILanrovelMotionProfile> Profiles { get; private set; }

		public IList<string> DisplayNames { get; private set; }

		public string ProfileDir { get; private set; }


		#endregion
		#region Support-Methoden
		public bool ProfilesSupported()
		{
			//deviceStub from PrimaryProject
			foreach (var deviceStub in APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(APEnvironment.Engine.Projects.PrimaryProject.Handle, typeof(IDeviceObject)))
			{
				// Reads the device description custom items for each device whose host stub is
				// itself; the returned values are not used here.
				if (deviceStub.ObjectGuid == APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceStub.ObjectGuid).ObjectGuid)
				APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(deviceStub.ObjectGuid);
			}

			var activeApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
			// Support is decided only by the active application's device description, and is false
			// when it has none.
			var deviceDes = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(activeApplication);

			if (deviceDes != null)
				return deviceDes.SupportFASTProfile;
			else
				return false;
		}
		private static Version prvMinVersionSupported()
		{
			var activeApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
			var deviceDes = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(activeApplication);

			if (deviceDes != null)
				return deviceDes.MinFASTProfileVersion;
			else
				return new Version(0,0,0,0);
		}
		public Version MinVersionSupported()
		{
			return prvMinVersionSupported();
		}
		private static Version prvMaxVersionSupported()
		{
			var activeApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
			var deviceDes = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(activeApplication);

			if (deviceDes != null)
				return deviceDes.MaxFASTProfileVersion;
			else
				return new Version(0, 0, 0, 0);
		}
		public Version MaxVersionSupported()
		{
			return prvMaxVersionSupported();
		}

		public ILanrovelMotionProfile FindMatchingProfile(Version v)
		{
			foreach (LanrovelMotionProfile p in Profiles)
			{
				// Profiles is sorted newest first, so the first version not above v is the newest
				// one that fits. For example, with 3.0, 2.1 and 2.0 loaded, v = 2.5 returns 2.1,
				// and v = 1.0 returns null.
				if (p.Header.Version <= v)
					return p;
			}
			return null;
		}

		public ILanrovelMotionProfile FindExactProfile(Version v)
		{
			foreach (LanrovelMotionProfile p in Profiles)
			{
				if (p.Header.Version == v)
					return p;
			}
			return null;
		}

		public ILanrovelMotionProfile FindProfileByVersion(Version v)
		{
			ILanrovelMotionProfile result = null;
			// Unlike FindExactProfile, a null version returns null without scanning the list.
			if (v != null)
			{
				foreach (LanrovelMotionProfile profile in Profiles)
				{
					if (profile.Header.Version == v)
					{
						result = profile;
						break;
					}
				}
			}
			return result;
		}
		#endregion

		#region Fetch Profile dir
		private void GetProfileDir()
		{
			const string PROFILE_INI_FILE = "RepositoryLocations.ini";
			const string PROFILE_MOTION_SECTION = "Lanrovel Motion Profiles";
			try
			{
				var iniFile = new IniFile();
				var settingsDir = Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");
				// Lookup order: the ini section named after APEnvironment.ProfileName, then
				// "Default", then the "Lanrovel Motion Profiles" entry in that section.
				iniFile.Load(Path.Combine(settingsDir, PROFILE_INI_FILE));

				var iniSection = iniFile.ReadSection(APEnvironment.ProfileName);
				if (iniSection == null)
					iniSection = iniFile.ReadSection("Default");

				// If neither section exists, iniSection is null. The resulting exception lands in
				// the catch, which falls back to the stored option or the default folder.
				var sectionEntry = iniSection.GetSectionEntry(PROFILE_MOTION_SECTION);
				if (sectionEntry != null)
				{
					ProfileDir = sectionEntry.GetValue();
				}
				else
				{
					ProfileDir = OptionHelper.GetProfileDirectory();
					// A directory already stored in the options is used as-is and returns without
					// being saved again. Without one, the path is built under
					// CommonApplicationData.
					if (ProfileDir == null)
					{
						var allUsersFolder = Environment.SpecialFolder.CommonApplicationData;
						ProfileDir = Path.Combine(Environment.GetFolderPath(allUsersFolder), APEnvironment.Engine.OEMCustomization.ProductPathComponent, "LanrovelMotion");

					}
					else
						return;
				}
				//Save new Profile dir Option
				OptionHelper.SetProfileDirectory(ProfileDir);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format("Error during determination of profile directory: {0}", ex.Message), "LanrovelMotion");
				// A directory already read from the ini file is kept even when saving it failed;
				// the fallbacks run only while ProfileDir is still null.
				if (ProfileDir == null)
				{
					ProfileDir = OptionHelper.GetProfileDirectory();
					if (ProfileDir == null)
					{
						var allUsersFolder = Environment.SpecialFolder.CommonApplicationData;
						ProfileDir = Path.Combine(Environment.GetFolderPath(allUsersFolder), APEnvironment.Engine.OEMCustomization.ProductPathComponent, "LanrovelMotion");
						OptionHelper.SetProfileDirectory(ProfileDir);
					}
				}
			}
		}
		#endregion

		private void MoveTempProfileToProfileDir()
		{
			var tempProfileDir = Path.Combine(ComponentManager.Singleton.RootFolder, "temp");
			if (Directory.Exists(tempProfileDir))
			{
				// Each file overwrites a file of the same name in ProfileDir. A failure is traced
				// for that file, and the remaining files are still moved.
				var profileFileNames = Directory.EnumerateFiles(tempProfileDir, "*.lmprofile");
				foreach (string tempFileName in profileFileNames)
				{
					string fileName = Path.Combine(ProfileDir, Path.GetFileName(tempFileName));
					try
					{
						if (File.Exists(fileName))
						{
							File.Delete(fileName);
						}
						File.Move(tempFileName, fileName);
					}
					catch (Exception ex)
					{
						Trace.WriteLine(string.Format("Error moving LanrovelMotion profile to '{0}': {1}", fileName, ex.Message), "LanrovelMotion");
					}
				}
			}
			else
			{
				Trace.WriteLine(string.Format("Path '{0}' does not exist", tempProfileDir), "temp");
			}
		}

		private void CollectProfiles()
		{
			// If the directory is missing, Profiles and AvailableVersions stay unset.
			if (Directory.Exists(ProfileDir))
			{
				var PROFILE_EXT = "lmprofile";
				var profileDict = new Dictionary<Version, ILanrovelMotionProfile>();
				
				Trace.WriteLine(string.Format("Scanning '{0}' for LanrovelMotion profiles ...", ProfileDir), "LanrovelMotion");

				var profileFileNames = Directory.EnumerateFiles(ProfileDir, string.Format("*.{0}", PROFILE_EXT));
				foreach (string fileName in profileFileNames)
				{
					Trace.WriteLine(string.Format("Reading file '{0}' ...", fileName), "LanrovelMotion");
					try
					{
						using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
						{
							string stErrorMsg = null;
							var filename = Path.GetFileName(fileName);
							var profile = LanrovelMotionProfile.Create(fileStream, out stErrorMsg);
							
							// An unreadable file is traced and skipped, so one bad profile does
							// not stop the scan.
							if (profile == null)
							{
								Trace.WriteLine($"Error reading LanrovelMotion profile '{fileName}': {stErrorMsg}", "LanrovelMotion");
								continue;
							}
							
							//check if same version exists
							if (profileDict.ContainsKey(profile.Header.Version))
							{
								Trace.WriteLine(string.Format("Ignoring profile {0}, version {1} already exists from profile {2}.", filename, profile.Header.Version, profileDict[profile.Header.Version].Filename), "LanrovelMotion");
								continue;
							}
							
							Trace.WriteLine(string.Format("Adding version {0} with {1} entries.", profile.Header.Version, profile.Entries.Count), "LanrovelMotion");

							// Filename is set only on accepted profiles; the duplicate message
							// above reads it.
							profile.Filename = filename;
							profileDict.Add(profile.Header.Version, profile);

						}
					}
					catch (Exception ex)
					{
						Trace.WriteLine(string.Format("Error reading SoftMotion profile '{0}': {1}", fileName, ex.Message), "LanrovelMotion");
					}
				}

				//sortierung der Profiles
				Profiles = Fun.Sorted<ILanrovelMotionProfile>(CompareProfiles, profileDict.Values);
				UpdateAvailableVersions();
			}
			else
			{
				Trace.WriteLine(string.Format("Path '{0}' does not exist", ProfileDir), "LanrovelMotion");
			}
		}

		/// <summary>
		/// The comparison is reversed (p2 against p1) to sort descending, so 2.0 comes before 1.5.
		/// </summary>
		private static int CompareProfiles(ILanrovelMotionProfile p1, ILanrovelMotionProfile p2)
		{
			return p2.Header.Version.CompareTo(p1.Header.Version);
		}
	}

	internal static class LanrovelMotionVersion
	{
		public static event EventHandler<LanrovelMotionVersionChangeEventArgs> VersionChanged;

		#region Public members
		public static void SetVersion(Version vNew, bool cleanAll)
		{
			var vOld = GetVersion();
			// Nothing happens if the version is unchanged. Otherwise the option is saved and
			// copied into the project before handlers are notified, and the clean-all runs last.
			if (vNew != vOld)
			{

				OptionHelper.SetLanrovelMotionVersion(vNew);
				SaveProjectOptions();
				
				RaiseVersionChanged(vOld, vNew);
				
				if (cleanAll)
					CleanAll();
			}
		}
		#endregion

		public static Version GetVersion()
		{
			return OptionHelper.GetLanrovelMotionVersion();
		}

		public static void SetNewestVersion(bool cleanAll)
		{
			// never set SM version when no profiles are found
			var versions = LanrovelMotionProfiles.Singleton.AvailableVersions;
			// With no loaded profiles the stored version is left as it is.
			if (Fun.IsEmpty(versions) == false)
				SetVersion(Fun.First(versions).Version, cleanAll);
		}

		private static void RaiseVersionChanged(Version vOld, Version vNew)
		{
			// Sent with a null sender, since the class is static.
			if (VersionChanged != null)
				VersionChanged(null, new LanrovelMotionVersionChangeEventArgs(vOld, vNew));
		}

		private static void CleanAll()
		{
			// Prefers running clean-all by its command type guid with "--force". Otherwise it
			// builds the command directly and runs it in batch mode; if neither is available,
			// nothing runs.
			var commandManager = APEnvironment.Engine.CommandManager as ICommandManager2;
			if (commandManager != null)
			{
				commandManager.ExecuteCommand(APEnvironment.CleanAllCommandTypeGuid, new string[] { "--force" });
			}
			else
			{
				var comamnd = APEnvironment.CreateCleanAllCommand() as ICommand;
				comamnd?.ExecuteBatch(new string[] { "--force" });
			}
		}

		private static void SaveProjectOptions()
		{
			var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			// Without a primary project, the new version lives only in the options.
			if (primaryProject != null)
			{
				var projectHandle = primaryProject.Handle;
				var objMgr = APEnvironment.ObjectMgr;
				var wnrMetaObj = objMgr.GetObjectToModify(projectHandle, GUID_WORKSPACEOBJECT);
				try
				{
					var wspObj = wnrMetaObj.Object as IWorkspaceObject;
					using (var oStream = new MemoryStream())
					{
						// Serialises the project option root into memory and stores the bytes on
						// the workspace object. MemoryStream.ToArray still works after Close.
						APEnvironment.OptionStorage.Save(OptionRoot.Project, oStream);
						oStream.Close();
						wspObj.OptionData = oStream.ToArray();
					}
				}
				finally
				{
					// Hands the object back through SetObject even when serialising throws.
					objMgr.SetObject(wnrMetaObj, true, null);
				}
			}
		}

		private static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

	}

	internal class LanrovelMotionVersionChangeEventArgs : EventArgs
	{
		public Version Old { get; private set; }

		public Version New { get; private set; }

		public LanrovelMotionVersionChangeEventArgs(Version vOld, Version vNew)
		{
			// Equal old and new versions are rejected; SetVersion raises the event only when the
			// versions differ.
			if (vOld == vNew)
				throw new ArgumentException();
			
			Old = vOld;
			New = vNew;
		}
	}
}
