/*
 * Finds the installed versions of a program in the Windows registry and turns them into sorted
 * ExecutableInfo lists. A subclass supplies the registry entries and may override the per-key
 * readers. ExecutableInfos reads each entry under HKLM and HKCU and splits it into versioned keys.
 * For each key it calls GetDisplayName, GetExecutableProgram, GetServicePack and
 * GetServicePackVersion in that order, then filters duplicates in AdjustVersions. Nothing is
 * cached, so every read of ExecutableInfos, Enabled or DefaultExecutable queries the registry
 * again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using Lanrovel.Implementations.ZenmeTo.Model;
using Microsoft.Win32;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
	public abstract class ProgramBase : IProgram
	{
		public abstract string Name { get; }
		protected virtual string ImageResourceName { get { return null; } }
		public virtual bool Versioned { get { return false; } }
		public virtual string Title { get { return Name; } }
		public virtual string Description { get { return Name; } }
		/// <summary>
		/// True only when at least one installation with an existing executable was found; a null
		/// list, meaning no registry entries, counts as disabled.
		/// </summary>
		public virtual bool Enabled { get { return ExecutableInfos != null && ExecutableInfos.Count > 0; } }
		public virtual bool Hide { get { return false; } }

		public virtual ReadOnlyCollection<IExecutableInfo> ExecutableInfos
		{
			get
			{
				// Subclasses that define no registry entries report null rather than an empty
				// list.
				if (ExecutableRegistryEntries == null)
				{
					return null;
				}

				var executableInfos = new List<IExecutableInfo>();
				foreach (var executableRegistryEntry in ExecutableRegistryEntries)
				{
					// The same relative path is looked up under both hives, and the per-user keys
					// are added to the dictionary that holds the machine-wide ones, so
					// installations from both can be reported.
					var localKeyPath = string.Format(CultureInfo.InvariantCulture, "SOFTWARE\\{0}", executableRegistryEntry.RegistryPath);
					var keyLocalMachine = RegistryReader.GetKeyFromLocalMachine(localKeyPath, false, true);
					var versionedKeys = GetVersionedKeys(keyLocalMachine);
					var keyCurrentUser = RegistryReader.GetKeyFromCurrentUser(localKeyPath, true);
					foreach (var versionedKey in GetVersionedKeys(keyCurrentUser))
					{
						versionedKeys.Add(versionedKey.Key, versionedKey.Value);
					}
					executableInfos.AddRange(GetExecutableInfo(versionedKeys, executableRegistryEntry.ExecutableValueName));
				}
				return new ReadOnlyCollection<IExecutableInfo>(AdjustVersions(executableInfos));
			}
		}

		protected IEnumerable<IExecutableInfo> GetExecutableInfo(Dictionary<RegistryKey, Version> versionedKeys, string executableValueName)
		{
			var executableInfos = new List<IExecutableInfo>();
			foreach (var versionedKey in versionedKeys)
			{
				// Any exception for one key is swallowed, so a broken or unreadable key skips only
				// that installation.
				try
				{
					// Stays empty unless the program name contains the Engineer marker; in that
					// case it takes the program group value, which may be null.
					string engineerDisplayName = string.Empty;
					// The display name is computed before the executable path and the service-pack
					// values. Subclasses that store state during GetDisplayName or
					// GetExecutableProgram rely on this order, because the service-pack readers
					// run afterwards.
					string name = GetDisplayName(versionedKey.Key, versionedKey.Value);
					if (Name.Contains("Lorlatix Engineer"))
					{
						engineerDisplayName = GetEngineerDisplayName(versionedKey.Key);
					}

					var programPath = GetExecutableProgram(versionedKey.Key, executableValueName);
					string servicePack = GetServicePack(versionedKey.Key);
					string servicePackVersion = null;
					if (!string.IsNullOrEmpty(servicePack))
					{
						servicePackVersion = GetServicePackVersion(versionedKey.Key);
					}

					// Keys whose executable value is missing or points to a nonexistent file are
					// dropped without notice.
					if (programPath != null && programPath.Exists)
					{
						executableInfos.Add(new ExecutableInfo(name, Name, versionedKey.Value, programPath, versionedKey.Key, servicePack, servicePackVersion, engineerDisplayName));
					}
				}
				catch
				{
				}
			}

			return executableInfos;
		}

		protected Dictionary<RegistryKey, Version> GetVersionedKeys(RegistryKey applicationKey)
		{
			var versionedKeys = new Dictionary<RegistryKey, Version>();
			if (applicationKey == null)
			{
				return versionedKeys;
			}
			// Versioned programs keep one key per subkey whose name parses as a version, for
			// example 5.5 but not Settings or 5. Other programs use the key itself with version
			// 0.0.
			if (Versioned)
			{
				var subKeyNames = applicationKey.GetSubKeyNames();
				foreach (var subKeyName in subKeyNames)
				{
					var versionKey = applicationKey.OpenSubKey(subKeyName);
					Version version;
					if (versionKey != null && VersionTryParse(subKeyName, out version))
					{
						versionedKeys.Add(versionKey, version);
					}
				}
			}
			else
			{
				versionedKeys.Add(applicationKey, new Version(0, 0));
			}
			return versionedKeys;
		}

		public virtual IExecutableInfo DefaultExecutable
		{
			get
			{
				ExecutableInfo maxVersionExecutable = null;
				// ExecutableInfos can return null, and then there is no version to return.
				IEnumerable<IExecutableInfo> executableInfos = ExecutableInfos;
				if (executableInfos == null)
				{
					return null;
				}
				// The cast expects every entry to be an ExecutableInfo. On equal versions the
				// first one seen wins, because the comparison is strict.
				foreach (ExecutableInfo executableInfo in executableInfos)
				{
					if (maxVersionExecutable == null || executableInfo.Version > maxVersionExecutable.Version)
					{
						maxVersionExecutable = executableInfo;
					}
				}
				if (maxVersionExecutable != null)
				{
					return maxVersionExecutable;
				}
				return null;
			}
		}

		public event EventHandler<ProgramChangedEventArgs> InstallationChanged;
		public event EventHandler<ProgramChangedEventArgs> EnabledChanged;

		/// <summary>
		/// Works in two passes. The first keeps one entry per major.minor with the highest full
		/// version, so 5.5.100 and 5.5.200 leave 5.5.200. The second keeps one entry per executable
		/// path with the higher version, so 5.5 and 5.6 pointing to the same file leave 5.6.
		/// Non-versioned programs all carry 0.0, so an HKLM and an HKCU entry collapse to a single
		/// one.
		/// </summary>
		protected virtual IEnumerable<IExecutableInfo> AdjustVersions(IEnumerable<IExecutableInfo> executableInfos)
		{
			Dictionary<Version, IExecutableInfo> executableInfoDictionary = new Dictionary<Version, IExecutableInfo>();
			// Multiple executables with same version can be listed.
			// Probably the version of those executables has not been updated with update sets
			// In this case we take only on executable with the latest build number in this version
			// because this should be the latest installation
			foreach (var executableInfo in executableInfos)
			{
				// Ignore build number
				Version versionIgnoreBuild = new Version(executableInfo.Version.Major, executableInfo.Version.Minor);
				if (executableInfoDictionary.ContainsKey(versionIgnoreBuild))
				{
					// Only overwrite if version is higher than the existing one
					if (executableInfo.Version > executableInfoDictionary[versionIgnoreBuild].Version)
					{
						executableInfoDictionary[versionIgnoreBuild] = executableInfo;
					}
				}
				else
				{
					executableInfoDictionary.Add(versionIgnoreBuild, executableInfo);
				}
			}

			// Get all values from dictionary in one list
			List<IExecutableInfo> executableInfoList = new List<IExecutableInfo>(executableInfoDictionary.Values);
			// Multiple programs with different version can link to on executable
			// we take only the higher version
			Dictionary<string, IExecutableInfo> executableInfoDictionary2 = new Dictionary<string, IExecutableInfo>();
			foreach (var executableInfo in executableInfoList)
			{
				if (executableInfoDictionary2.ContainsKey(executableInfo.ExecutablePath.FullName))
				{
					IExecutableInfo executableInfo2 = executableInfoDictionary2[executableInfo.ExecutablePath.FullName];
					// Only overwrite if version is higher than the existing one
					if (executableInfo.Version > executableInfo2.Version)
					{
						executableInfoDictionary2[executableInfo.ExecutablePath.FullName] = executableInfo;
					}
				}
				else
				{
					executableInfoDictionary2.Add(executableInfo.ExecutablePath.FullName, executableInfo);
				}
			}
			// Get all values from dictionary in one list
			List<IExecutableInfo> executableList = new List<IExecutableInfo>(executableInfoDictionary2.Values);
			// Sort uses ExecutableInfo.CompareTo, giving descending name order and then descending
			// version order.
			executableList.Sort();
			return executableList;
		}

		protected virtual string GetDisplayName(RegistryKey versionedKey, Version version)
		{
			// Version 5.5.100 for a program named X gives X 5.5; build and revision are left out.
			return string.Format(CultureInfo.InvariantCulture, "{0} {1}.{2}", Name, version.Major, version.Minor);
		}

		protected virtual IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries { get { return null; } }

		protected virtual FileInfo GetExecutableProgram(RegistryKey applicationRegistryKey, string executableValueName)
		{
			// A missing value and a non-string value both give null.
			var executablePath = applicationRegistryKey.GetValue(executableValueName) as string;

			if (!string.IsNullOrEmpty(executablePath))
			{
				return new FileInfo(executablePath);
			}

			return null;
		}

		public virtual string GetCommandLine(IExecutableInfo executableInfo)
		{
			return null;
		}

		public virtual string AlternateProcess { get { return null; } }

		public virtual void WriteGlobalLanguage(CultureInfo culture)
		{
		}

		public virtual bool IsOnlineProgram { get { return false; } }

		public bool ShowRevisionNumber { get { return false; } }

		public virtual bool UseNavigatorStartArgument { get { return true; } }

		protected static bool VersionTryParse(string value, out Version version)
		{
			try
			{
				// The Version constructor needs two to four numeric components and throws
				// otherwise; the exception becomes a false result with a null version.
				version = new Version(value);
				return true;
			}
			catch (Exception)
			{
				version = null;
			}
			return false;
		}

		protected void OnInstallationChanged(ProgramChangedEventArgs e)
		{
			// The handler is copied first, so an unsubscribe between the null check and the call
			// cannot leave a null delegate.
			var handler = InstallationChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected void OnEnabledChanged(ProgramChangedEventArgs e)
		{
			var handler = EnabledChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected virtual string GetServicePack(RegistryKey applicationRegistryKey)
		{
			var servicePack = applicationRegistryKey.GetValue("ServicePack") as string;

			// An empty value is normalized to null, which tells GetExecutableInfo to skip reading
			// the service-pack version.
			if (!string.IsNullOrEmpty(servicePack))
			{
				return servicePack;
			}

			return null;
		}

		protected virtual string GetServicePackVersion(RegistryKey applicationRegistryKey)
		{
			var servicePackVersion = applicationRegistryKey.GetValue("VERSION") as string;

			if (!string.IsNullOrEmpty(servicePackVersion))
			{
				return servicePackVersion;
			}

			return null;
		}

		protected virtual string GetEngineerDisplayName(RegistryKey applicationRegistryKey)
		{
			var programGroup = applicationRegistryKey.GetValue("Programmgroup") as string;

			// A value without a backslash is returned whole; a missing or empty value gives null.
			if (!string.IsNullOrEmpty(programGroup))
			{
				// lstool 5.5: the Programmgroup can be in the form "Lanrovel\\Lorlatix Engineer V 5.5"
				return programGroup.Split('\\').Last();
			}

			return null;
		}
	}
}
