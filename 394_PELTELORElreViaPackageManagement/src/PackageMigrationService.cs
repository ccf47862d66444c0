using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// This implementation is very closely depending on the component manager, but we have to reread the definition
	/// files from disk.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	[TypeGuid("{54201309-2623-427F-AE60-643C88FD34D6}")]
	public class PackageMigrationService : IPackageMigrationService
	{
		private static readonly Regex HotfixRegEx = new Regex(@"^(\D*)(64)?(\d*)\.(\d*)(\sSP(\d*))?(\sPatch (\d*))?(\sHotfix (\d*))?");

		#region HotfixSearching

		private IEnumerable<string> GetHotfixPackages()
		{
			using (var database = new EffectivePackageDatabase())
			{
				var keys = database.GetInstallationKeys();
				System.Diagnostics.Debug.Assert(keys != null);
				for (int i = 0; i < keys.Length; i++)
				{
					var info = database.GetInstallationInfo(keys[i]);
					if (IsHotfix(info))
						yield return keys[i];
				}
			}
		}

		/// <summary>
		/// Check the package-name if it is a existing Hotfix
		/// Works according to the ELREVIA-Versionnumber-Standard [INTERN]
		/// </summary>
		private bool IsHotfix(IPackageInstallationInfo installationInfo)
		{
			try
			{
				// An OEM callback can only add hotfixes; a false result still falls through to the
				// name check.
				if (APEnvironment.Engine.OEMCustomization.HasValue("PackageManager", "IsHotFixPackageCallback"))
				{
					var oemCallback = APEnvironment.Engine.OEMCustomization.GetValue("PackageManager", "IsHotFixPackageCallback") as Func<string, bool>;
					if (oemCallback != null && oemCallback(installationInfo.Name.NeutralString) == true)
						return true;
				}
				var packageName = HotfixRegEx.Match(installationInfo.Name.NeutralString);
				if (packageName.Success)
				{
					// Missing optional groups are empty, so TryParse leaves the part at 0.
					Int32.TryParse(packageName.Groups[3].Value, out int major);
					Int32.TryParse(packageName.Groups[4].Value, out int minor);
					Int32.TryParse(packageName.Groups[6].Value, out int copy); //ServicePack
					Int32.TryParse(packageName.Groups[8].Value, out int patch);
					Int32.TryParse(packageName.Groups[10].Value, out int hotfix);
					var version = new Version(major, minor, copy, patch * 10 + hotfix);
					// A name that parses but does not match the installed version exactly is not a
					// hotfix.
					if (version == installationInfo.Version)
						return true;
				}
			}
			catch //if the package name is not defined according to the standart, nothing will happen.
			{ }
			return false;
		}
		#endregion

		/// <summary>
		/// Moves the plug-in folders of the installed packages, except hotfixes, into the additional
		/// plug-in folder and removes their extensions from the profiles. Hotfix installations are
		/// deleted from the installation database.
		/// </summary>
		public void MigrateToAdditionalFolder()
		{
			var roamingProfile = ComponentManager.Singleton.ProfileList;
			IList<Tuple<Guid, string>> plugInGuids = null;

			// Hotfix keys are read first because their database entries are deleted below and must
			// not be migrated.
			var hotfixInstallations = GetHotfixPackages().ToList();
			using (var database = new EffectivePackageDatabase())
			{
				plugInGuids = database.GetAllPlugInGuidsWithInstallationKey().Where(p => !hotfixInstallations.Contains(p.Item2)).ToList();
				//It is not possible to migrate hotfixes so we delete the database entry
				hotfixInstallations.ForEach(p => database.DeleteInstallation(p));
			}

			var roamingFolder = ComponentManager.Singleton.PlugInsFolder;
			var localFolder = ComponentManager.Singleton.AdditionalPlugInsFolder;

			//Create the local folders, including the translated root folder. Otherwise loading the
			//ProfileList might fail, because these folders don't exist.
			if (!LongPathDirectory.Exists(localFolder))
				LongPathDirectory.CreateDirectory(localFolder, true);

			foreach (var plugInGuid in plugInGuids)
			{
				var stIdentifier = plugInGuid.Item1.ToString();
				var roamingPluginPath = LongPath.Combine(roamingFolder, stIdentifier);
				var localPluginPath = LongPath.Combine(localFolder, stIdentifier);

				//move the plugin directory
				CopyDirectory(roamingPluginPath, localPluginPath);
				// The folder is copied now and only recorded as a move; the bootstrap file has the
				// removal of the source done later, when the files are no longer in use.
				WriteIntoBootStrapFile(roamingPluginPath, localPluginPath, true);
			}

			//Delete the cached component manager lists of all folders. 
			//This is necessary because we change the GAC settings of in the single packages. Otherwise
			//our change would be ignored.
			DeletePluginCache(ComponentManager.Singleton.RootFolder);
			DeletePluginCache(ComponentManager.Singleton.AdditionalRootFolder);

			// The profile list is rebuilt through non-public members so it is read fresh from disk
			// after the caches were deleted.
			var relativeProfiles = (string)typeof(ComponentManager).GetMethod("GetRelativeProfilesFolder", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ComponentManager.Singleton, new object[] { });

			roamingProfile =
			   (ProfileList)typeof(ProfileList).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null,
			   new[] { typeof(string), typeof(string), typeof(string) }, null).
			   Invoke(new object[] { ComponentManager.Singleton.RootFolder, null, relativeProfiles });

			foreach (string profile in roamingProfile.GetProfiles())
			{
				Profile profileContent = roamingProfile.GetProfile(profile);
				foreach (Tuple<Guid, string> item in plugInGuids)
					profileContent.RemoveControlledExtension("PackageManagement:" + item.Item2, item.Item1);
				roamingProfile.SaveProfile(profile, profileContent);
			}
		}

		[SuppressMessage("Automation Platform", "AP0034:Use static methods from PELTELOR.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "To ensure the success of the copy operation it is not allowed to use any method from dlls which might be replaced.")]
		private void CopyDirectory(string src, string dest)
		{
			// Existing files in the destination are overwritten; nothing extra there is removed.
			if (!Directory.Exists(dest))
			{
				Directory.CreateDirectory(dest);
			}

			// process the files
			foreach (string file in Directory.EnumerateFiles(src))
			{
				File.Copy(file, System.IO.Path.Combine(dest, System.IO.Path.GetFileName(file)), true);
			}

			// process the directories
			foreach (string dir in Directory.EnumerateDirectories(src))
			{
				var newDir = Directory.CreateDirectory(System.IO.Path.Combine(dest, System.IO.Path.GetFileName(dir)));
				CopyDirectory(dir, newDir.FullName);
			}
		}

		private void WriteIntoBootStrapFile(string source, string dest, bool move)
		{
			// Bootstrap line format is "source;dest", prefixed with ":MV" for a move.
			string copyCommand = source + ";" + dest;
			string moveCommand = ":MV" + source + ";" + dest;
			string linetoWrite = move ? moveCommand : copyCommand;
			using (StreamWriter sw = new StreamWriter(LongPathFile.Open(ComponentManager.Singleton.BootStrappedCopyOperationsFile, FileMode.Append, FileAccess.Write, FileShare.Read, 1024, FileOptions.None)))
			{
				sw.WriteLine(linetoWrite);
			}
		}

		private static void DeletePluginCache(string stRootFolder)
		{
			if (!string.IsNullOrEmpty(stRootFolder))
				LongPathFile.SafeDeleteFile(ComponentManager.CalculatePlugInCacheFile(stRootFolder, false));
		}

		/// <summary>
		/// Save the package-file of a installed package into a file
		/// The package must be installed, to use this method correctly
		/// </summary>
		/// <param name="packageId">The PackageId of the searched installed package</param>
		/// <param name="packageVersion">The PackageVersion of the searched installed package</param>
		/// <param name="savePackageFile">Path and name where the package file must be saved. If the file exists, it must be empty.</param>
		/// <returns>
		/// True if the package(installation running and package-file exist) was saved
		/// successfully; otherwise false.
		/// </returns>
		public bool BackupPackageFile(Guid packageId, Version packageVersion, string savePackageFile)
		{
			// An empty GUID is rejected like a null argument.
			if (packageId == Guid.Empty)
				throw new ArgumentNullException("packageId");
			if (packageVersion == null)
				throw new ArgumentNullException("packageVersion");
			if (string.IsNullOrEmpty(savePackageFile))
				throw new ArgumentNullException("savePackageFile");

			using (var packageDb = new EffectivePackageDatabase(ComponentManager.Singleton.RootFolder))
			{
				string packageKey = packageDb.GetInstallationKey(packageId, packageVersion);

				// Only an installed package can be saved
				if (packageKey == null)
					return false;

				string packagePath = packageDb.GetPackageFile(packageKey);

				if (LongPathFile.Exists(savePackageFile))
				{
					FileInfo packageFile = new FileInfo(savePackageFile);
					// An existing target is written in place only when empty so that a file
					// created beforehand by the caller can be filled; a non-empty file is never
					// overwritten.
					if (packageFile.Length == 0)
					{
						using (var output = new AuthFileStream(savePackageFile, FileMode.Open, FileAccess.Write))
						using (var input = new AuthFileStream(packagePath, FileMode.Open, FileAccess.Read))
							input.CopyTo(output);
					}
					else
						throw new InvalidOperationException(Properties.Resources.SavePackageFileNotEmpty);
				}
				else
					LongPathFile.Copy(packagePath, savePackageFile, false);
			}

			return true;
		}
	}
}
