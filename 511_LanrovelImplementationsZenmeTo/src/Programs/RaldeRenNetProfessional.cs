/*
 * Detects the professional variant from the shared registry key by choosing the highest subkey
 * whose version has major number 6, then reading its install folder and service-pack values. The
 * chosen subkey name is kept in HighestInstalledVersion. GetDisplayName and GetExecutableProgram
 * rescan and set it, and the service-pack readers reuse it, so those readers must be called after
 * one of them, as the base pipeline does.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using Lanrovel.Implementations.ZenmeTo.Model;
using Microsoft.Win32;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
	internal class RaldeRenNetProfessional : ProgramBase
	{
		public override string Name { get { return "RaldeRenNetProfessional"; } }

		/// <summary>
		/// The class is not Versioned, so the key passed here is the application key itself and the
		/// version argument is 0.0. Subkeys 6.0, 6.2 and 7.0 give the text with 6.2.
		/// </summary>
		protected override string GetDisplayName(RegistryKey versionedKey, Version version)
		{
			GetHighestInstalledVersion(versionedKey);
			return string.Format(CultureInfo.InvariantCulture, "RaldeRenNET Professional {0}", HighestInstalledVersion);
		}

		protected override IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries
		{
			get { return new [] { new ExecutableRegistryEntry(@"INOSOFT GmbH\RaldeRen", "ExePath") }; }
		}

		private string HighestInstalledVersion { get; set; }

		protected override FileInfo GetExecutableProgram(RegistryKey applicationRegistryKey, string executableValueName)
		{
			GetHighestInstalledVersion(applicationRegistryKey);

			if (string.IsNullOrEmpty(HighestInstalledVersion))
			{
				return null;
			}

			RegistryKey keyRegistry = applicationRegistryKey.OpenSubKey(HighestInstalledVersion);
			if (keyRegistry != null)
			{
				var path = keyRegistry.GetValue("Path") as string;

				if (path != null)
				{
					// Example: Path "C:\VW" gives
					// "C:\VW\development\bin\RaldeRenNET.Professional.exe"; an invalid path returns
					// null.
					try { return new FileInfo(Path.Combine(Path.Combine(path, @"development\bin"), "RaldeRenNET.Professional.exe")); }
					catch (Exception) { return null; }
				}
			}
			return null;
		}

		protected override string GetServicePack(RegistryKey applicationRegistryKey)
		{
			if (string.IsNullOrEmpty(HighestInstalledVersion))
			{
				return null;
			}

			RegistryKey keyRegistry = applicationRegistryKey.OpenSubKey(HighestInstalledVersion);
			if (keyRegistry != null)
			{
				var servicePack = keyRegistry.GetValue("ServicePack") as string;
				if (!string.IsNullOrEmpty(servicePack))
				{
					// Every occurrence of SP is removed, so SP3 becomes 3.
					return servicePack.Replace("SP", string.Empty);
				}
			}
			return null;
		}

		protected override string GetServicePackVersion(RegistryKey applicationRegistryKey)
		{
			if (string.IsNullOrEmpty(HighestInstalledVersion))
			{
				return null;
			}

			RegistryKey keyRegistry = applicationRegistryKey.OpenSubKey(HighestInstalledVersion);
			if (keyRegistry != null)
			{
				var servicePackVersion = keyRegistry.GetValue("CurrentVersion") as string;
				if (!string.IsNullOrEmpty(servicePackVersion))
				{
					string servicePack = GetServicePack(applicationRegistryKey);
					if (!string.IsNullOrEmpty(servicePack))
					{
						servicePackVersion = string.Format("{0}.{1}", servicePackVersion, servicePack);
					}

					return servicePackVersion;
				}
			}
			return null;
		}

		private void GetHighestInstalledVersion(RegistryKey applicationRegistryKey)
		{
			// Reset first, so a key without any 6.x subkey leaves null and the callers return
			// null.
			HighestInstalledVersion = null;
			KeyValuePair<Version, string> highestInstalledVersion = new KeyValuePair<Version, string>(null, null);
			foreach (string subKeyName in applicationRegistryKey.GetSubKeyNames())
			{
				Version version;
				if (VersionTryParse(subKeyName, out version) && version.Major == 6)
				{
					if (highestInstalledVersion.Key == null || version > highestInstalledVersion.Key)
					{
						highestInstalledVersion = new KeyValuePair<Version, string>(version, subKeyName);
						// The raw subkey name is stored, so 6.02 stays 6.02 even though it
						// compares as 6.2.
						HighestInstalledVersion = subKeyName;
					}
				}
			}
		}
	}
}
