/*
 * Reads a signed XML file whose root is OfflinePackages and works out which installed packages
 * count as offline packages and which product names are listed under GDCSupport. Reset drives the
 * work: it clears the package list, looks for the file in an installed attributes package and then
 * in a Customization folder beside the assembly, and checks the RSA signature through the base
 * class, which calls back into GetSignatureData here. Only after that check passes are the product
 * families and GDC entries read. Entries whose MinimalEasyStarterVersion is above the running
 * EasyStarter version are skipped. IsOfflinePackage and GdcSupportProductNames show what the last
 * Reset read, and stay empty before the first Reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;

namespace Lanrovel.Implementations.Packages.Attributes
{
	/// <summary>
	/// This class represents the installed offline packages
	/// </summary>
	internal class OfflinePackages : PackageAttributesBase
	{
		private readonly ITracing tracing;

		/// <summary>
		/// File name looked for among the files of installed attributes packages, before the
		/// fallback path is tried.
		/// </summary>
		private const string OfflinePackagesFileName = "OfflinePackages.xml";

		private const string OfflinePackagesElement = "OfflinePackages";
		private const string ProductFamilyElement = "ProductFamily";
		private const string IncludeElement = "Include";
		private const string ExcludeElement = "Exclude";
		private const string ModuleAttribute = "Module";
		private const string GdcSupportElementName = "GDCSupport";

		/// <summary>
		/// Filled by ReadPackages during Reset and used by IsOfflinePackage; the same manifest can
		/// appear more than once.
		/// </summary>
		private readonly List<PackageManifest> offlinePackages = new List<PackageManifest>();
		/// <summary>
		/// Filled by ReadGdcSupport in document order, with Include and Exclude entries mixed.
		/// </summary>
		private readonly List<GdcSupportProductName> gdcSupportedProductNames = new List<GdcSupportProductName>();

		/// <summary>
		/// Initializes a new instance of the <see cref="OfflinePackages" /> class.
		/// </summary>
		public OfflinePackages()
		{
			tracing = SystemManager.GetTracing(this);
		}

		/// <summary>
		/// Gets the product names declared in the GDCSupport tag.
		/// </summary>
		public IEnumerable<GdcSupportProductName> GdcSupportProductNames => gdcSupportedProductNames;

		/// <summary>
		/// Determines whether the specified package is offline package
		/// </summary>
		/// <param name="packageManifest"></param>
		/// <returns></returns>
		public bool IsOfflinePackage(PackageManifest packageManifest)
		{
			if (packageManifest == null)
			{
				return false;
			}

			// List.Contains compares with PackageManifest's Equals, so the result depends on how
			// manifests compare.
			return offlinePackages.Contains(packageManifest);
		}

		/// <summary>
		/// Determines whether the specified file is offline packages file
		/// </summary>
		/// <param name="file">The file.</param>
		/// <returns>
		///   <c>true</c> if the specified file is offline packages file; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsOfflinePackagesFile(FileSystemInfo file)
		{
			// A DirectoryInfo becomes null under the cast and so gives false, as do a file that
			// cannot be loaded and a file with a different root element.
			return OpenPackageAttributesFile(file as FileInfo, OfflinePackagesElement) != null;
		}

		/// <summary>
		/// Gets the version of the offline packages file
		/// </summary>
		/// <param name="file">The file.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">file</exception>
		public Version GetOfflinePackagesFileVersion(FileSystemInfo file)
		{
			if (file == null)
			{
				throw new System.ArgumentNullException(nameof(file));
			}

			// A missing file gives null rather than an exception; only a null argument throws.
			if (!file.Exists)
			{
				return null;
			}

			XmlDocument xmlDocument = OpenPackageAttributesFile(file as FileInfo, OfflinePackagesElement);
			if (xmlDocument?.DocumentElement == null)
			{
				return null;
			}
			// Null when the DocumentVersion attribute is missing or cannot be parsed.
			return GetDocumentVersion(xmlDocument.DocumentElement);
		}

		/// <summary>
		/// Gets the signature data.
		/// </summary>
		/// <param name="offlinePackagesFile">The offline packages file.</param>
		/// <returns></returns>
		public string GetSignatureData(FileInfo offlinePackagesFile)
		{
			tracing.EnterMethod(offlinePackagesFile);
			XmlDocument offlinePackagesDocument = OpenPackageAttributesFile(offlinePackagesFile, OfflinePackagesElement);
			string result = null;
			if (offlinePackagesDocument?.DocumentElement != null)
			{
				// The same string that is signed, so callers can see exactly what the signature
				// covers.
				result = GetSignatureData(offlinePackagesDocument.DocumentElement);
			}
			tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Reset the specified instance to initial values.
		/// </summary>
		public void Reset()
		{
			// Re-reads the file from scratch; this is the only path that fills the package and GDC
			// lists.
			ReadOfflinePackagesFile();
		}

		/// <summary>
		/// Check the downloaded file
		/// </summary>
		/// <param name="file">The file.</param>
		/// <returns><c>true</c> if file is valid; otherwise, <c>false</c>.</returns>
		public bool IsInstalledOfflinePackagesFileValid(FileInfo file)
		{
			if (!IsOfflinePackagesFile(file))
			{
				return false;
			}

			// Loads the file a second time, because IsOfflinePackagesFile gives back only a bool.
			XmlDocument offlinePackagesDocument = OpenPackageAttributesFile(file, OfflinePackagesElement);
			if (offlinePackagesDocument?.DocumentElement == null)
			{
				return false;
			}

			// Validity here means the root element and the signature only; DocumentVersion and the
			// version gates play no part.
			return CheckSignature(offlinePackagesDocument.DocumentElement);
		}

		private void ReadOfflinePackagesFile()
		{
			// Cleared first so that repeated Reset calls do not add the same packages again.
			offlinePackages.Clear();

			FileInfo file;

			file = GetModuleFile(OfflinePackagesFileName);

			if (file == null)
			{
				try
				{
					string codeBase = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
					if (codeBase == null)
					{
						return;
					}
					// Fallback used only when no installed attributes package holds the file.
					string path = Path.Combine(codeBase, "Customization\\OfflinePackages.xml");
					if (File.Exists(path))
					{
						file = new FileInfo(path);
					}
				}
				catch (System.Exception ex)
				{
					// After an exception file stays null, OpenPackageAttributesFile returns null
					// for it, and the method returns with an empty list.
					tracing.Exception(ex);
				}
			}

			XmlDocument offlinePackagesDocument = OpenPackageAttributesFile(file, OfflinePackagesElement);
			if (offlinePackagesDocument?.DocumentElement == null)
			{
				return;
			}

			// An unsigned or altered file leads to nothing being read at all.
			if (!CheckSignature(offlinePackagesDocument.DocumentElement))
			{
				return;
			}

			ReadProductFamilies(offlinePackagesDocument);
			ReadGdcSupport(offlinePackagesDocument);
		}

		private void ReadProductFamilies(XmlDocument doc)
		{
			// A bare element name selects only direct children of the root.
			XmlNodeList productFamilyNodes = doc?.DocumentElement?.SelectNodes(ProductFamilyElement);
			if (productFamilyNodes != null)
			{
				// Created once, outside the loop, so the patterns of earlier accepted families
				// stay in the list when ReadPackages runs for later ones.
				List<string> modulePatterns = new List<string>();

				foreach (XmlElement productFamilyElement in productFamilyNodes)
				{
					// A missing or unparsable attribute makes CheckApplicationVersion return true,
					// so such a family always applies.
					string applicationVersionValue = productFamilyElement.GetAttribute(MinimalEasyStarterVersionAttribute);
					if (!CheckApplicationVersion(HostApplication.EasyStarter, applicationVersionValue))
					{
						continue;
					}

					XmlNodeList includeNodes = productFamilyElement.SelectNodes(IncludeElement);
					if (includeNodes != null)
					{
						foreach (XmlElement includeElement in includeNodes)
						{
							string moduleValue = includeElement.GetAttribute(ModuleAttribute);
							if (!string.IsNullOrEmpty(moduleValue))
							{
								modulePatterns.Add(moduleValue);
							}
						}
					}

					// Runs once per accepted family, against every installed package.
					ReadPackages(modulePatterns);
				}
			}
		}

		private void ReadGdcSupport(XmlDocument doc)
		{
			gdcSupportedProductNames.Clear();
			// Only the first GDCSupport child of the root is read.
			XmlNode gdcSupportNode = doc?.DocumentElement?.SelectSingleNode(GdcSupportElementName);
			if (gdcSupportNode != null)
			{
				foreach (XmlNode includeNode in gdcSupportNode.ChildNodes)
				{
					// ChildNodes also yields text and comment nodes; the type test drops them.
					if (includeNode is XmlElement productFamilyElement)
					{
						string applicationVersionValue = productFamilyElement.GetAttribute(MinimalEasyStarterVersionAttribute);
						if (!CheckApplicationVersion(HostApplication.EasyStarter, applicationVersionValue))
						{
							continue;
						}

						// Elements named anything other than Include or Exclude, and elements with
						// empty text, add nothing.
						if (!string.IsNullOrEmpty(includeNode.InnerText))
						{
							if (includeNode.Name == IncludeElement)
							{
								gdcSupportedProductNames.Add(new GdcSupportProductName(Mode.Include, includeNode.InnerText));
							}
							else if (includeNode.Name == ExcludeElement)
							{
								gdcSupportedProductNames.Add(new GdcSupportProductName(Mode.Exclude, includeNode.InnerText));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the signed string by joining, for each ProductFamily in order, its
		/// MinimalEasyStarterVersion and then the Module value of each Include, with no separators.
		/// A family "1.2" with modules "A.*" and "B" gives "1.2A.*B". GDCSupport content is not
		/// part of this string.
		/// </summary>
		protected override string GetSignatureData(XmlElement documentElement)
		{
			tracing.EnterMethod(documentElement);
			if (documentElement != null)
			{
				StringBuilder result = new StringBuilder();

				XmlNodeList productFamilyNodes = documentElement.SelectNodes(ProductFamilyElement);
				if (productFamilyNodes != null)
				{
					foreach (XmlElement productFamilyElement in productFamilyNodes)
					{
						result.Append(productFamilyElement.GetAttribute(MinimalEasyStarterVersionAttribute));

						XmlNodeList includeNodes = productFamilyElement.SelectNodes(IncludeElement);
						if (includeNodes != null)
						{
							foreach (XmlElement providerElement in includeNodes)
							{
								result.Append(providerElement.GetAttribute(ModuleAttribute));
							}
						}
					}
				}
				tracing.LeaveMethod(result.ToString());
				return result.ToString();
			}

			tracing.LeaveMethod();
			return null;
		}

		/// <summary>
		/// Adds each installed package that has at least one module whose name matches at least one
		/// pattern; within one call a package is added at most once.
		/// </summary>
		private void ReadPackages(List<string> modulePatterns)
		{
			foreach (PackageManifest installedPackage in ModuleRepositoryAccess.InstalledPackagesDictionary.PackageManifests)
			{
				bool added = false;
				foreach (string pattern in modulePatterns)
				{
					// Each pattern is used as a .NET regular expression; a pattern that is not
					// valid syntax makes the constructor throw.
					System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern);

					foreach (PackageModule module in installedPackage.Modules)
					{
						// Match is not anchored, so the pattern "Core" also matches a module named
						// "MyCoreLib".
						if (regex.Match(module.Name).Success)
						{
							offlinePackages.Add(installedPackage);
							added = true;
							break;
						}
					}

					// Once the package is added, the remaining patterns are skipped and the next
					// package is checked.
					if (added)
					{
						break;
					}
				}
			}
		}
	}
}
