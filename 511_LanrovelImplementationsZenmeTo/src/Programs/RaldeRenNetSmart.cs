/*
 * Detects the smart variant the same way as the professional one, from the same registry key and
 * the same highest 6.x subkey. It differs only in the executable file name and the display text.
 * Which variant is reported for an installation therefore depends on which executable exists,
 * since the base pipeline drops missing files. GetDisplayName and GetExecutableProgram set
 * HighestInstalledVersion, and the service-pack readers reuse it.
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
	internal class RaldeRenNetSmart : ProgramBase
	{
		public override string Name { get { return "RaldeRenNetSmart"; } }

		protected override IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries
		{
			get { return new [] { new ExecutableRegistryEntry(@"INOSOFT GmbH\RaldeRen", "ExePath")}; }
		}

		private string HighestInstalledVersion { get; set; }

		protected override FileInfo GetExecutableProgram(RegistryKey applicationRegistryKey, string executableValueName)
		{
			// Rescans, so the stored subkey name is current even when this method is called on its
			// own.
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
					// Example: Path "C:\VW" gives "C:\VW\development\bin\RaldeRenNET.Smart.exe".
					try { return new FileInfo(Path.Combine(Path.Combine(path, @"development\bin"), "RaldeRenNET.Smart.exe")); }
					catch (Exception) { return null; }
				}
			}
			return null;
		}

		protected override string GetServicePack(RegistryKey applicationRegistryKey)
		{
			// Depends on HighestInstalledVersion from an earlier call; with no 6.x subkey it
			// returns null.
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
					// Every occurrence of SP is removed, so SP2 becomes 2.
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
						// CurrentVersion 6.1.0 with service pack 2 gives 6.1.0.2.
						servicePackVersion = string.Format("{0}.{1}", servicePackVersion, servicePack);
					}

					return servicePackVersion;
				}
			}
			return null;
		}

		protected override string GetDisplayName(RegistryKey versionedKey, Version version)
		{
			// The version argument is 0.0 because the class is not Versioned. Subkeys 6.1 and 6.3
			// give the text with 6.3, and 7.0 is ignored.
			GetHighestInstalledVersion(versionedKey);
			return string.Format(CultureInfo.InvariantCulture, "RaldeRenNET Smart {0}", HighestInstalledVersion);
		}

		private void GetHighestInstalledVersion(RegistryKey applicationRegistryKey)
		{
			HighestInstalledVersion = null;
			KeyValuePair<Version, string> highestInstalledVersion = new KeyValuePair<Version, string>(null, null);
			foreach (string subKeyName in applicationRegistryKey.GetSubKeyNames())
			{
				Version version;
				// Only subkeys with major number 6 count; names that do not parse as versions are
				// skipped.
				if (VersionTryParse(subKeyName, out version) && version.Major == 6)
				{
					if (highestInstalledVersion.Key == null || version > highestInstalledVersion.Key)
					{
						highestInstalledVersion = new KeyValuePair<Version, string>(version, subKeyName);
						HighestInstalledVersion = subKeyName;
					}
				}
			}
		}
	}
}
