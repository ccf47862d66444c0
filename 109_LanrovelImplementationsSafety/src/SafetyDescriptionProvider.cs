using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.Safety
{
	/// <summary>
	/// Resolves the parameter set file for a device or its safety module; services come from
	/// property injection and are filled on first use if still null.
	/// </summary>
	[Component]
	internal class SafetyDescriptionProvider : ISafetyDescriptionProvider
	{
		#region private members
		private readonly ITracing tracing;
		private IDescriptionManager descriptionManager;
		private IModuleRepositoryAccess moduleRepositoryAccess;
		private IParameterManager parameterManager;
		private IConnectionManager connectionManager;
		private ISafetyManager safetyManager;
		private IDeviceStrategyManager deviceStrategyManager;

		#endregion

		#region constructor
		/// <summary>
		/// Class initializer
		/// </summary>
		static SafetyDescriptionProvider()
		{
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public SafetyDescriptionProvider()
		{
			tracing = SystemManager.GetTracing(this);
		}
		#endregion

		#region public properties
		/// <summary>
		/// Gets the safety manager.
		/// </summary>
		/// <value>The safety manager.</value>
		[Dependency]
		public ISafetyManager SafetyManager
		{
			get
			{
				if (safetyManager == null)
				{
					// Lazy fallback when the instance was not built by the container; the property
					// may still return null if injection fails.
					SystemManager.InjectServices(this);
				}

				return safetyManager;
			}
			set
			{
				safetyManager = value;
			}
		}

		/// <summary>
		/// Gets the description manager.
		/// </summary>
		[Dependency]
		public IDescriptionManager DescriptionManager
		{
			get
			{
				if (descriptionManager == null)
				{
					SystemManager.InjectServices(this);
				}

				return descriptionManager;
			}

			set
			{
				descriptionManager = value;
			}
		}

		/// <summary>
		/// Gets the module repository access.
		/// </summary>
		/// <value>The module repository access.</value>
		[Dependency]
		public IModuleRepositoryAccess ModuleRepositoryAccess
		{
			get
			{
				if (moduleRepositoryAccess == null)
				{
					SystemManager.InjectServices(this);
				}

				return moduleRepositoryAccess;
			}

			set
			{
				moduleRepositoryAccess = value;
			}
		}

		/// <summary>
		/// Gets the parameter manager.
		/// </summary>
		/// <value>The parameter manager.</value>
		[Dependency]
		public IParameterManager ParameterManager
		{
			get
			{
				if (parameterManager == null)
				{
					SystemManager.InjectServices(this);
				}

				return parameterManager;
			}
			set
			{
				parameterManager = value;
			}
		}

		/// <summary>
		/// Gets the connection manager.
		/// </summary>
		/// <value>The connection manager.</value>
		[Dependency]
		public IConnectionManager ConnectionManager
		{
			get
			{
				if (connectionManager == null)
				{
					SystemManager.InjectServices(this);
				}

				return connectionManager;
			}
			set
			{
				connectionManager = value;
			}
		}

		/// <summary>
		/// Gets the device strategy manager.
		/// </summary>
		/// <value>The device strategy manager.</value>
		[Dependency]
		public IDeviceStrategyManager DeviceStrategyManager
		{
			get
			{
				if (deviceStrategyManager == null)
				{
					SystemManager.InjectServices(this);
				}

				return deviceStrategyManager;
			}
			set
			{
				deviceStrategyManager = value;
			}
		}

		#endregion

		#region ISafetyDescriptionProvider Members

		/// <summary>
		/// Gets the description of the specified device for the given mode.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="driveMode">The drive mode.</param>
		/// <param name="application">The host application.</param>
		/// <returns>
		/// description
		/// </returns>
		public SafetyDescription GetSafetyDescription(IDevice device, DriveMode driveMode, HostApplication application)
		{
			// Returns null for devices without a parameterised safety option; that early return
			// skips LeaveService.
			tracing.EnterService(device, driveMode, application);

			// return null if device does not have parameterised safety option
			if (!SafetyManager.HasParameterisedSafetyOption(device, application))
			{
				return null;
			}

			SafetyDescription description = GetSafetyDescription(device, driveMode);
			tracing.LeaveService(description);
			return description;
		}

		/// <summary>
		/// Gets the description of the specified device for the given mode.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="driveMode">The drive mode.</param>
		/// <returns>
		/// description
		/// </returns>
		public SafetyDescription GetSafetyDescription(IDevice device, DriveMode driveMode)
		{
			tracing.EnterService(device, driveMode);
			SafetyDescription description = GetSafetyDescription(device, null, driveMode);
			tracing.LeaveService(description);
			return description;
		}

		/// <summary>
		/// Gets the description of the specified device for the given mode.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="safetyModule">The safety module of the device.</param>
		/// <param name="driveMode">The drive mode.</param>
		/// <returns>
		/// description
		/// </returns>
		public SafetyDescription GetSafetyDescription(IDevice device, IDeviceModule safetyModule, DriveMode driveMode)
		{
			tracing.EnterService(device, safetyModule, driveMode);

			Version version;
			IDescription description;
			string encodedType;

			if (safetyModule != null)
			{
				IDeviceModuleDescription moduleDescription = DescriptionManager.GetDescription(safetyModule);
				description = moduleDescription;
				version = moduleDescription.Identity.Version;
				encodedType = moduleDescription.Identity.EncodedType;
			}
			else
			{
				IDeviceDescription deviceDescription = DescriptionManager.GetDescription(device);
				description = deviceDescription;
				// With no module given, the highest parameter set version found in the installed
				// packages is the starting point; Max returns null when no .lsp matches, which
				// ends the lookup below.
				version = GetAvailableParametersetVersions(device, null, driveMode).Max();
				encodedType = deviceDescription.Identity.EncodedType;
			}

			tracing.Debug("Encoded type of safety option = " + (encodedType ?? string.Empty));

			if (version != null)
			{
				tracing.Debug(string.Format("Parameter set version = {0}", version));
			}

			// Stop here if version has not been determined.
			if (version == null)
			{
				tracing.LeaveService();
				return null;
			}


			if (IsOnline(device))
			{
				// get the version based on mapping values if possible
				Version softwareVersion = GetSafetyParametersetVersion(device, safetyModule);
				// An online value only replaces the description version when it is not newer, so a
				// device reporting 2.0 against packages topped at 1.5 keeps 1.5.
				if (softwareVersion != null && softwareVersion <= version)
				{
					version = softwareVersion;
				}
			}
			else
			{
				// Offline, a version kept by the safety manager for this device wins over the
				// package maximum whenever it is set, whether it is higher or lower.
				Version otherVersion = SafetyManager.GetParametersetVersion(device);
				if (otherVersion != null)
				{
					version = otherVersion;
				}
			}

			// ignore build and revision information
			version = new Version(version.Major, version.Minor);

			SafetyDescription result = GetSafetyDescriptionFile(description, encodedType, version, driveMode);

			tracing.LeaveService(result);
			return result;
		}

		/// <summary>
		/// Gets the parameter set description for the device with the specified 
		/// parameter set version.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="safetyModule">The safety module of the device.</param>
		/// <param name="parametersetVersion">The parameter set version.</param>
		/// <param name="driveMode">The drive mode.</param>
		/// <returns>
		/// Parameter set description of the device.
		/// </returns>
		public SafetyDescription GetSafetyDescription(IDevice device, IDeviceModule safetyModule, Version parametersetVersion, DriveMode driveMode)
		{
			tracing.EnterService(device, safetyModule, parametersetVersion, driveMode);

			IDescription description;
			string encodedType;

			if (safetyModule != null)
			{
				var moduleDescription = DescriptionManager.GetDescription(safetyModule);
				description = moduleDescription;
				encodedType = moduleDescription.Identity.EncodedType;
			}
			else
			{
				var deviceDescription = DescriptionManager.GetDescription(device);
				description = deviceDescription;
				encodedType = deviceDescription.Identity.EncodedType;
			}

			SafetyDescription result = GetSafetyDescriptionFile(description, encodedType, parametersetVersion, driveMode);
			tracing.LeaveService(result);
			return result;
		}

		/// <summary>
		/// Gets the available parameter set versions for the given device.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="safetyModule">The safety module of the device.</param>
		/// <param name="driveMode">The drive mode.</param>
		/// <returns>List of available parameter set versions.</returns>
		public IEnumerable<Version> GetAvailableParametersetVersions(IDevice device, IDeviceModule safetyModule, DriveMode driveMode)
		{
			tracing.EnterService(device, safetyModule, driveMode);

			IDescription description;

			if (safetyModule != null)
			{
				description = DescriptionManager.GetDescription(safetyModule);
			}
			else
			{
				description = DescriptionManager.GetDescription(device);
			}

			FileInfo descriptionFile = DescriptionManager.GetDescriptionFile(description);

			PackageManifest manifest = GetPackageManifest(descriptionFile);

			List<Version> result = new List<Version>();

			// Stop here if manifest could not be determined
			if (manifest == null)
			{
				tracing.LeaveService(result);
				return result;
			}

			foreach (PackageModule packageModule in manifest.Modules)
			{
				if (packageModule.Name.EndsWith(".lsp") && IsDriveMode(packageModule, driveMode))
				{
					ReadOnlyCollection<FileInfo> lspFiles = ModuleRepositoryAccess.GetModules(manifest, module => module.Name == packageModule.Name);
					// Only a name resolving to exactly one file adds a version; zero or several
					// files are skipped silently.
					if (lspFiles.Count == 1)
					{
						Version parametersetVersion = GetLspVersion(lspFiles[0]);
						if (parametersetVersion != null)
						{
							result.Add(parametersetVersion);
						}
					}
				}
			}

			tracing.LeaveService(result);
			return result;
		}

		/// <summary>
		/// Gets the package manifest.
		/// </summary>
		/// <param name="descriptionFile">The description file.</param>
		/// <returns>The package manifest.</returns>
		private PackageManifest GetPackageManifest(FileInfo descriptionFile)
		{
			// A description without its own manifest falls back to the package that holds the base
			// device description named inside it.
			PackageManifest manifest = ModuleRepositoryAccess.GetPackageManifest(descriptionFile);

			if (manifest == null)
			{
				// try to read base device LDP
				manifest = GetPackageFromOriginalDescription(descriptionFile);
			}
			return manifest;
		}

		/// <summary>
		/// Determines whether the package module belongs to the specified drive mode.
		/// </summary>
		/// <param name="packageModule">The package module.</param>
		/// <param name="driveMode">The drive mode.</param>
		/// <returns>
		/// true if the package module belongs to the drive mode; otherwise, false.
		/// </returns>
		private static bool IsDriveMode(PackageModule packageModule, DriveMode driveMode)
		{
			// DriveMode.All accepts every module; any other mode needs a DriveMode property that
			// parses, case-insensitively, to exactly that mode.
			if (driveMode != DriveMode.All)
			{
				if (!packageModule.Properties.Contains("DriveMode"))
				{
					return false;
				}
				// The cast assumes Properties is a Dictionary of strings; any other type throws
				// here.
				var driveModeValue = ((Dictionary<string, string>)packageModule.Properties)["DriveMode"];
				if (driveModeValue == null)
				{
					return false;
				}
				DriveMode value;
				if (!Enum.TryParse(driveModeValue, true, out value))
				{
					return false;
				}
				if (driveMode != value)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Gets the available parameter set versions for the given device.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="driveMode">The drive mode.</param>
		/// <returns>List of available parameter set versions.</returns>
		public IEnumerable<Version> GetAvailableParametersetVersions(IDevice device, DriveMode driveMode)
		{
			return GetAvailableParametersetVersions(device, null, driveMode);
		}

		/// <summary>
		/// Returns true if the device is online, otherwise false
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns>true if the device is online, otherwise false</returns>
		private bool IsOnline(IDevice device)
		{
			ConnectionState state = ConnectionManager.GetConnectionState(device);
			return state == ConnectionState.Connected;
		}

		/// <summary>
		/// Gets the safety parameter set version from the device.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="safetyModule">The safety module.</param>
		/// <returns>version</returns>
		private Version GetSafetyParametersetVersion(IDevice device, IDeviceModule safetyModule)
		{
			tracing.EnterMethod(device, safetyModule);
			try
			{
				// 1. try to read version using strategy
				ISafetyParametersetStrategy safetyStrategy = DeviceStrategyManager.GetStrategy<ISafetyParametersetStrategy>(device);
				int? parametersetVersion = null;
				if (safetyStrategy == null)
				{
					// 2. try to read version parameter directly
					IParameter parameter = ParameterManager.GetParameter(device, new CodeId(15016, 0));
					if (parameter == null)
					{
						tracing.LeaveMethod();
						return null;
					}
					IParameterResult result = ParameterManager.Read(parameter, ParameterValueDataSource.Offline);
					if (!result.HasError)
					{
						// no error, so get version value
						int version = Convert.ToInt32(result.ParameterValue.Value);

						// value will be mapped to explicit version
						// 0 will be ignored and version will be determined by description
						if (version != 0)
						{
							parametersetVersion = version;
						}
					}
				}
				else
				{
					parametersetVersion = safetyStrategy.ReadSafetyParametersetVersion();
				}

				SafetyVersionMapping mapping = new SafetyVersionMapping();
				Version parametersetVersion2 = mapping.GetSafetyParametersetVersion(device, safetyModule, parametersetVersion);
				tracing.LeaveMethod(parametersetVersion2);
				return parametersetVersion2;
			}
			catch (Exception ex)
			{
				tracing.Exception(ex);
				return null;
			}
		}

		/// <summary>
		/// Gets the safety description file.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="encodedType">Type of the encoded.</param>
		/// <param name="parametersetVersion">The parameterset version.</param>
		/// <param name="driveMode">The drive mode.</param>
		/// <returns></returns>
		private SafetyDescription GetSafetyDescriptionFile(IDescription description, string encodedType, Version parametersetVersion, DriveMode driveMode)
		{
			tracing.EnterMethod(description, encodedType, parametersetVersion, driveMode);
			FileInfo descriptionFile = DescriptionManager.GetDescriptionFile(description);
			PackageManifest manifest = GetPackageManifest(descriptionFile);

			// Stop here if manifest could not be determined
			if (manifest == null)
			{
				tracing.LeaveMethod();
				return null;
			}

			// For this type a requested 1.15 is searched as 1.10; only major and minor are
			// compared, so 1.15.x also maps.
			if (encodedType == "E94AYAE" && CompareVersion(parametersetVersion, new Version(1, 15), 2))
			{
				// set version mapping for 1.15 encoded as 1.10
				parametersetVersion = new Version(1, 10);
			}

			// For this type a requested 1.00 is searched as 0.80, which then matches a file whose
			// minor is 80 or 8.
			if (encodedType == "E94AYAF" && CompareVersion(parametersetVersion, new Version(1, 00), 2))
			{
				// set version mapping for 1.00 encoded as 0.80
				parametersetVersion = new Version(0, 80);
			}

			// search for parameter set module
			foreach (PackageModule packageModule in manifest.Modules)
			{
				if (packageModule.Name.EndsWith(".lsp") && IsDriveMode(packageModule, driveMode))
				{
					ReadOnlyCollection<FileInfo> lspFiles = ModuleRepositoryAccess.GetModules(manifest, module => module.Name.Equals(packageModule.Name));
					// Unlike the version listing, which needs exactly one file, the first of
					// several files with this name is taken.
					if (lspFiles.Count > 0)
					{
						Version psVersion = GetLspVersion(lspFiles[0]);
						// A file matches when the major is equal and its minor equals the
						// requested minor or ten times it, e.g. requested 1.1 matches a file of
						// 1.10; the first match in manifest order wins.
						if (psVersion != null && (parametersetVersion.Major == psVersion.Major))
						{
							// minor version may be encoded with one digit less
							if ((parametersetVersion.Minor == psVersion.Minor) || (parametersetVersion.Minor * 10 == psVersion.Minor))
							{
								SafetyDescription result = new SafetyDescription(lspFiles[0], encodedType, psVersion);

								// found compatible parameter set
								tracing.LeaveMethod(result);
								return result;
							}
						}
					}
				}
			}

			tracing.LeaveMethod();
			return null;
		}

		private PackageManifest GetPackageFromOriginalDescription(FileInfo descriptionFile)
		{
			try
			{
				LDP ldp = new LDP();

				ldp.Open(descriptionFile.FullName, FileAccess.Read);

				// The base description is located by exact file name across all installed device
				// description packages; the first package listing it is returned.
				if (ldp.PropertyBag.ContainsKey("BaseDeviceLdpFileName"))
				{
					string name = ldp.PropertyBag["BaseDeviceLdpFileName"];
					if (!string.IsNullOrEmpty(name))
					{
						// get all device description packages 
						foreach (var manifest in ModuleRepositoryAccess.GetInstalledPackages("DeviceDescription"))
						{
							foreach (var driveModule in manifest.Modules)
							{
								if (driveModule.Name == name)
								{
									// The archive is closed on both return paths, but not when an
									// exception is thrown.
									ldp.Close();
									return manifest;
								}
							}
						}
					}
				}
				ldp.Close();
			}
			catch (Exception ex)
			{
				tracing.Exception(ex);
			}

			return null;
		}

		/// <summary>
		/// Compares the version.
		/// </summary>
		/// <param name="version1">The version1.</param>
		/// <param name="version2">The version2.</param>
		/// <param name="fieldCount">The field count.</param>
		/// <returns></returns>
		private static bool CompareVersion(Version version1, Version version2, int fieldCount)
		{
			// compare all
			if (version1.Major != version2.Major)
			{
				return false;
			}
			if (fieldCount > 1 && version1.Minor != version2.Minor)
			{
				return false;
			}
			if (fieldCount > 2 && version1.Build != version2.Build)
			{
				return false;
			}
			if (fieldCount > 3 && version1.Revision != version2.Revision)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Gets the version of LSP file.
		/// </summary>
		/// <param name="lspFile">The LSP file.</param>
		/// <returns>version</returns>
		private Version GetLspVersion(FileInfo lspFile)
		{
			// The .lsp is read as a zip archive; only the first .lsd inside is checked, and its
			// Identity Version attribute gives the version.
			Lanrovel.Engineering.Compression.FileSystem.File.AbstractFile[] lsdFiles = new ZipArchive(new DiskFile(lspFile.FullName)).GetFiles(false, "*.lsd");
			if (lsdFiles.Length > 0)
			{
				Stream stream = null;
				try
				{
					stream = lsdFiles[0].OpenRead();
					XmlDocument xmlDocument = new XmlDocument();
					xmlDocument.Load(stream);

					var identNode = xmlDocument.SelectSingleNode("LanrovelSafetyDocument/SafetyOption/Identity/LanrovelSoftwareIdentification") as XmlElement;
					if (identNode != null)
					{
						Version versionValue;
						if (Version.TryParse(identNode.GetAttribute("Version"), out versionValue))
						{
							return versionValue;
						}
					}
				}
				catch (Exception ex)
				{
					tracing.Exception(ex);
				}
				finally
				{
					if (stream != null)
					{
						stream.Close();
					}
				}
			}
			return null;
		}
		#endregion
	}
}
