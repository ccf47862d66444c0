/*
 * Turns an existing device description package into a released one. It reads a release
 * configuration XML for localized package names and display nodes, then opens the source package
 * and extracts its modules. It validates the LXD documents inside the LDP modules, signs them into
 * a new LDP and writes a new package into a Released folder. Release runs the steps in a fixed
 * order; each is a static method that logs an error and returns false on failure, and each reads
 * and fills the shared ReleaseData built by earlier steps. All progress goes to a static
 * StreamWriter that Release opens per call and closes after cleanup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using DorsaVo;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;
using Unity;

namespace Lanrovel.PackageStrategy.ReleaseStrategyLibrary
{
	#region DeviceDescriptionReleaseStrategy class
	/// <summary>
	/// <see cref="IReleasePackageStrategy"/> for release device description packages
	/// </summary>
	public class DeviceDescriptionReleaseStrategy : IReleasePackageStrategy
	{
		#region Local support

		/// <summary>
		/// Shared by every call: each Release call replaces it with a new writer for its own log
		/// file, and LogMethod always writes to the writer assigned last.
		/// </summary>
		private static StreamWriter _internalLog;

		/// <summary>
		/// Takes a composite format string plus arguments, as String.Format does; log("") writes an
		/// empty line that separates sections in the log file.
		/// </summary>
		internal delegate void Log(string text, params object[] args);

		private static readonly CultureInfo CiEnUs = new CultureInfo("en-US");

		private static readonly CultureInfo CiDeDe = new CultureInfo("de-DE");

		/// <summary>
		/// Only these two cultures are listed by ReportPackage. Names or display nodes configured
		/// for any other culture are still written to the package but do not appear in the log.
		/// </summary>
		private static readonly List<CultureInfo> SupportedCultures = new List<CultureInfo> { CiEnUs, CiDeDe };

		/// <summary>
		/// Bound to the Log delegate in Release; it must not be called before Release has assigned
		/// _internalLog.
		/// </summary>
		private static void LogMethod(string message, params object[] args)
		{
			_internalLog.WriteLine(message, args);
		}

		/// <summary>
		/// Element and attribute names of the release configuration file, for example
		/// &lt;ReleaseConfiguration&gt;&lt;Package&gt;&lt;Name
		/// Culture="en-US"&gt;...&lt;/Name&gt;&lt;DisplayNodes
		/// Culture="en-US"&gt;a@b@c&lt;/DisplayNodes&gt;&lt;/Package&gt;&lt;/ReleaseConfiguration&gt;.
		/// </summary>
		private const string XmlReleaseConfiguration = "ReleaseConfiguration";
		private const string XmlPackage = "Package";
		private const string XmlName = "Name";
		private const string XmlCulture = "Culture";
		private const string XmlDisplayNodes = "DisplayNodes";

		#endregion Local support

		//**************************************************************************************************************************

		#region public IPackageManager PackageManager

		private IPackageManager packageManager;

		/// <summary>
		/// Package manager service
		/// </summary>
		[Dependency]
		public IPackageManager PackageManager
		{
			// Resolved lazily: the first read with no value injected asks SystemManager to inject
			// services into this instance. The release steps below fetch IPackageManager from
			// SystemManager directly instead of using this property.
			get
			{
				if (this.packageManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return this.packageManager;
			}
			set
			{
				this.packageManager = value;
			}
		}

		#endregion PackageManager

		//**************************************************************************************************************************

		#region Public methods

		/// <summary>
		/// Method checks if the release configuration file is supported by this release package strategy
		/// </summary>
		/// <param name="releaseConfigurationFile">New <see cref="FileInfo"/> release configuration file</param>
		/// <returns>"true" - supported; "false" - not supported</returns>
		public bool IsSupported(FileInfo releaseConfigurationFile)
		{
			// Accepts any file, including a null reference, so the choice of this strategy never
			// depends on the configuration's content.
			return (true); // No constraints for this strategy
		}

		/// <summary>
		/// Method releases the device description
		/// </summary>
		/// <param name="releaseConfigurationFile"><see cref="FileInfo"/> for the release configuration xml</param>
		/// <param name="packageFile"><see cref="FileInfo"/> for the package file that has to be released</param>
		/// <returns><see cref="ReleaseResult"/> with <see cref="ReleaseResult.IsSuccess"/> set to true if releasing was successful</returns>
		public ReleaseResult Release(FileInfo releaseConfigurationFile, FileInfo packageFile)
		{
			if (releaseConfigurationFile == null)
			{
				throw new ArgumentNullException("releaseConfigurationFile");
			}
			if (packageFile == null)
			{
				throw new ArgumentNullException("packageFile");
			}
			if (!packageFile.Exists)
			{
				throw new FileNotFoundException("Package file not found");
			}

			// Prepare derives the working, extraction, temporary and released locations from the
			// package file; every later step reads them from data.
			ReleaseData data = new ReleaseData();
			data.Prepare(packageFile);

			string logFileName = null;
			// The log file shares its base name with the released LPK. For example, "My
			// Device-1.2.lpk" gives "My_Device_1_2.log" in data.ReleasedDirectory.
			logFileName = Path.Combine(data.ReleasedDirectory.FullName, Path.GetFileNameWithoutExtension(GetLPKFileName(data)) + ".log");
			_internalLog = new StreamWriter(logFileName);
			Log log = LogMethod;

			log("---------------------------------------------------------------------------------------------------------------------------------");
			log("Releasing package started: {0}", data.ReleaseTime.ToLocalTime().ToString("g", DateTimeFormatInfo.InvariantInfo));
			log("Release configuration file: {0}", releaseConfigurationFile.FullName);
			log("Package file: {0}", packageFile.FullName);
			log("");
			// The order matters: the configuration must be loaded before CreateLpk uses the names,
			// Extract needs the opened package, and CheckSourcePackageContent and CreateLdp rely
			// on data.ExtractedLdp and ExtractedFileStructureList filled by Extract.
			bool success = true;
			try
			{
				success = LoadReleaseConfiguration(data, log, releaseConfigurationFile);
				if (!success)
				{
					return new ReleaseResult(false);
				}
				success = LoadSourcePackage(data, log);
				if (!success)
				{
					return new ReleaseResult(false);
				}
				success = Extract(data, log);
				if (!success)
				{
					return new ReleaseResult(false);
				}
				success = CheckSourcePackageContent(data, log);
				if (!success)
				{
					return new ReleaseResult(false);
				}
				success = CreateLdp(data, log);
				if (!success)
				{
					return new ReleaseResult(false);
				}
				success = CreateLpk(data, log);
				if (!success)
				{
					return new ReleaseResult(false);
				}
			}
			finally
			{
				// Runs on every early return and on any exception escaping a step. Temporary data
				// is deleted and the log is closed either way; an escaping exception still reaches
				// the caller afterwards.
				if (!success)
				{
					log("");
				}
				Cleanup(data, log);

				if (!success)
				{
					log("");
					log("=================================================================================");
					log("RELEASING PACKAGE FAILED - SEE MESSAGES LISTED ABOVE!");
					log("=================================================================================");
				}
				_internalLog.Flush();
				_internalLog.Close();
			}
			// Reached only when all six steps returned true; TargetPackage is the package
			// CreateLpk saved.
			return new ReleaseResult(true, data.TargetPackage);
		}

		#endregion Public methods

		//**************************************************************************************************************************

		#region Private methods

		private static bool CreateLdp(ReleaseData data, Log log)
		{
			log("---------------------------------------------------------------------------------------------------------------------------------");
			log("Creating new LDP...");
			string signatureKeyId = null;
			RSAParameters rsaParameters;

			log("Searching/reading signature key file...");
			string fileContent = string.Empty;
			bool successReadSignatureKey;

			string[] files = null;
			// The key file is looked up only in the directory of this assembly: the first
			// "*.private" file whose name starts with "LdpSignature" (case-sensitive) is used, and
			// any further matches are ignored.
			string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
			{
				files = Directory.GetFiles(path, "*.private");
				foreach (string filename in files)
				{
					string tmpFilename = Path.GetFileName(filename);
					if (!String.IsNullOrEmpty(tmpFilename) && tmpFilename.StartsWith("LdpSignature", StringComparison.Ordinal))
					{
						fileContent = filename;
						break;
					}
				}
			}
			if (!String.IsNullOrEmpty(fileContent) && File.Exists(fileContent))
			{
				successReadSignatureKey = ReadSignatureKeyInfoFromXml(fileContent, log, out rsaParameters, out signatureKeyId);
			}
			else
			{
				log("ERROR: No signature key file found.");
				return (false);
			}
			if (!successReadSignatureKey)
			{
				log("ERROR: Reading signature key file failed.");
				return (false);
			}

			data.WorkingLdp = null;
			data.WorkingLdpFile = null;
			String ldpFileName = GetLDPFileName(data);
			// Same sanitized base name as the released LPK, for example "My_Device_1_2.ldp".
			data.WorkingLdpFile = new FileInfo(Path.Combine(data.WorkingDirectory.FullName, ldpFileName));
			data.WorkingLdpFile.Refresh();
			bool failed = false;
			try
			{
				data.WorkingLdp = new LDP();
				log("Creating {0}", data.WorkingLdpFile.FullName);
				data.WorkingLdp.Create(data.WorkingLdpFile.FullName, "LDP/Device");

				foreach (LXDFileStructure fileStructure in data.ExtractedFileStructureList)
				{
					log("Adding file structure related to {0}", fileStructure.MainDocumentName);
					data.WorkingLdp.Add(fileStructure);
				}
				data.WorkingLdp.SignContent(rsaParameters, signatureKeyId);
				log("LDP content signed.");
				data.WorkingLdp.Version = new Version(1, 0, 0, 0);
				log("LDP version set to {0}.", data.WorkingLdp.Version);
			}
			catch (Exception ex)
			{
				log("Exception occurred while creating LDP: \n{0}", ex.Message);
				failed = true;
			}
			finally
			{
				// Closes the LDP even when creation or signing threw, so the file handle is
				// released before the caller continues.
				if (data.WorkingLdp != null)
				{
					log("Closing LDP.");
					data.WorkingLdp.Close();
				}
			}
			if (!failed)
			{
				log("OK");
			}
			log("");
			return !failed;
		}

		/// <summary>
		/// Extracts each module of the source package into the extraction directory. Modules that
		/// are not .ldp files are kept in data.ExtractedNonLdpModules for CreateLpk. For every LDP
		/// module, one LXD file structure is exported per main document into the same directory.
		/// </summary>
		private static bool Extract(ReleaseData data, Log log)
		{
			log("---------------------------------------------------------------------------------------------------------------------------------");
			log("Extracting content of package...");
			if (!data.SourcePackage.Modules.Any())
			{
				log("ERROR: Package does not contain any modules.");
				return false;
			}

			List<LXDFileStructure> extractedLxdFileStructureList = new List<LXDFileStructure>();

			IPackageManager pm = SystemManager.GetService<IPackageManager>();
			foreach (PackageModule module in data.SourcePackage.Modules)
			{
				// The extension check that follows is case-insensitive, so "X.LDP" counts as an
				// LDP module.
				FileInfo extractedModule = pm.ExtractModule(data.SourcePackage, module, data.ExtractionDirectory);
				log("Extracted module: {0}", extractedModule.FullName);
				if (!extractedModule.Extension.ToLowerInvariant().Equals(".ldp"))
				{
					// Not a ldp -> add to dictionary
					if (data.ExtractedNonLdpModules == null)
					{
						data.ExtractedNonLdpModules = new Dictionary<FileInfo, PackageModule>();
					}
					// Keyed by the FileInfo instance returned from extraction, mapped to its
					// original module, so CreateLpk can copy that module's version and properties.
					data.ExtractedNonLdpModules.Add(extractedModule, module);
				}
				else
				{
					// Ldp !!!

					data.ExtractedLdp = null;
					try
					{
						// data.ExtractedLdp is overwritten for each LDP module. After the loop it
						// holds the last one (already closed), and that is the LDP whose content
						// type CheckSourcePackageContent checks.
						data.ExtractedLdp = new LDP();
						log("Opening {0}", extractedModule.Name);
						data.ExtractedLdp.Open(extractedModule.FullName, FileAccess.Read);
						log("LDP version: {0}", data.ExtractedLdp.Version);
						log("LDP created: {0}", data.ExtractedLdp.Created);
						log("LDP creator: {0}", data.ExtractedLdp.Creator);
						log("LDP last modified by: {0}", data.ExtractedLdp.LastModifiedBy);

						IList<string> mainDocumentNames = data.ExtractedLdp.GetMainDocumentNames();
						foreach (string maindocumentname in mainDocumentNames)
						{
							log("Exporting LXD file structure related to {0}", maindocumentname);
							LXDFileStructure lxdFileStructure = data.ExtractedLdp.ExportLXDFileStructure(maindocumentname, data.ExtractionDirectory.FullName);
							extractedLxdFileStructureList.Add(lxdFileStructure);

							ReportLxdFileStructureContent(lxdFileStructure, log, "\t");
						}
					}
					catch (Exception ex)
					{
						log("ERROR: Exception occurred while opening / exporting content of {0}:\n{1}", extractedModule.Name, ex.Message);
						// Returning from inside the try still runs the finally block below, so the
						// LDP is closed before the failure is reported.
						return false;
					}
					finally
					{
						if (data.ExtractedLdp != null)
						{
							log("Closing LDP.");
							data.ExtractedLdp.Close();
						}
					}
				}
			}
			// A package with only non-LDP modules fails here, because there would be nothing to
			// put into the new LDP.
			if (extractedLxdFileStructureList.Count == 0)
			{
				log("ERROR: list of extracted LXD file structure is empty.");
				return false;
			}
			data.ExtractedFileStructureList = extractedLxdFileStructureList;

			log("OK");
			log("");
			return true;
		}

		/// <summary>
		/// Opens the source LPK through the package manager service. It accepts the package only if
		/// its manifest content is exactly "DeviceDescription", compared case-sensitively.
		/// </summary>
		private static bool LoadSourcePackage(ReleaseData data, Log log)
		{
			log("---------------------------------------------------------------------------------------------------------------------------------");
			log("Loading source package file...");

			IPackageManager pm = SystemManager.GetService<IPackageManager>();

			if (pm == null)
			{
				log("ERROR: Unable to detect initialized PackageManager instance");
				return false;
			}
			try
			{
				// Any exception from opening, such as a corrupt or unreadable package, is logged
				// and turned into a false result.
				data.SourcePackage = pm.OpenPackage(data.SourceLpkFile);
			}
			catch (Exception ex)
			{
				log("ERROR: Internal exception occurred while opening the package.\n{0}", ex.Message);
				return false;
			}
			if (!data.SourcePackage.PackageManifest.Content.Equals("DeviceDescription"))
			{
				log("ERROR: Opened package is not of expected content type \"DeviceDescription\"");
				return false;
			}

			ReportPackage(data.SourcePackage, log);

			log("OK");
			log("");
			return true;
		}

		/// <summary>
		/// Parses the release configuration into two culture-keyed dictionaries: package names and
		/// raw display-node strings. Every Name and DisplayNodes element needs a non-empty Culture
		/// attribute and non-empty text, and each culture may appear only once per kind. Both kinds
		/// need at least one entry.
		/// </summary>
		private static bool LoadReleaseConfiguration(ReleaseData data, Log log, FileInfo releaseConfigurationFile)
		{
			log("---------------------------------------------------------------------------------------------------------------------------------");
			log("Loading release configuration file...");
			if (!releaseConfigurationFile.Exists)
			{
				log("ERROR: File not found\n\"{0}\"", releaseConfigurationFile.FullName);
				return false;
			}
			try
			{
				XmlDocument xdoc = new XmlDocument();
				xdoc.Load(releaseConfigurationFile.FullName);

				if (xdoc.DocumentElement == null)
				{
					log("ERROR: Missing root element in release configuration file.");
					return false;
				}
				if (!xdoc.DocumentElement.Name.Equals(XmlReleaseConfiguration))
				{
					log("ERROR: Unexpected root element in release configuration file.");
					return false;
				}

				// Only the first Package child of the root is read; any further Package elements
				// are ignored.
				XmlNode packageNode = xdoc.DocumentElement.SelectSingleNode(XmlPackage);
				if ((packageNode == null) || !(packageNode is XmlElement))
				{
					log("ERROR: Missing Package element in release configuration file.");
					return false;
				}

				data.ConfiguredPackageNameList = new Dictionary<CultureInfo, string>();
				XmlNodeList packageNames = packageNode.SelectNodes(XmlName);
				if (packageNames == null || packageNames.Count == 0)
				{
					log("ERROR: Missing Name elements in release configuration file.");
					return false;
				}

				foreach (var packageName in packageNames)
				{
					if (packageName is XmlElement)
					{
						var packageNameElement = packageName as XmlElement;
						string culture = packageNameElement.GetAttribute(XmlCulture);
						if (String.IsNullOrEmpty(culture))
						{
							log("ERROR: Invalid Culture attribute value release configuration file.");
							return false;
						}
						// An unknown culture name makes the CultureInfo constructor throw. The
						// catch block at the end turns that into a logged failure.
						CultureInfo ci = new CultureInfo(culture);
						// Duplicates are detected on the parsed culture, so two Name elements with
						// Culture="en-US" fail even if their texts differ.
						if (data.ConfiguredPackageNameList.ContainsKey(ci))
						{
							log("ERROR: For culture {0} there are multiple package name definitions in release configuration file.", ci);
							return false;
						}
						string packageNameString = packageNameElement.InnerText;
						if (String.IsNullOrEmpty(packageNameString))
						{
							log("ERROR: For culture {0} there is an invalid empty package name definition in release configuration file.", ci);
							return false;
						}
						data.ConfiguredPackageNameList.Add(ci, packageNameString);
						log("Package name found ({0}): \"{1}\"", ci, packageNameString);
					}
				}
				if (data.ConfiguredPackageNameList.Count == 0)
				{
					log("ERROR: Missing valid Name elements in release configuration file.");
					return false;
				}

				// Display nodes are stored unsplit, for example "Inverter@i510@V1";
				// SetDisplayNodes splits them on '@' later.
				data.ConfiguredDisplayNodesList = new Dictionary<CultureInfo, string>();
				XmlNodeList displayNodesNodes = packageNode.SelectNodes(XmlDisplayNodes);
				if (displayNodesNodes == null || displayNodesNodes.Count == 0)
				{
					log("ERROR: Missing DisplayNodes elements in release configuration file.");
					return false;
				}

				foreach (var displayNodeName in displayNodesNodes)
				{
					if (displayNodeName is XmlElement)
					{
						var displayNodesElement = displayNodeName as XmlElement;
						string culture = displayNodesElement.GetAttribute(XmlCulture);
						if (String.IsNullOrEmpty(culture))
						{
							log("ERROR: Invalid Culture attribute value release configuration file.");
							return false;
						}
						CultureInfo ci = new CultureInfo(culture);
						if (data.ConfiguredDisplayNodesList.ContainsKey(ci))
						{
							log("ERROR: For culture {0} there are multiple display nodes definitions in release configuration file.", ci);
							return false;
						}
						string displayNodes = displayNodesElement.InnerText;
						if (String.IsNullOrEmpty(displayNodes))
						{
							log("ERROR: For culture {0} there is an invalid empty display nodes definition in release configuration file.", ci);
							return false;
						}
						data.ConfiguredDisplayNodesList.Add(ci, displayNodes);
						log("Display nodes found ({0}): \"{1}\"", ci, displayNodes);
					}
				}
				if (data.ConfiguredDisplayNodesList.Count == 0)
				{
					log("ERROR: Missing valid DisplayNodes elements in release configuration file.");
					return false;
				}

			}
			catch (Exception ex)
			{
				log("Exception occurred while loading release configuration file: \n{0}", ex.Message);
				return false;
			}

			log("OK");
			log("");
			return true;
		}

		/// <summary>
		/// Checks the extracted content before repackaging. The last extracted LDP must have
		/// content type "LDP/Device" and the LXD schema file must exist. Each exported file
		/// structure must pass schema validation and be a device document with a StrategyList, a
		/// DescriptionInformation and a non-empty PDBID.
		/// </summary>
		private static bool CheckSourcePackageContent(ReleaseData data, Log log)
		{
			log("---------------------------------------------------------------------------------------------------------------------------------");
			log("Checking extracted data...");
			// Null when the package had no .ldp module; Extract leaves it unset in that case.
			if (data.ExtractedLdp == null)
			{
				log("ERROR: Missing extracted LDP.");
				return false;
			}
			if (!data.ExtractedLdp.ContentType.Equals("LDP/Device"))
			{
				log("ERROR: Content type of extracted LDP differs from \"{0}\".", "LDP/Device");
				return false;
			}
			if (!data.LxdSchemaFile.Exists)
			{
				log("ERROR: LXD schema file not found:\"{0}\".", data.LxdSchemaFile.FullName);
				return false;
			}

			var pdbIdList = new List<string>();

			LXDReader lxdReader = new LXDReader();
			foreach (LXDFileStructure lxdFileStructure in data.ExtractedFileStructureList)
			{
				log("Validating file structure related to {0}", lxdFileStructure.MainDocumentName);
				Exception exception = LXDFileStructure.ValidateWithExceptionResult(lxdFileStructure, data.LxdSchema, true);
				if (exception != null)
				{
					log("ERROR: validation failed with error:\n{0}", exception.Message);
					return false;
				}

				log("Reading preview of {0}", lxdFileStructure.MainDocumentName);
				DorsaVo.LXD lxd = lxdReader.ReadPreview(lxdFileStructure.MainDocumentPath);
				if (!lxd.IsDeviceDocument)
				{
					log("ERROR: extracted LXD is no device document.");
					return false;
				}
				if (lxd.Device.StrategyList == null)
				{
					log("ERROR: Missing StrategyList element in LXD device document.");
					return false;
				}
				if (lxd.DescriptionInformation == null)
				{
					log("ERROR: Missing DescriptionInformation element in LXD device document.");
					return false;
				}
				if (String.IsNullOrEmpty(lxd.DescriptionInformation.PDBID))
				{
					log("ERROR: Missing or invalid PDBID in LXD device document.");
					return false;
				}

				// PDBIDs must be unique across all exported documents, compared case-sensitively.
				// For example, a second document with PDBID "X" fails even if its main document
				// name differs.
				if (pdbIdList.Contains(lxd.DescriptionInformation.PDBID))
				{
					log("ERROR: Duplicated PDBID. \"{0}\" is already contained in a previously checked LXD.", lxd.DescriptionInformation.PDBID);
					return false;
				}
				pdbIdList.Add(lxd.DescriptionInformation.PDBID);
			}
			log("OK");
			log("");
			return true;
		}

		/// <summary>
		/// Sanitizes the source package's base name by turning spaces, ':', '-', ';', '.', '[',
		/// ']', '/' and '\' into underscores. For example, "My Device-1.2 [x].lpk" gives
		/// "My_Device_1_2__x_.ldp".
		/// </summary>
		private static string GetLDPFileName(ReleaseData data)
		{
			string fileName = Path.GetFileNameWithoutExtension(data.SourceLpkFile.FullName);
			if (fileName == null)
			{
				throw new ApplicationException("Error while accessing full name of source package");
			}
			fileName = fileName.Replace(" ", "_").Replace(":", "_").Replace("-", "_").Replace(":", "_").Replace(";", "_").Replace(".", "_").Replace("[", "_").Replace("]", "_").Replace("/", "_").Replace("\\", "_");
			return string.Format(CultureInfo.InvariantCulture, "{0}.ldp", fileName);
		}

		/// <summary>
		/// Accepts two key file layouts. One is a SignatureKey root whose inner XML is an RSA key
		/// and whose optional Id attribute becomes the key id. The other is a bare RSAKeyValue
		/// document, read whole. Both out values are assigned before anything can throw, so callers
		/// always get defined values on failure.
		/// </summary>
		private static bool ReadSignatureKeyInfoFromXml(string filePath, Log log, out RSAParameters rsaParameters, out string signatureKeyId)
		{
			rsaParameters = new RSAParameters();
			signatureKeyId = string.Empty;
			try
			{
				// The key id stays null unless a SignatureKey root carries an Id attribute; the
				// RSAKeyValue layout never provides one.
				signatureKeyId = null;
				var rsaKey = new RSACryptoServiceProvider();
				var reader = new StreamReader(filePath, System.Text.Encoding.UTF8);
				var fileContent = new XmlDocument();
				fileContent.Load(reader);
				reader.Close();
				if (fileContent.DocumentElement == null)
				{
					throw new ApplicationException("Missing document element!");
				}
				if (fileContent.DocumentElement.Name.Equals("SignatureKey"))
				{
					string key = fileContent.DocumentElement.InnerXml;
					rsaKey.FromXmlString(key);
					if (fileContent.DocumentElement.HasAttribute("Id"))
					{
						signatureKeyId = fileContent.DocumentElement.GetAttribute("Id");
					}
				}
				else if (fileContent.DocumentElement.Name.Equals("RSAKeyValue"))
				{
					reader = new StreamReader(filePath, System.Text.Encoding.UTF8);
					string key = reader.ReadToEnd();
					rsaKey.FromXmlString(key);
					reader.Close();
				}
				else
				{
					throw new ApplicationException("Unexpected format of signature key file!");
				}

				// Exporting with private parameters throws when the file holds only a public key.
				// The catch below logs that and returns false.
				rsaParameters = rsaKey.ExportParameters(true);
				return (true);
			}
			catch (Exception exc)
			{
				log("Exception while reading signature key file: \n{0}", exc.Message);
				return (false);
			}
		}

		/// <summary>
		/// Builds the released package in a "Released" subfolder next to the source LPK. It adds
		/// the newly signed LDP and copies every non-LDP module with its version and properties,
		/// then sets manifest content, install strategy, version 1.0, company, localized names and
		/// display nodes before saving.
		/// </summary>
		private static bool CreateLpk(ReleaseData data, Log log)
		{
			log("---------------------------------------------------------------------------------------------------------------------------------");
			log("Creating released package...");
			data.TargetPackage = null;
			data.TargetLpkFile = null;
			string lpkFileName = GetLPKFileName(data);
			if (data.SourceLpkFile.Directory == null)
			{
				log("ERROR: Accessing directory of source package file failed.");
				return false;
			}
			// CreateSubdirectory returns the existing folder if it is already present, so repeated
			// releases of the same source reuse it.
			DirectoryInfo releasedDirectory = data.SourceLpkFile.Directory.CreateSubdirectory("Released");
			releasedDirectory.Refresh();
			if (!releasedDirectory.Exists)
			{
				releasedDirectory.Create();
			}
			data.TargetLpkFile = new FileInfo(Path.Combine(releasedDirectory.FullName, lpkFileName));
			data.TargetLpkFile.Refresh();

			IPackageManager pm = SystemManager.GetService<IPackageManager>();

			if (pm == null)
			{
				log("ERROR: Unable to detect initialized PackageManager instance");
				return false;
			}

			bool failed = false;
			try
			{
				log("Creating {0}", data.TargetLpkFile.FullName);
				data.TargetPackage = pm.CreatePackage();

				data.TargetPackage.PackageManifest.Content = "DeviceDescription";
				data.TargetPackage.PackageManifest.InstallStrategyName = "DeviceDescriptionStrategy";

				if (data.WorkingLdpFile != null)
				{
					// Uses the version CreateLdp assigned to the working LDP, 1.0.0.0.
					pm.AddModule(data.TargetPackage, data.WorkingLdpFile, data.WorkingLdp.Version);
				}

				if (data.ExtractedNonLdpModules != null && 0 < data.ExtractedNonLdpModules.Count)
				{
					foreach (FileInfo moduleFile in data.ExtractedNonLdpModules.Keys)
					{
						// Only extracted files still on disk are added; entries whose file
						// vanished are skipped without an error.
						if (moduleFile != null && moduleFile.Exists)
						{
							PackageModule packageModule = data.ExtractedNonLdpModules[moduleFile];
							if (packageModule != null)
							{
								PackageModule main = pm.AddModule(data.TargetPackage, moduleFile, packageModule.Version);
								if (packageModule.Properties != null && 0 < packageModule.Properties.Count)
								{
									foreach (KeyValuePair<string, string> pair in packageModule.Properties)
									{
										main.AddProperty(pair.Key, pair.Value);
									}
								}
							}
						}
					}
				}

				data.TargetPackage.PackageManifest.Version = new Version(1, 0);
				// The neutral name prefers en-US, otherwise the first configured culture; the loop
				// below then adds every configured culture as a localized name.
				data.TargetPackage.PackageManifest.PackageName.Text = GetDefaultPackageName(data.ConfiguredPackageNameList);
				// The company is copied only when the source manifest has a non-empty value, so an
				// empty source leaves the new manifest's default in place.
				if (!String.IsNullOrEmpty(data.SourcePackage.PackageManifest.Company))
				{
					data.TargetPackage.PackageManifest.Company = data.SourcePackage.PackageManifest.Company;
				}
				log("Setting package names");
				foreach (KeyValuePair<CultureInfo, string> keyValuePair in data.ConfiguredPackageNameList)
				{
					string tmpValue;
					if (data.ConfiguredPackageNameList.TryGetValue(keyValuePair.Key, out tmpValue))
					{
						data.TargetPackage.PackageManifest.PackageName.SetLocalizedText(keyValuePair.Key, tmpValue);
					}
				}

				log("Setting display nodes");
				SetDisplayNodes(data);

				ReportPackage(data.TargetPackage, log);
				log("Saving package");
				pm.SavePackage(data.TargetPackage, data.TargetLpkFile.Directory, data.TargetLpkFile.Name, false, null);
			}
			catch (Exception ex)
			{
				log("Exception occurred while creating released package: \n{0}", ex.Message);
				failed = true;
			}
			if (!failed)
			{
				log("OK");
			}
			log("");
			return !failed;
		}

		private static string GetLPKFileName(ReleaseData data)
		{
			string fileName = Path.GetFileNameWithoutExtension(data.SourceLpkFile.FullName);
			fileName = fileName.Replace(" ", "_").Replace(":", "_").Replace("-", "_").Replace(":", "_").Replace(";", "_").Replace(".", "_").Replace("[", "_").Replace("]", "_").Replace("/", "_").Replace("\\", "_");
			return string.Format(CultureInfo.InvariantCulture, "{0}.lpk", fileName);
		}

		/// <summary>
		/// Applies display nodes to the target manifest. Each configured string is split on '@' and
		/// stored for its culture; en-US is also stored for the invariant culture. With no
		/// configuration, nodes are derived from the package name for a few fixed device families.
		/// </summary>
		private static void SetDisplayNodes(ReleaseData data)
		{
			if (data.ConfiguredDisplayNodesList != null && 0 < data.ConfiguredDisplayNodesList.Count)
			{
				const char splittingChar = '@';
				foreach (KeyValuePair<CultureInfo, string> keyValuePair in data.ConfiguredDisplayNodesList)
				{
					if (!string.IsNullOrEmpty(keyValuePair.Value))
					{
						// For example, "Inverter@@V1" splits into ["Inverter", "", "V1"]; empty
						// segments are kept as empty strings, so positions stay aligned.
						var splittedDisplayNodes = keyValuePair.Value.Split(splittingChar);
						if (splittedDisplayNodes.Length != 0)
						{
							string[] newString = new string[splittedDisplayNodes.Length];
							for (int i = 0; i < splittedDisplayNodes.Length; i++)
							{
								if (string.IsNullOrEmpty(splittedDisplayNodes[i]))
								{
									newString[i] = string.Empty;
								}
								else
								{
									newString[i] = splittedDisplayNodes[i];
								}
							}
							data.TargetPackage.PackageManifest.SetDisplayNodes(newString, keyValuePair.Key);
							if (keyValuePair.Key.Equals(LXD.CiEnUs))
							{
								// set neutral display nodes (for the windows installer to match the correct node independent from the culture)
								data.TargetPackage.PackageManifest.SetDisplayNodes(newString, CultureInfo.InvariantCulture);
							}
						}
					}
				}
			}
			else
			{
				// Fallback: the name up to the last " V" becomes the third node, for example "i510
				// Cabinet V01.02" gives "i510 Cabinet". A name without " V" makes LastIndexOf
				// return -1 and Substring throw, which CreateLpk logs as a failed release.
				int unspecifiedPosition = data.TargetPackage.PackageManifest.PackageName.Text.LastIndexOf(" V", StringComparison.Ordinal);
				string unspecifiedVersion = data.TargetPackage.PackageManifest.PackageName.Text.Substring(0, unspecifiedPosition);
				// The checks are independent, so a name that matches several families ends with
				// the nodes of the last match. For example, a name with both "i510" and "VS " gets
				// the VS nodes.
				if (data.TargetPackage.PackageManifest.PackageName.Text.Contains("i510"))
				{
					data.TargetPackage.PackageManifest.SetDisplayNodes(new[] { "Inverter", "i510", unspecifiedVersion }, CultureInfo.InvariantCulture);
					data.TargetPackage.PackageManifest.SetDisplayNodes(new[] { "Inverter", "i510", unspecifiedVersion }, LXD.CiEnUs);
					data.TargetPackage.PackageManifest.SetDisplayNodes(new[] { "Umrichter", "i510", unspecifiedVersion }, LXD.CiDeDe);
				}
				if (data.TargetPackage.PackageManifest.PackageName.Text.Contains("i550"))
				{
					data.TargetPackage.PackageManifest.SetDisplayNodes(new[] { "Inverter", "i550", unspecifiedVersion }, CultureInfo.InvariantCulture);
					data.TargetPackage.PackageManifest.SetDisplayNodes(new[] { "Inverter", "i550", unspecifiedVersion }, LXD.CiEnUs);
					data.TargetPackage.PackageManifest.SetDisplayNodes(new[] { "Umrichter", "i550", unspecifiedVersion }, LXD.CiDeDe);
				}
				if (data.TargetPackage.PackageManifest.PackageName.Text.Contains("VS "))
				{
					data.TargetPackage.PackageManifest.SetDisplayNodes(new[] { "Inverter", "VS", unspecifiedVersion }, CultureInfo.InvariantCulture);
					data.TargetPackage.PackageManifest.SetDisplayNodes(new[] { "Inverter", "VS", unspecifiedVersion }, LXD.CiEnUs);
					data.TargetPackage.PackageManifest.SetDisplayNodes(new[] { "Umrichter", "VS", unspecifiedVersion }, LXD.CiDeDe);
				}
				if (data.TargetPackage.PackageManifest.PackageName.Text.Contains("DSV "))
				{
					data.TargetPackage.PackageManifest.SetDisplayNodes(new[] { "Inverter", "DSV", unspecifiedVersion }, CultureInfo.InvariantCulture);
					data.TargetPackage.PackageManifest.SetDisplayNodes(new[] { "Inverter", "DSV", unspecifiedVersion }, LXD.CiEnUs);
					data.TargetPackage.PackageManifest.SetDisplayNodes(new[] { "Umrichter", "DSV", unspecifiedVersion }, LXD.CiDeDe);
				}
			}
		}

		/// <summary>
		/// Deletes the temporary data through ReleaseData and logs the outcome. A cleanup failure
		/// is only logged and does not change the release result.
		/// </summary>
		private static void Cleanup(ReleaseData data, Log log)
		{
			log("---------------------------------------------------------------------------------------------------------------------------------");
			log("Cleaning up temporary data...");
			log("Deleting {0}", data.TempDirectory.FullName);
			if (!data.Cleanup())
			{
				log("ERROR while cleaning up temporary data");
				return;
			}
			log("OK");
			log("");
		}

		/// <summary>
		/// Returns the en-US name if configured, otherwise the value of the first key the
		/// dictionary enumerates, or null when the dictionary is empty.
		/// </summary>
		private static string GetDefaultPackageName(IDictionary<CultureInfo, string> packageNameList)
		{
			string tmpString;
			if (packageNameList.TryGetValue(LXD.CiEnUs, out tmpString))
			{
				return string.Format(CultureInfo.InvariantCulture, "{0}", tmpString);
			}
			foreach (CultureInfo ci in packageNameList.Keys)
			{
				return string.Format(CultureInfo.InvariantCulture, "{0}", packageNameList[ci]);
			}
			return null;
		}

		/// <summary>
		/// Logs the main document, the culture-keyed string tables and simple text tables, and the
		/// data files of one exported structure; each line starts with prefix.
		/// </summary>
		private static void ReportLxdFileStructureContent(LXDFileStructure lxdFileStructure, Log log, string prefix)
		{
			log("{0}Main document: {1}", prefix, lxdFileStructure.MainDocumentPath);
			if (0 < lxdFileStructure.StringTablePathList.Count)
			{
				foreach (KeyValuePair<CultureInfo, string> keyValuePair in lxdFileStructure.StringTablePathList)
				{
					log("{0}String table ({1}): {2}", prefix, keyValuePair.Key, keyValuePair.Value);
				}
			}
			if (0 < lxdFileStructure.SimpleTxtStringTablePathList.Count)
			{
				foreach (KeyValuePair<CultureInfo, string> keyValuePair in lxdFileStructure.SimpleTxtStringTablePathList)
				{
					log("{0}Simple text string table ({1}): {2}", prefix, keyValuePair.Key, keyValuePair.Value);
				}
			}
			if (0 < lxdFileStructure.DataFilePathList.Count)
			{
				foreach (string dataFilePath in lxdFileStructure.DataFilePathList)
				{
					log("{0}Data file: {1}", prefix, dataFilePath);
				}
			}
		}

		/// <summary>
		/// Logs a package manifest summary for both the source and the target package. Display
		/// nodes are printed as a quoted list, for example Display nodes (en-US): ["Inverter",
		/// "i510"].
		/// </summary>
		private static void ReportPackage(LPK package, Log log)
		{
			log("Package name: \"{0}\"", package.PackageManifest.PackageName.Text);
			foreach (var culture in SupportedCultures)
			{
				if (package.PackageManifest.PackageName.GetLocalizedText(culture) != null)
				{
					log("Package name ({0}): \"{1}\"", culture, package.PackageManifest.PackageName.GetLocalizedText(culture));
				}
			}
			foreach (var culture in SupportedCultures)
			{
				if (package.PackageManifest.DisplayNodesText.GetLocalizedText(culture) != null)
				{
					string line = string.Format(CultureSettings.InvariantSettings, "Display nodes ({0}): [", culture);
					var displayNodes = PackageManifest.SplitDisplayNodes(package.PackageManifest.DisplayNodesText.GetLocalizedText(culture));
					for (int i = 0; i < displayNodes.Count; i++)
					{
						if (i > 0)
						{
							line += ", ";
						}
						line += "\"" + displayNodes[i] + "\"";
					}
					line += "]";
					log(line);
				}
			}
			log("Package Id: {0}", package.PackageManifest.Id);
			log("Package version: {0}", package.PackageManifest.Version);
			if (package.PackageManifest.Company != null)
			{
				log("Company: {0}", package.PackageManifest.Company);
			}
			log("Package content: {0}", package.PackageManifest.Content);
			log("Package InstallStrategyName: {0}", package.PackageManifest.InstallStrategyName);

			// A package without modules is reported with a banner but not rejected here; Extract
			// is what fails on an empty source package.
			if (!package.Modules.Any())
			{
				const string delimiter = "=======================================================================================================================================";
				log(delimiter);
				log("ATTENTION! Package does not contain modules. Check this!");
				log(delimiter);
			}
			else
			{
				foreach (var module in package.Modules)
				{
					log("Package module: {0} (V{1})", module.Name, module.Version);
				}
			}
			foreach (var historyItem in package.PackageManifest.PackageHistory.HistoryItems)
			{
				log("Package history {0}: {1}", historyItem.DateTime, historyItem.Text);
			}
		}

		#endregion Private methods
	}
	#endregion DeviceDescriptionReleaseStrategy class
}
