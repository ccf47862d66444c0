/*
 * Base for readers of signed XML attribute files that come with installed packages. It loads a
 * file only when the root element has the expected name, reads the DocumentVersion attribute, and
 * checks an RSA signature over a string that each subclass builds in GetSignatureData. It also
 * filters entries by a minimal host version, which it reads for EasyStarter from
 * ApplicationInfo.json or the registry, and for PlcDesigner from the registry. Files are found in
 * packages whose Content is PackagesAttributes, or else beside the executing assembly. The
 * repository services are fetched from SystemManager the first time they are used.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace Lanrovel.Implementations.Packages.Attributes
{
	/// <summary>
	/// A base class for all classes, which implement the functionality of providing properties by package files
	/// </summary>
	internal abstract class PackageAttributesBase
	{
		private readonly ITracing tracing;

		/// <summary>
		/// Both services are resolved lazily through the properties at the end of the class; use
		/// the properties rather than these fields.
		/// </summary>
		private IModuleRepository moduleRepository;
		private IModuleRepositoryAccess moduleRepositoryAccess;

		private const string DocumentVersionAttribute = "DocumentVersion";
		protected const string MinimalEasyStarterVersionAttribute = "MinimalEasyStarterVersion";
		protected const string MinimalPlcDesignerVersionAttribute = "MinimalPlcDesignerVersion"; 
		/// <summary>
		/// RSA public key in the XML key format that FromXmlString expects; CheckSignature uses it
		/// to verify every document.
		/// </summary>
		protected const string PublicSignKey =
			"<RSAKeyValue><Modulus>uokcKkZIq7jPPqSou4yniEo4Lg+/3xoa7cm17KMDuW1qQdrYIkE09DxHlvYeCrsRn02lP8CL7a4ceCN0hRXexuWP0V6Tu0rOmq9YViEU3A4qZ5WERrJaD6TPzNSa/QGEByw284quHr8ovQRlY03DBRY8ZD+83GV3GnvExeHRKbk=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		/// <summary>
		/// Defines which values the signature covers; a null or empty result makes CheckSignature
		/// return false.
		/// </summary>
		protected abstract string GetSignatureData(XmlElement documentElement);

		/// <summary>
		/// Initializes a new instance of the <see cref="PackageAttributesBase" /> class.
		/// </summary>
		protected PackageAttributesBase()
		{
			tracing = SystemManager.GetTracing(this);
		}

		/// <summary>
		/// Open packages file specified by the packagesFile name
		/// </summary>
		/// <param name="offlinePackagesFile">The packages file.</param>
		/// <param name="rootElementName">Name of the root element.</param>
		/// <returns></returns>
		protected static XmlDocument OpenPackageAttributesFile(FileInfo offlinePackagesFile, string rootElementName)
		{
			if (offlinePackagesFile == null)
			{
				return null;
			}

			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the file are not fetched.
			xmlDocument.XmlResolver = null;
			try
			{
				xmlDocument.Load(offlinePackagesFile.FullName);
				// A null rootElementName accepts any root element.
				if (xmlDocument.DocumentElement != null
					&& (rootElementName == null || xmlDocument.DocumentElement.Name == rootElementName))
				{
					return xmlDocument;
				}

				return null;
			}
			catch
			{
				// Any load failure, such as a missing file or malformed XML, is reported as null
				// rather than thrown.
				return null;
			}
		}

		/// <summary>
		/// Gets the document version.
		/// </summary>
		/// <param name="documentElement">The document element.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">documentElement</exception>
		protected Version GetDocumentVersion(XmlElement documentElement)
		{
			if (documentElement == null)
			{
				throw new System.ArgumentNullException(nameof(documentElement));
			}

			string versionValue = documentElement.GetAttribute(DocumentVersionAttribute);
			if (string.IsNullOrEmpty(versionValue))
			{
				return null;
			}

			try
			{
				// The Version constructor needs two to four numeric parts, so "1" or "1.x" throws,
				// is traced, and gives null.
				return new Version(versionValue);
			}
			catch (System.Exception ex)
			{
				tracing.Exception("Read version attribute failed", ex);
			}

			return null;
		}

		/// <summary>
		/// Check the signature of the document element.
		/// </summary>
		/// <param name="documentElement">The document element.</param>
		/// <returns><c>true</c> if file is valid; otherwise, <c>false</c>.</returns>
		protected bool CheckSignature(XmlElement documentElement)
		{
			tracing.EnterMethod(documentElement);
			string signatureData = GetSignatureData(documentElement);
			// Checked before the signature is decoded, so a document with nothing to sign is
			// rejected at once.
			if (string.IsNullOrEmpty(signatureData))
			{
				tracing.LeaveMethod(false);
				return false;
			}

			byte[] signature;
			try
			{
				// Text that is not valid Base64 makes FromBase64String throw, and the document is
				// then treated as unsigned.
				signature = Convert.FromBase64String(documentElement.GetAttribute("Signature"));
			}
			catch
			{
				tracing.LeaveMethod(false);
				return false;
			}

			// UnicodeEncoding produces UTF-16 little-endian bytes, so the signer must have signed
			// the same byte form of the string.
			byte[] dataArray = new UnicodeEncoding().GetBytes(signatureData);
			RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider();
			rsaCryptoServiceProvider.FromXmlString(PublicSignKey);
			// Hashes the data with SHA-1 and checks the result against the signature using the
			// embedded public key.
			bool result = rsaCryptoServiceProvider.VerifyData(dataArray, new SHA1CryptoServiceProvider(), signature);
			tracing.LeaveMethod(result);
			return result;
		}

		/// <summary>
		/// Checks the application version.
		/// </summary>
		/// <param name="application"></param>
		/// <param name="minimalVersionValue">The minimal version value.</param>
		/// <returns></returns>
		protected static bool CheckApplicationVersion(HostApplication application, string minimalVersionValue)
		{
			// An empty or unparsable value places no limit and returns true.
			if (Version.TryParse(minimalVersionValue, out Version minimalVersion))
			{
				Version appVersion = GetApplicationVersion(application);
				// An unknown host version rejects the entry. With a minimum of "2.1", host 2.0.5
				// gives false and host 2.1.3 gives true.
				return appVersion != null && appVersion >= minimalVersion;
			}

			return true;
		}

		protected FileInfo GetModuleFile(string moduleFileName)
		{
			foreach (PackageManifest packageManifest in ModuleRepository.GetInstalledPackagesDictionary(true).PackageManifests)
			{
				// Only packages whose Content is PackagesAttributes are searched, in dictionary
				// order.
				if (packageManifest.Content != null && packageManifest.Content == "PackagesAttributes")
				{
					ReadOnlyCollection<FileInfo> modules = ModuleRepositoryAccess.GetModules(packageManifest, x => x.Name == moduleFileName);
					if (modules.Count > 0)
					{
						// The first matching file of the first matching package wins.
						return modules[0];
					}
				}
			}

			return null;
		}

		protected IModuleRepositoryAccess ModuleRepositoryAccess => moduleRepositoryAccess ??
			(moduleRepositoryAccess = SystemManager.GetService<IModuleRepositoryAccess>());

		/// <summary>
		/// Same lookup as in ReadOfflinePackagesFile, but the fallback looks for the bare file name
		/// directly beside the assembly.
		/// </summary>
		protected FileInfo Open(string fileName)
		{
			FileInfo file = GetModuleFile(fileName);
			if (file == null)
			{
				try
				{
					string codeBase = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
					if (codeBase == null)
					{
						return null;
					}

					string path = Path.Combine(codeBase, fileName);
					if (File.Exists(path))
					{
						file = new FileInfo(path);
					}
				}
				catch (System.Exception ex)
				{
					tracing.Exception(ex);
				}
			}
			return file;
		}

		private static Version GetApplicationVersion(HostApplication application)
		{
			// The directory of the executing assembly; the registry lookups compare installation
			// paths against it.
			var assemblyPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

			if (application == HostApplication.EasyStarter)
				return GetEasyStarterVersion(assemblyPath);
			if (application == HostApplication.PlcDesigner)
				return GetPlcDesignerVersion(assemblyPath);

			return null;
		}

		private static Version GetEasyStarterVersion(string assemblyPath)
		{
			// The JSON file is tried first; the registry is read only when that gives null.
			return GetEasyStarterVersionFromConfig(assemblyPath) ?? GetEasyStarterVersionFromRegistry(assemblyPath);
		}

		private static Version GetEasyStarterVersionFromConfig(string assemblyPath)
		{
			FileInfo configFile = new FileInfo(Path.Combine(assemblyPath, "ApplicationInfo.json"));
			if (!configFile.Exists)
				return null;

			try
			{
				string jsonString = File.ReadAllText(configFile.FullName);
				var applicationInfo = JsonConvert.DeserializeObject<ApplicationInfo>(jsonString);
				// Any failure, including JSON that holds only null, is caught, and the registry
				// fallback runs.
				return applicationInfo.ApplicationVersion;
			}
			catch
			{
				return null;
			}
		}

		private static Version GetEasyStarterVersionFromRegistry(string assemblyPath)
		{
			var uninstallKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Lanrovel\EASYStarter", false);
			if (uninstallKey == null)
				return null;

			foreach (var productKeyName in uninstallKey.GetSubKeyNames())
			{
				var subKey = uninstallKey.OpenSubKey(productKeyName, false);
				if (subKey == null) continue;
				object value = subKey.GetValue("Path");
				if (value == null) continue;
				// An exact, case-sensitive string comparison, so a trailing backslash or different
				// casing fails to match.
				if (value.ToString() != assemblyPath) continue;
				value = subKey.GetValue("Version");
				// The first subkey whose path matches and whose Version parses decides the result.
				if ((value != null) && Version.TryParse(value.ToString(), out Version version))
					return version;
			}

			return null;
		}

		private static Version GetPlcDesignerVersion(string assemblyPath)
		{
			var uninstallKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Lanrovel\PlcDesigner3.x", false);
			if (uninstallKey == null)
				return null;

			foreach (var productKeyName in uninstallKey.GetSubKeyNames())
			{
				var subKey = uninstallKey.OpenSubKey(productKeyName, false);
				if (subKey == null) continue;
				object value = subKey.GetValue("Path");
				if (value == null) continue;

				var plcDesignerPath = value.ToString();
				// The trailing backslash is removed before the suffix is added, so "D:\Tools\"
				// becomes "D:\Tools\PlcDesigner\Common".
				if (plcDesignerPath.EndsWith("\\"))
					plcDesignerPath = plcDesignerPath.Substring(0, plcDesignerPath.Length - 1);

				if (string.Format(plcDesignerPath + "\\PlcDesigner\\Common") != assemblyPath)
					continue;

				value = subKey.GetValue("Version");
				if ((value != null) && Version.TryParse(value.ToString(), out Version version))
					return version;
			}

			return null;
		}

		private IModuleRepository ModuleRepository => moduleRepository ?? (moduleRepository = SystemManager.GetService<IModuleRepository>());
	}
}
