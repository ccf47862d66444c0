/*
 * Represents one detected program installation: display name, program name, version, executable
 * file, registry key and service-pack values, plus culture-specific URLs. The program classes
 * create these from registry data and sort lists of them through CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using Microsoft.Win32;

namespace Lanrovel.Implementations.ZenmeTo.Model
{
	public class ExecutableInfo : IExecutableInfo, IComparable
	{
		public ExecutableInfo(string displayName, string name, Version version, FileInfo executablePath, RegistryKey registryKey, string servicePack, string installedVersion, string enginnerDisplayName)
		{
			DisplayName = displayName;
			Name = name;
			Version = version;
			ExecutablePath = executablePath;
			RegistryKey = registryKey;
			ServicePack = servicePack;
			ServicePackVersion = installedVersion;
			ProgramGroupTitle = enginnerDisplayName;
		}

		public ExecutableInfo(Uri url)
		{
			defaultUrl = url;
		}

		public string Name { get; private set; }

		public string DisplayName { get; private set; }

		public FileInfo ExecutablePath { get; private set; }

		public Version Version { get; internal set; }

		public RegistryKey RegistryKey { get; private set; }

		private readonly Dictionary<CultureInfo, Uri> urls = new Dictionary<CultureInfo, Uri>();

		public void AddUrl(CultureInfo culture, Uri url)
		{
			urls[culture] = url;
		}

		private readonly Uri defaultUrl;

		/// <summary>
		/// Falls back from the exact culture to an entry whose culture name equals the requested
		/// culture's parent, then to the default URL, so de-AT with only de stored returns the de
		/// URL.
		/// </summary>
		public Uri GetUrl(CultureInfo culture)
		{
			if (culture == null)
			{
				return defaultUrl;
			}

			if (urls.ContainsKey(culture))
			{
				return urls[culture];
			}

			foreach (var url in urls)
			{
				if (url.Key.Name == culture.Parent.Name)
				{
					return url.Value;
				}
			}

			return defaultUrl;
		}

		public string ServicePack { get; private set; }

		public string ServicePackVersion { get; private set; }

		public string ProgramGroupTitle { get; private set; }

		public int CompareTo(object obj)
		{
			var executable = obj as ExecutableInfo;
			// Anything that is not an ExecutableInfo sorts after this one.
			if (executable == null)
			{
				return 1;
			}

			// Both results are negated, so names sort in descending order and, for equal names,
			// 5.5 comes before 5.4.
			int result = string.Compare(Name, executable.Name, StringComparison.Ordinal);
			if (result != 0) { return result * -1; }
			return Version.CompareTo(executable.Version) * -1;
		}
	}
}
