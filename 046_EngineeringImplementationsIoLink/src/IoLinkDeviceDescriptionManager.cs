/*
 * Manages IODD device descriptions for devices and their ports, finding them embedded in a
 * device's LDP file, in the IODD repository or in a per-device fallback archive, and caching each
 * read description by its IoddIdentifier. StartUp must run first: it resolves services, subscribes
 * to device removal and creates the repository. AssignIodd and ReleaseIodd keep a per-device,
 * per-port map of identifiers. A description leaves the cache, and is released in the parameter
 * and menu managers, once no port refers to it. Archives are unpacked into temporary folders and
 * copied into a vendor/device/revision/document-version tree under the system temporary directory,
 * and the path of each identifier's main file is remembered there.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using DorsaVo;
using Lanrovel.Model.ProjectManager;
using Iodd;
using Iodd.Abstractions;
using Iodd.ApplicationConfiguration;
using Iodd.Repository;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Engineering.Implementations.IoLink
{
	[Component]
	public class IoLinkDeviceDescriptionManager : IIoLinkDeviceDescriptionManager, IComponent
	{
		/// <summary>
		/// Backing fields for the injected services. Each property getter below asks SystemManager
		/// to inject into this instance while its field is still null, so the first read can fill
		/// it lazily; the result may still be null, which callers guard with the null-conditional
		/// operator.
		/// </summary>
		private ICustomization customization;
		private ITracing tracing;
		/// <summary>
		/// Cache for the Standards property; it stays null until a load succeeds, so a failed load
		/// is retried on the next read.
		/// </summary>
		private IoddStandards standards;
		/// <summary>
		/// Cache for the StandardUnits property, filled the same way as standards.
		/// </summary>
		private IoddStandardUnits standardUnits;
		/// <summary>
		/// Created only in StartUp. While it is null, SearchIodd skips the repository search and
		/// RepositoryLeaflets returns null.
		/// </summary>
		private IoddRepository repository;
		private IDescriptionManager descriptionManager;
		private ILxdDescriptionManager lxdDescriptionManager;
		private IIoLinkParameterManager ioLinkParameterManager;
		private IIoLinkMenuManager ioLinkMenuManager;

		/// <summary>
		/// Set by the container through the Dependency attribute; the getter retries injection when
		/// the value is still missing.
		/// </summary>
		[Dependency]
		public IDescriptionManager DescriptionManager
		{
			get
			{
				if (null == descriptionManager)
					SystemManager.InjectServices(this);
				return descriptionManager;
			}
			set { descriptionManager = value; }
		}

		[Dependency]
		public ILxdDescriptionManager LxdDescriptionManager
		{
			get
			{
				if (null == lxdDescriptionManager)
					SystemManager.InjectServices(this);
				return lxdDescriptionManager;
			}
			set { lxdDescriptionManager = value; }
		}

		[Dependency]
		public IIoLinkParameterManager IoLinkParameterManager
		{
			get
			{
				if (null == ioLinkParameterManager)
					SystemManager.InjectServices(this);
				return ioLinkParameterManager;
			}
			set { ioLinkParameterManager = value; }
		}

		[Dependency]
		public IIoLinkMenuManager IoLinkMenuManager
		{
			get
			{
				if (null == ioLinkMenuManager)
					SystemManager.InjectServices(this);
				return ioLinkMenuManager;
			}
			set { ioLinkMenuManager = value; }
		}

		[Dependency]
		public ICustomization Customization
		{
			get
			{
				if (null == customization)
					SystemManager.InjectServices(this);
				return customization;
			}
			set { customization = value; }
		}

		/// <summary>
		/// Injects eagerly only once SystemManager is initialized; before that, the property
		/// getters inject on their first read.
		/// </summary>
		public void StartUp()
		{
			if (SystemManager.IsInitialized)
				SystemManager.InjectServices(this);

			tracing = SystemManager.GetTracing(this);

			// Removal of devices must clear their port assignments and saved process data ids,
			// which the handler below does.
			var deviceManager = SystemManager.GetService<IDeviceManager>();
			if (null != deviceManager)
				deviceManager.DevicesRemoved += DeviceManagerOnDevicesRemoved;

			// Base folder is the common application data folder plus a subfolder named by
			// Customization.CompanyNameKey; reading the Customization property here also triggers
			// injection if the field is still empty.
			DirectoryInfo directoryWithIodds = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Customization.CompanyNameKey));

			if (!directoryWithIodds.Exists)
				directoryWithIodds.Create();

			// Reads the field directly, relying on the Customization getter in the previous step
			// to have filled it.
			var additionalFolderName = customization.PackageRepository?.AdditionalFolderName;

			if (!string.IsNullOrEmpty(additionalFolderName))
			{
				directoryWithIodds = new DirectoryInfo(Path.Combine(directoryWithIodds.FullName, additionalFolderName));
				if (!directoryWithIodds.Exists)
					directoryWithIodds.Create();

			}

			// Example: with an additional folder name X the archive folder becomes
			// <CommonApplicationData>/<CompanyNameKey>/X/Iodd; without one the X level is left
			// out.
			var directoryWithIoddArchives = directoryWithIodds.CreateSubdirectory("Iodd");
			if (!directoryWithIoddArchives.Exists)
				directoryWithIoddArchives.Create();

			repository = new IoddRepository(directoryWithIoddArchives);
		}

		#region Device Manager event handlers

		/// <summary>
		/// Removes every port assignment of each removed device and releases the identifiers it
		/// used. Exceptions are traced and not rethrown, so a failure does not reach the code that
		/// raised the event.
		/// </summary>
		private void DeviceManagerOnDevicesRemoved(object sender, DevicesEventArgs e)
		{
			try
			{
				foreach (var device in e.Devices)
				{
					lock (descriptionsAndAssignmentsLock)
					{
						if (assignments.ContainsKey(device))
						{
							// The identifiers are copied out before the device entry is removed,
							// and released only afterwards. ReleaseIodd(identifier) keeps a
							// description while any assignment still names it, so the removed
							// device's own ports must be gone first.
							List<IoddIdentifier> releaseThoseIoddIdentifiers = new List<IoddIdentifier>();

							var assignmentsforDevice = assignments[device];
							if (null != assignmentsforDevice)
							{
								foreach (var identifier in assignmentsforDevice.Values)
									releaseThoseIoddIdentifiers.Add(identifier);
							}

							assignments.Remove(device);

							foreach (var identifier in releaseThoseIoddIdentifiers)
								ReleaseIodd(identifier);
						}

						// Forgets the process data that was active on the device's ports as well.
						if (identifierOfCurrentlyActivatedProcessData.ContainsKey(device))
							identifierOfCurrentlyActivatedProcessData.Remove(device);
					}
				}
			}
			catch (Exception exception)
			{
				tracing?.Exception(exception);
			}
		}

		#endregion

		/// <summary>
		/// Picks the process data description by id, or the first one when no id is given, then the
		/// input or output signal table for the direction. It returns the Name of the first signal
		/// whose BitOffset equals bitOffset. Every missing level (description, direction, table,
		/// matching signal) yields null.
		/// </summary>
		public string GetSignalName(IoLinkDeviceDescription ioLinkDeviceDescription, string processDataId, PdiDescription.Direction signalDirection, int bitOffset)
		{
			tracing?.EnterService(ioLinkDeviceDescription, processDataId, signalDirection, bitOffset);

			PdDescription pdDescription;
			if (!string.IsNullOrEmpty(processDataId))
				pdDescription = ioLinkDeviceDescription?.GetPdDescription(processDataId);
			else
				pdDescription = ioLinkDeviceDescription.PdCollectionDescription.ProcessDataDescriptions.First();

			if (null == pdDescription)
			{
				tracing?.LeaveService(null);
				return null;
			}

			SortedDictionary<int, PdiSignalDescription> signalDescriptions;
			if (PdiDescription.Direction.In == signalDirection)
			{
				if (null == pdDescription.PdiInDescription)
				{
					tracing?.LeaveService(null);
					return null;
				}

				signalDescriptions = pdDescription.PdiInDescription.SignalDescriptions;
			}
			else
			{
				if (null == pdDescription.PdiOutDescription)
				{
					tracing?.LeaveService(null);
					return null;
				}

				signalDescriptions = pdDescription.PdiOutDescription.SignalDescriptions;
			}

			if (null == signalDescriptions)
			{
				tracing?.LeaveService(null);
				return null;
			}

			// SortedDictionary enumerates in ascending key order, so when two signals share a bit
			// offset the one with the smaller key wins; null entries are skipped.
			foreach (var pair in signalDescriptions)
			{
				if (null == pair.Value)
					continue;
				if (pair.Value.BitOffset != bitOffset)
					continue;

				string name = pair.Value.Name;
				tracing?.LeaveService(name);
				return name;
			}

			tracing?.LeaveService(null);
			return null;
		}

		/// <summary>
		/// Resolves the IODD assigned to the port through the private overload; the result is null
		/// when the device is null or nothing is assigned.
		/// </summary>
		public string GetInputSignalName(IDevice device, int portNumber, string processDataId, int bitOffset)
		{
			tracing?.EnterService(device, portNumber, processDataId, bitOffset);
			string inputSignalName = GetSignalName(device, portNumber, processDataId, PdiDescription.Direction.In, bitOffset);
			tracing?.LeaveService(inputSignalName);
			return inputSignalName;
		}

		public string GetOutputSignalName(IDevice device, int portNumber, string processDataId, int bitOffset)
		{
			tracing?.EnterService(device, portNumber, processDataId, bitOffset);
			string outputSignalName = GetSignalName(device, portNumber, processDataId, PdiDescription.Direction.Out, bitOffset);
			tracing?.LeaveService(outputSignalName);
			return outputSignalName;
		}

		/// <summary>
		/// Returns null for a missing file and for any exception thrown by the reader, so callers
		/// only need a null check. The current UI language from CultureSettings selects both the
		/// text languages and the language of the abstraction model.
		/// </summary>
		public IoLinkDeviceDescription ReadIodd(FileInfo fileInfo)
		{
			tracing?.EnterService(fileInfo);

			if (null == fileInfo || null == fileInfo.FullName || !fileInfo.Exists)
			{
				tracing?.LeaveService(null);
				return null;
			}

			var reader = new IoddReader();
			IoLinkDeviceDescription description;

			try
			{
				IoddReaderOptions options = new IoddReaderOptions
											{
												LanguageIds = new []{ CultureSettings.Language.TwoLetterISOLanguageName },
												LanguageIdForAbstractionModel = CultureSettings.Language.TwoLetterISOLanguageName
											};
				description = reader.Read(fileInfo.FullName, options);
			}
			catch
			{
				description = null;
			}

			tracing?.LeaveService(description);
			return description;
		}

		/// <summary>
		/// Delegates to the private overload, which extracts the archive into a fresh temporary
		/// folder; the path of that folder is not handed back to the caller.
		/// </summary>
		public IoLinkDeviceDescription ReadFromZipArchive(FileInfo zipArchiveFile)
		{
			tracing?.EnterService(zipArchiveFile);

			if (null == zipArchiveFile || null == zipArchiveFile.FullName || !zipArchiveFile.Exists)
			{
				tracing?.LeaveService(null);
				return null;
			}

			IoLinkDeviceDescription retVal;
			string directoryWithIoddFiles;
			retVal = ReadFromZipArchive(zipArchiveFile,out directoryWithIoddFiles);

			tracing?.LeaveService(retVal);

			return retVal;
		}

		/// <summary>
		/// Throws for a null device and returns an empty list when the device has no description;
		/// otherwise it returns the embedded IODDs of the device's LDP file.
		/// </summary>
		public IList<IoLinkDeviceDescription> GetEmbeddedIodd(IDevice device)
		{
			tracing?.EnterService(device);

			if (device == null)
				throw new ArgumentNullException(nameof(device));

			IList<IoLinkDeviceDescription> retVal = new List<IoLinkDeviceDescription>(); ;

			var deviceDescription = DescriptionManager?.GetDescription(device);
			if (null == deviceDescription)
			{
				tracing?.LeaveService(retVal);
				return retVal;
			}

			retVal = GetEmbeddedIodd(deviceDescription);
			tracing?.LeaveService(retVal);
			return retVal;
		}

		/// <summary>
		/// Both arguments are required; Assign overwrites any earlier identifier on the same port
		/// and caches the description under its identifier.
		/// </summary>
		public void AssignIodd(IDevice device, int portNumber, IoLinkDeviceDescription ioLinkDeviceDescription)
		{
			tracing?.EnterService(device, portNumber, ioLinkDeviceDescription);

			if (device == null)
				throw new ArgumentNullException(nameof(device));

			if (null == ioLinkDeviceDescription)
				throw new ArgumentNullException(nameof(ioLinkDeviceDescription));

			Assign(device, portNumber, ioLinkDeviceDescription);

			tracing?.LeaveService();
		}

		/// <summary>
		/// Removes the port's assignment and drops the device entry once its last port is gone, so
		/// ReleaseIodd(identifier) no longer counts it. The identifier is released only when no
		/// other port of any device still uses it. The saved active process data id of the port is
		/// also cleared. Everything runs under one lock, because ReleaseIodd(identifier) reads
		/// assignments without locking itself.
		/// </summary>
		public void ReleaseIodd(IDevice device, int portNumber)
		{
			tracing?.EnterService(device, portNumber);

			lock (descriptionsAndAssignmentsLock)
			{
				// Remove assignment
				IoddIdentifier identifierToBeReleased = null;
				if (assignments.ContainsKey(device))
				{
					var assignmentsForDevice = assignments[device];
					if (null != assignmentsForDevice)
					{
						if (assignmentsForDevice.ContainsKey(portNumber))
						{
							identifierToBeReleased = assignmentsForDevice[portNumber];
							assignmentsForDevice.Remove(portNumber);
						}

						if (0 == assignmentsForDevice.Count)
							assignments.Remove(device);
					}
				}

				if (null != identifierToBeReleased)
					ReleaseIodd(identifierToBeReleased);

			    // Deactivate currently activated process data
				if (identifierOfCurrentlyActivatedProcessData.TryGetValue(device, out Dictionary<int, string> tuples) && (null != tuples) && tuples.ContainsKey(portNumber))
						tuples.Remove(portNumber);
			}

			tracing?.LeaveService();
		}

		/// <summary>
		/// Follows device to port to identifier to cached description. It returns null at any
		/// missing link, including an identifier whose description has already been dropped from
		/// the cache.
		/// </summary>
		public IoLinkDeviceDescription GetAssignedIodd(IDevice device, int portNumber)
		{
			tracing?.EnterService(device, portNumber);
			IoLinkDeviceDescription retVal = null;

			// Look for already loaded descriptions
			lock (descriptionsAndAssignmentsLock)
			{
				if (assignments.TryGetValue(device, out Dictionary<int, IoddIdentifier> deviceTuples))
				{
					if (null != deviceTuples)
					{
						IoddIdentifier identifier;
						if (deviceTuples.TryGetValue(portNumber, out identifier))
						{
							if (null != identifier)
							{
								IoLinkDeviceDescription ioLinkDeviceDescription;
								if (descriptions.TryGetValue(identifier, out ioLinkDeviceDescription))
									retVal = ioLinkDeviceDescription;
							}
						}
					}
				}
			}

			tracing?.LeaveService(retVal);
			return retVal;
		}

		/// <summary>
		/// Needs the device description, its existing LDP file and the LXD. The configuration map
		/// keyed by the LDP and LXD names is filled only while embedded IODDs of that pair are
		/// extracted, so this returns null until a search or GetEmbeddedIodd has run for the
		/// device.
		/// </summary>
		public ApplicationConfiguration GetConfigurationForEmbeddedIodd(IDevice device, IoddIdentifier ioddIdentifier)
		{
			tracing?.EnterService(device, ioddIdentifier);

			var deviceDescription = DescriptionManager?.GetDescription(device);
			if (null == deviceDescription)
			{
				tracing?.LeaveService(null);
				return null;
			}

			var deviceDescriptionFile = DescriptionManager?.GetDescriptionFile(deviceDescription);
			if (null == deviceDescriptionFile || !deviceDescriptionFile.Exists)
			{
				tracing?.LeaveService(null);
				return null;
			}

			var lxdDevice = LxdDescriptionManager?.GetLxd(device);
			if (null == lxdDevice)
			{
				tracing?.LeaveService(null);
				return null;
			}

			// Example: LDP file A.LDP with enclosing LXD B.LXD gives the key "A.LDP#B.LXD".
			var sourceKey = GetLdpLxdKey(deviceDescriptionFile, lxdDevice);

			lock (directoryWithLdpEmbeddedIoddsLock)
			{
				try
				{
					if (ldpEmbeddedConfigurations.TryGetValue(sourceKey, out var dict))
					{
						if (null != dict)
						{
							if (dict.TryGetValue(ioddIdentifier, out var cfgFile))
							{
								if (null != cfgFile)
								{
									return ApplicationConfiguration.Read(cfgFile, null, true);
								}
							}
						}
					}
				}
				catch (Exception exception)
				{
					tracing?.Exception(exception);
				}
			}

			tracing?.LeaveService(null);
			return null;
		}

		/// <summary>
		/// Search order is: embedded in the LDP, then the repository (both in the overload below),
		/// then the device's fallback descriptions or fallbackIoddArchive. The embeddedDescription
		/// flag is true only for an embedded hit. Any exception turns the result into null.
		/// </summary>
		public IoLinkDeviceDescription SearchIodd(IDevice device, uint vendorId, uint deviceId, IoddIdentifier.ProfileRevision revision, out bool embeddedDescription, FileInfo fallbackIoddArchive = null)
		{
			tracing?.EnterService(device, vendorId, deviceId, revision);

			embeddedDescription = false;

			if (null == device)
				throw new ArgumentNullException(nameof(device));

			var deviceDescription = DescriptionManager?.GetDescription(device);
			if (null == deviceDescription)
			{
				tracing?.LeaveService(null);
				return null;
			}

			IoLinkDeviceDescription retVal;
			try
			{
				retVal = SearchIodd(deviceDescription, vendorId, deviceId, revision, out embeddedDescription);
				retVal = retVal ?? SearchFallbackIodd(device, vendorId, deviceId, revision, fallbackIoddArchive);
			}
			catch
			{
				retVal = null;
			}

			tracing?.LeaveService(retVal);
			return retVal;
		}


		/// <summary>
		/// The embedded IODDs come first. Among those matching vendor, device and revision (Unknown
		/// accepts any revision), the one with the largest DocumentVersion string is used. If none
		/// is found, the repository leaflet with the largest ReleaseDate string is used. A
		/// description read from an embedded main file is cached; one read from a repository
		/// leaflet is not.
		/// </summary>
		public IoLinkDeviceDescription SearchIodd(IDeviceDescription deviceDescription, uint vendorId, uint deviceId, IoddIdentifier.ProfileRevision revision, out bool embeddedDescription)
		{
			tracing?.EnterService(deviceDescription, vendorId, deviceId, revision);

			embeddedDescription = false;

			IoLinkDeviceDescription retVal = null;

			var embeddedIodds = GetIdentifierOfEmbeddedIodds(deviceDescription);
			if (null != embeddedIodds && 0 < embeddedIodds.Count)
			{
				// Keys are the DocumentVersion strings, so Last() after the loop yields the
				// largest one in string order; for example, of versions 1.0 and 1.1, the 1.1
				// identifier is used.
				var identifierByDocumentVersion = new SortedDictionary<string, IoddIdentifier>();

				foreach (var ioddIdentifier in embeddedIodds)
				{
					// check if vendor and device are the same
					if (ioddIdentifier.VendorId != vendorId) continue;
					if (ioddIdentifier.DeviceId != deviceId) continue;

					// check if revision matches (if smth. is specified)
					if (IoddIdentifier.ProfileRevision.Unknown != revision)
					{
						if (ioddIdentifier.Revision != revision)
							continue;
					}

					identifierByDocumentVersion.Add(ioddIdentifier.DocumentVersion, ioddIdentifier);
				}

				if (0 < identifierByDocumentVersion.Count)
				{
					// use the identifier with largest document version
					var tuple = identifierByDocumentVersion.Last();
					var identifier = tuple.Value;

					lock (descriptionsAndAssignmentsLock)
					{
						if (descriptions.TryGetValue(identifier, out var description))
							retVal = description;
					}

					// description not yet read?
					if (null == retVal)
					{
						lock (directoryWithLdpEmbeddedIoddsLock)
						{
							// The main file was recorded when the archive was extracted by
							// GetIdentifierOfEmbeddedIodds, which ran just above through the
							// embedded identifier lookup.
							if (mainFilesInDirectoryWithLdpEmbeddedIodds.TryGetValue(identifier, out var mainFile))
							{
								if (null != mainFile)
								{
									if (mainFile.Exists)
										retVal = ReadIodd(mainFile);
								}
							}
						}

						if (null != retVal)
						{
							lock (descriptionsAndAssignmentsLock)
							{
								// Another thread may have cached the same identifier meanwhile;
								// the entry already present is kept.
								if (!descriptions.ContainsKey(identifier))
									descriptions[identifier] = retVal;
							}
						}
					}

					if (null != retVal)
						embeddedDescription = true;
				}
			}

			if (null == retVal && null != repository) // description not embedded in LDP file --> do this job with the Iodd repository
			{
				// Keyed by ReleaseDate string, so Last() selects the leaflet whose release date
				// string sorts highest.
				var sortedLeaflets = new SortedDictionary<string, IoddLeaflet>();

				foreach (var leaflet in repository.LeafletList)
				{
					if (null == leaflet) continue;
					if (leaflet.VendorId != vendorId) continue;
					if (leaflet.DeviceId != deviceId) continue;

					// check if revision matches (if smth. is specified)
					if (IoddIdentifier.ProfileRevision.Unknown != revision)
					{
						if (leaflet.Revision != revision)
							continue;
					}

					sortedLeaflets.Add(leaflet.ReleaseDate, leaflet);
				}

				if (0 < sortedLeaflets.Count)
				{
					var sortedLeaflet = sortedLeaflets.Last();
					var leaflet = sortedLeaflet.Value;

					// A cache key is rebuilt from the leaflet's fields, so a description cached by
					// another path under an equal identifier is reused.
					var identifier = new IoddIdentifier(leaflet.VendorId, leaflet.DeviceId, leaflet.Revision, leaflet.DocumentVersion);

					lock (descriptionsAndAssignmentsLock)
					{
						if (descriptions.TryGetValue(identifier, out var description))
							retVal = description;
					}

					// description not yet read?
					if (null == retVal)
					{
						FileInfo iodd = new FileInfo(leaflet.MainFilePath);
						retVal = ReadIodd(iodd);
					}
				}
			}

			tracing?.LeaveService(retVal);
			return retVal;
		}

		/// <summary>
		/// Looks up the code first in the event definitions of the IODD assigned to the terminal,
		/// then in the standard definitions. The first match wins, and the result is null if
		/// neither has it.
		/// </summary>
		public Event GetEvent(IDevice device, int terminalNumber, ushort code)
		{
			tracing?.EnterService(device, terminalNumber, code);

			if (device == null)
				throw new ArgumentNullException(nameof(device));

			Event retVal = null;

			if (null == device)
				throw new ArgumentNullException(nameof(device));

			// search IOLINK Iodd
			var ioLink = GetAssignedIodd(device, terminalNumber);
			if (null != ioLink)
			{
				foreach (Event ev in ioLink.EventDefinitions)
				{
					if (ev.Code != code) continue;
					retVal = ev;
					break;
				}
			}

			// search standard events
			if (null == retVal)
			{
				if (null != Standards?.EventDefinitions)
				{
					foreach (Event ev in Standards.EventDefinitions)
					{
						if (ev.Code != code) continue;
						retVal = ev;
						break;
					}
				}
			}

			tracing?.LeaveService(retVal);
			return retVal;
		}

		/// <summary>
		/// Loaded lazily from the folder "IODD StandardDefinitions 1.1" next to the entry assembly.
		/// It returns null when there is no entry assembly, the folder is missing or reading fails;
		/// only a successful load is cached, so a failed one is tried again on the next read.
		/// </summary>
		public IoddStandards Standards
		{
			get
			{
				if (null != standards)
					return standards;

				IoddStandards retVal = null;
				try
				{
					string mainModulePath = Assembly.GetEntryAssembly()?.Location;
					if (null != mainModulePath)
					{
						var folder = Path.GetDirectoryName(mainModulePath);
						if (null != folder)
						{
							var directoryOfIoddStandardFiles = Path.Combine(folder, "IODD StandardDefinitions 1.1");
							if (Directory.Exists(directoryOfIoddStandardFiles))
							{
								var pathOfIoddStandardFile = Path.Combine(directoryOfIoddStandardFiles, "IODD-StandardDefinitions1.1.xml");
								var reader = new IoddReader();
								var languageId = CultureSettings.Language.TwoLetterISOLanguageName;
								standards = reader.ReadIoddStandards(pathOfIoddStandardFile, null, new[] { languageId }, languageId);
								retVal = standards;
							}
						}
					}
				}
				catch
				{
					retVal = null;
				}

				return retVal;
			}
		}

		/// <summary>
		/// Loaded and cached like Standards, from the unit definitions file in the same folder.
		/// </summary>
		public IoddStandardUnits StandardUnits
		{
			get
			{
				if (null != standardUnits)
					return standardUnits;

				IoddStandardUnits retVal = null;
				try
				{
					string mainModulePath = Assembly.GetEntryAssembly()?.Location;
					if (null != mainModulePath)
					{
						var folder = Path.GetDirectoryName(mainModulePath);
						if (null != folder)
						{
							var directoryOfIoddStandardFiles = Path.Combine(folder, "IODD StandardDefinitions 1.1");
							if (Directory.Exists(directoryOfIoddStandardFiles))
							{
								var pathOfIoddStandardUnitFile = Path.Combine(directoryOfIoddStandardFiles, "IODD-StandardUnitDefinitions1.1.xml");
								var reader = new IoddReader();
								var languageId = CultureSettings.Language.TwoLetterISOLanguageName;
								standardUnits = reader.ReadStandardUnits(pathOfIoddStandardUnitFile, null, new[] { languageId }, languageId);
								retVal = standardUnits;
							}
						}
					}
				}
				catch
				{
					retVal = null;
				}

				return retVal;
			}
		}

		/// <summary>
		/// Returns: the ID of the only process data definition in case of a single process data definition, 
		/// otherwise the process data conditions are returned.
		/// </summary>
		public string GetProcessDataConditions(IoLinkDeviceDescription ioLinkDeviceDescription, out IoLinkParameter conditionParameter, out Dictionary<IoLinkParameterValue, string> processDataConditions)
		{
			tracing?.EnterService(ioLinkDeviceDescription);

			conditionParameter = null;
			processDataConditions = null;

			if (null == ioLinkDeviceDescription?.PdCollectionDescription?.ProcessDataDescriptions)
			{
				tracing?.LeaveService(conditionParameter, processDataConditions, null);
				return null;
			}

			if (1 == ioLinkDeviceDescription.PdCollectionDescription.ProcessDataDescriptions.Count)
			{
				var retVal = ioLinkDeviceDescription.PdCollectionDescription.ProcessDataDescriptions.First().Id;
				tracing?.LeaveService(conditionParameter, processDataConditions, retVal);
				return retVal;
			}

			processDataConditions = new Dictionary<IoLinkParameterValue, string>();

			foreach (var pd in ioLinkDeviceDescription.PdCollectionDescription.ProcessDataDescriptions)
			{
				// Process data without a condition variable cannot be selected by value and are
				// left out of the map.
				if (null == pd.Condition?.VariableId)
					continue;

				// The condition parameter is resolved from the first conditional process data only
				// and reused for the rest; if it cannot be resolved, both outputs end as null.
				if (null == conditionParameter)
					conditionParameter = IoLinkParameterManager?.GetParameterDerivedFromVariableCollection(ioLinkDeviceDescription, pd.Condition.VariableId, pd.Condition.SubIndex);

				if (null == conditionParameter)
				{
					processDataConditions = null;
					tracing?.LeaveService(null);
					return null;
				}

				// The condition value is formatted with the invariant culture so the text passed
				// to Parse does not depend on the current culture; values that do not parse are
				// skipped.
				var condValue = conditionParameter.Parse(pd.Condition.Value.ToString(CultureInfo.InvariantCulture), null);
				if (null != condValue)
					processDataConditions.Add(condValue, pd.Id);
			}

			tracing?.LeaveService(null);
			return null;
		}

		/// <summary>
		/// Returns the id saved by SaveIdOfActiveProcessData, or null when none was saved.
		/// ReleaseIodd and device removal clear these entries.
		/// </summary>
		public string GetSavedIdOfActiveProcessData(IDevice device, int terminalNumber)
		{
			tracing?.EnterService(device, terminalNumber);

			if (null == device)
				throw new ArgumentNullException(nameof(device));

			string retval = null;

			lock (descriptionsAndAssignmentsLock)
			{
				if (identifierOfCurrentlyActivatedProcessData.TryGetValue(device, out var tuples))
				{
					if (tuples.TryGetValue(terminalNumber, out var id))
						retval = id;
				}
			}

			tracing?.LeaveService(retval);
			return retval;
		}

		/// <summary>
		/// The inner per-terminal map is created on first use; a later call for the same terminal
		/// overwrites the id.
		/// </summary>
		public void SaveIdOfActiveProcessData(IDevice device, int terminalNumber, string id)
		{
			tracing?.EnterService(device, terminalNumber);

			if (null == device)
				throw new ArgumentNullException(nameof(device));

			lock (descriptionsAndAssignmentsLock)
			{
				if (!identifierOfCurrentlyActivatedProcessData.ContainsKey(device))
					identifierOfCurrentlyActivatedProcessData.Add(device, new Dictionary<int, string>());

				identifierOfCurrentlyActivatedProcessData[device][terminalNumber] = id;
			}

			tracing?.LeaveService();
		}

		/// <summary>
		/// For a single process data description its id is returned directly. Otherwise the process
		/// data whose condition value is Identical to the condition parameter's Default is chosen.
		/// For example, conditions {0: A, 1: B} with Default 1 give B. If no condition matches the
		/// default, the result is null.
		/// </summary>
		public string GetIdOfDefaultProcessData(IoLinkDeviceDescription ioLinkDeviceDescription)
		{
			tracing?.EnterService(ioLinkDeviceDescription);

			if (null == ioLinkDeviceDescription)
				throw new ArgumentNullException(nameof(ioLinkDeviceDescription));

			string retVal = GetProcessDataConditions(ioLinkDeviceDescription, out var conditionalParameter, out var processDataConditions);

			if (null != retVal)
			{
				tracing?.LeaveService(retVal);
				return retVal;
			}

			// retVal is already null here, since GetProcessDataConditions returns an id only in
			// the single-description case.
			if (null == processDataConditions || 0 == processDataConditions.Count)
			{
				tracing?.LeaveService(retVal);
				return retVal;
			}

			if (null == conditionalParameter)
			{
				tracing?.LeaveService(null);
				return null;
			}

			string defaultProcessDataId = null;
			foreach (var ioLinkParameterValue in processDataConditions.Keys)
			{
				if (ioLinkParameterValue.Identical(conditionalParameter.Default))
				{
					defaultProcessDataId = processDataConditions[ioLinkParameterValue];
					break;
				}
			}

			tracing?.LeaveService(defaultProcessDataId);
			return defaultProcessDataId;
		}

		/// <summary>
		/// Null until StartUp has created the repository.
		/// </summary>
		public IList<IoddLeaflet> RepositoryLeaflets => repository?.LeafletList;

		/// <summary>
		/// Without fallback identifiers for the device, the repository's own list is returned as it
		/// is. Otherwise a new list holds the repository leaflets plus one leaflet per fallback
		/// identifier whose description is cached. Only vendor and device ids are compared when
		/// checking for duplicates: a fallback for vendor 310, device 5 is skipped if any
		/// repository leaflet has vendor 310, device 5, whatever its revision.
		/// </summary>
		public IList<IoddLeaflet> GetAllAvailableLeaflets(IDevice device, bool considerFallbackDescriptions = false)
		{
			tracing?.EnterService(device, considerFallbackDescriptions);
			if (device == null)
				throw new ArgumentNullException(nameof(device));

			List <IoddIdentifier> fbIdentifiers = null;
			if (considerFallbackDescriptions)
			{
				lock (fallbackDescriptionsLock)
				{
					// Fallback identifiers are recorded per device id by SearchFallbackIodd, so
					// this list is empty until a fallback search has succeeded for the device.
					fallbackDescriptions.TryGetValue(device.Id, out fbIdentifiers);
				}
			}

			if (null == fbIdentifiers || 0 == fbIdentifiers.Count)
				return RepositoryLeaflets;

			List<IoddLeaflet> retval = new List<IoddLeaflet>();
			if (null != RepositoryLeaflets)
				retval.AddRange(RepositoryLeaflets);

			foreach (var identifier in fbIdentifiers)
			{
				bool alreadyInList = false;
				foreach (var leaflet in retval)
				{
					if (leaflet.VendorId != identifier.VendorId) continue;
					if (leaflet.DeviceId != identifier.DeviceId) continue;
					alreadyInList = true;
					break;
				}

				if (alreadyInList)
					continue;

				IoLinkDeviceDescription ioLinkDeviceDescription;
				lock (descriptionsAndAssignmentsLock)
				{
					descriptions.TryGetValue(identifier, out ioLinkDeviceDescription);
				}

				if (null != ioLinkDeviceDescription)
				{
					IoddLeaflet leaflet = IoddLeaflet.GetLeaflet(ioLinkDeviceDescription);
					retval.Add(leaflet);
				}
			}

			tracing?.LeaveService(retval);
			return retval;
		}

		/// <summary>
		/// Builds a zip archive in a memory file named after the identifier's unique string, adds
		/// every existing file that GetAllFiles lists for the description, and returns the archive
		/// bytes. A file that fails to copy is skipped. Any other failure returns null. The memory
		/// file is deleted in every case.
		/// </summary>
		public byte[] ExportToArchive(IoLinkDeviceDescription ioLinkDeviceDescription)
		{
			tracing?.EnterService(ioLinkDeviceDescription);

			if (null == ioLinkDeviceDescription?.Identifier)
				throw new ArgumentNullException(nameof(ioLinkDeviceDescription));

			byte[] retVal = null;

			MemoryFile memoryFile = null;
			try
			{
				memoryFile = new MemoryFile("RAM", ioLinkDeviceDescription.Identifier.GetUniqueString());
				ZipArchive zipArchiveCreated = new ZipArchive(memoryFile);

				var filesToBeAdded = Iodd.IoddReader.GetAllFiles(ioLinkDeviceDescription);

				if (null != filesToBeAdded)
				{
					// The batch scope is disposed before the memory file is read below, so all
					// additions are finished when the bytes are copied out.
					using (new AutoBatchUpdate(zipArchiveCreated))
					{
						foreach (var file in filesToBeAdded)
						{
							if (string.IsNullOrEmpty(file) || !File.Exists(file))
								continue;

							try
							{
								var myDiskFile = new DiskFile(file);
								myDiskFile.CopyTo(zipArchiveCreated, true);
							}
							catch
							{
							}
						}
					}
				}

				using (var stream = memoryFile.OpenRead())
				{ 
					using (var ms = new MemoryStream())
					{
						stream.CopyTo(ms);
						retVal = ms.ToArray();
					}
				}
			}
			catch
			{
			}
			finally
			{
				memoryFile?.Delete();
			}

			tracing?.LeaveService(retVal);
			return retVal;
		}

		#region Private Methods

		/// <summary>
		/// Requires a device id and nonzero vendor and device ids. It first takes the first
		/// identifier already recorded for the device that matches vendor, device and revision
		/// (Unknown accepts any). Only when none matches and the archive exists is the archive
		/// extracted, and its identifier is accepted and recorded if it matches. The description
		/// then comes from the cache or from the recorded main file, and is cached once read.
		/// </summary>
		private IoLinkDeviceDescription SearchFallbackIodd(IDevice device, uint vendorIdOfIoLinkDevice, uint deviceIdOfIoLinkDevice, IoddIdentifier.ProfileRevision revisionOfIoLinkDevice, FileInfo fallbackIoddArchive = null)
		{
			if (null == device || string.IsNullOrEmpty(device.Id))
				return null;

			if (vendorIdOfIoLinkDevice == 0 || deviceIdOfIoLinkDevice == 0)
				return null;

			IoddIdentifier selected = null;
			IoLinkDeviceDescription retVal;

			lock (fallbackDescriptionsLock)
			{
				if (fallbackDescriptions.TryGetValue(device.Id, out var listOfIdentifiers))
				{
					foreach (var identifier in listOfIdentifiers)
					{
						if (identifier.VendorId != vendorIdOfIoLinkDevice)
							continue;

						if (identifier.DeviceId != deviceIdOfIoLinkDevice)
							continue;

						// check if revision matches (if smth. is specified)
						if (IoddIdentifier.ProfileRevision.Unknown != revisionOfIoLinkDevice)
						{
							if (identifier.Revision != revisionOfIoLinkDevice)
								continue;
						}

						selected = identifier;
						break;
					}
				}
			}

			if (null == selected) // nothing fit, read archive found (if any) and look for description in archive
			{
				if (null == fallbackIoddArchive || !fallbackIoddArchive.Exists)
					return null;
			}

			if (null == selected)
			{
				// The archive holds a single main file, so it yields one identifier that is then
				// checked against the requested ids just like the recorded ones.
				selected = UpdateDirectoryWithFallbackIodds(device, fallbackIoddArchive);

				if (null != selected)
				{
					if (selected.VendorId != vendorIdOfIoLinkDevice || selected.DeviceId != deviceIdOfIoLinkDevice)
						selected = null;
					else if (IoddIdentifier.ProfileRevision.Unknown != revisionOfIoLinkDevice && selected.Revision != revisionOfIoLinkDevice)
						selected = null;
				}

				if (null != selected)
				{
					lock (fallbackDescriptionsLock)
					{
						if (!fallbackDescriptions.ContainsKey(device.Id))
							fallbackDescriptions.Add(device.Id, new List<IoddIdentifier>());

						fallbackDescriptions[device.Id].Add(selected);
					}
				}
			}

			if (null == selected)
				return null;

			// Look if we've already read it and took it from there
			// Look for already loaded descriptions
			retVal = null;

			lock (descriptionsAndAssignmentsLock)
			{
				if (descriptions.TryGetValue(selected, out var ioLinkDeviceDescription))
					retVal = ioLinkDeviceDescription;
			}

			if (null != retVal)
				return retVal;

			// Not yet read and stored in memory, earlier we've copied all our Iodd's together with their descriptionFileName to one directory, let's get the appropriate description file

			lock (directoryWithFallbackIoddsLock)
			{
				// Main files are stored per device id, so another device's extracted copy of the
				// same identifier is not looked up here.
				if (mainFilesInDirectoryWithFallbackIodds.TryGetValue(device.Id, out var dict))
				{
					if (null != dict)
					{
						if (dict.TryGetValue(selected, out var mainFile))
						{
							if (null != mainFile)
							{
								if (mainFile.Exists)
									retVal = ReadIodd(mainFile);
							}
						}
					}
				}
			}

			if (null == retVal)
				return null;

			// OK, now we've got it, store it in memory for the next action which searches for it
			lock (descriptionsAndAssignmentsLock)
			{
				// An entry cached by another caller in the meantime is kept.
				if (!descriptions.ContainsKey(selected))
					descriptions[selected] = retVal;
			}

			return retVal;
		}

		/// <summary>
		/// Get list of Iodd identifier for a give LDP file, fill dictionaries of this class if not yet done.
		///
		/// Two LXD may exist in one LDP next to the main one - so we've to handle these additional LXD also. To identify the Iodd for each LXD, we use 
		/// GetLdpLxdKey(). Example: in TsCT.LDP there is also an LXD device "2217-02x00_V21_V39.LXD" embedded as many other LXD also beside the main one "TsCT.LXD"
		///
		/// </summary>
		private IList<IoddIdentifier> GetIdentifierOfEmbeddedIodds(IDescription deviceDescription)
		{
			var ldpFile = DescriptionManager?.GetDescriptionFile(deviceDescription);
			if (null == ldpFile || !ldpFile.Exists)
				return null;

			var lxdDevice = LxdDescriptionManager?.GetLxd(deviceDescription)?.Device;
			if (null == lxdDevice)
				return null;

			return GetIdentifierOfEmbeddedIodds(ldpFile, lxdDevice, deviceDescription);
		}

		/// <summary>
		/// Get all embedded IODD descriptions for a device.
		/// </summary>
		private IList<IoLinkDeviceDescription> GetEmbeddedIodd(IDeviceDescription deviceDescription)
		{
			tracing?.EnterService(deviceDescription);

			List<IoLinkDeviceDescription> retVal = new List<IoLinkDeviceDescription>();

			var deviceDescriptionFile = DescriptionManager?.GetDescriptionFile(deviceDescription);
			if (null == deviceDescriptionFile || !deviceDescriptionFile.Exists)
			{
				tracing?.LeaveService(retVal);
				return retVal;
			}

			var lxdDevice = LxdDescriptionManager?.GetLxd(deviceDescription)?.Device;
			if (null == lxdDevice)
			{
				tracing?.LeaveService(retVal);
				return retVal;
			}

			// Step #1, find the embedded identifiers for the device
			List<IoddIdentifier> embeddedIdentifiers = GetIdentifierOfEmbeddedIodds(deviceDescriptionFile, lxdDevice, deviceDescription);
			if (null == embeddedIdentifiers || 0 == embeddedIdentifiers.Count)
			{
				tracing?.LeaveService(retVal);
				return retVal;
			}

			// Step#2, find or create IIoLinkDeviceDescription for each identifier
			foreach (IoddIdentifier id in embeddedIdentifiers)
			{
				IoLinkDeviceDescription ioLinkDeviceDescription = null;

				lock (descriptionsAndAssignmentsLock)
				{
					if (descriptions.TryGetValue(id, out var description))
						ioLinkDeviceDescription = description;
				}

				if (null == ioLinkDeviceDescription)
				{
					FileInfo mainFile = null;

					lock (directoryWithLdpEmbeddedIoddsLock)
					{
						if (mainFilesInDirectoryWithLdpEmbeddedIodds.TryGetValue(id, out var file))
							mainFile = file;
					}

					if (null == mainFile || !mainFile.Exists)
						continue;

					ioLinkDeviceDescription = ReadIodd(mainFile);
					if (null == ioLinkDeviceDescription)
						continue;

					// ok we've done basically the same job as the Iodd manager made before, so we overtake no he knows this Iodd desccription already
					lock (descriptionsAndAssignmentsLock)
					{
						if (!descriptions.ContainsKey(id))
						{
							descriptions[id] = ioLinkDeviceDescription;
						}
					}
				}

				retVal.Add(ioLinkDeviceDescription);
			}

			tracing?.LeaveService(retVal);
			return retVal;
		}

		/// <summary>
		/// Null device and ports without an assigned IODD both give null before the
		/// description-based overload is reached.
		/// </summary>
		private string GetSignalName(IDevice device, int portNumber, string processDataId, PdiDescription.Direction direction, int bitOffset)
		{
			if (null == device)
				return null;

			IoLinkDeviceDescription ioLinkDeviceDescription = GetAssignedIodd(device, portNumber);
			if (null == ioLinkDeviceDescription)
				return null;

			return GetSignalName(ioLinkDeviceDescription, processDataId, direction, bitOffset);
		}

		/// <summary>
		/// Reference instant for GetTempSubDirName, so folder names grow with the time elapsed
		/// since this instance was created.
		/// </summary>
		private readonly DateTime startPoint = DateTime.Now;

		/// <summary>
		/// Created on first use through DirectoryWithLdpEmbeddedIodds, under the system temporary
		/// directory.
		/// </summary>
		private DirectoryInfo directoryWithLdpEmbeddedIodds;
		private readonly object directoryWithLdpEmbeddedIoddsLock = new object();

		/// <summary>
		/// Descriptions cached by identifier and shared by every search and assignment path.
		/// Together with assignments and identifierOfCurrentlyActivatedProcessData it is guarded by
		/// descriptionsAndAssignmentsLock.
		/// </summary>
		private readonly Dictionary<IoddIdentifier, IoLinkDeviceDescription> descriptions = new Dictionary<IoddIdentifier, IoLinkDeviceDescription>();
		private readonly Dictionary<IDevice, Dictionary<int, IoddIdentifier>> assignments = new Dictionary<IDevice, Dictionary<int, IoddIdentifier>>(); // Lookup for each of the device's ports what identifier (if any) is currently selected
		/// <summary>
		/// Device to port to the id of the process data saved as active for that port.
		/// </summary>
		private readonly Dictionary<IDevice, Dictionary<int, string>> identifierOfCurrentlyActivatedProcessData = new Dictionary<IDevice, Dictionary<int, string>>();

		private readonly object descriptionsAndAssignmentsLock = new object();
		/// <summary>
		/// Identifier to the extracted main file in the embedded-IODD tree. Although declared here,
		/// it is read and written under directoryWithLdpEmbeddedIoddsLock, as is
		/// ldpEmbeddedConfigurations.
		/// </summary>
		private readonly Dictionary<IoddIdentifier, FileInfo> mainFilesInDirectoryWithLdpEmbeddedIodds = new Dictionary<IoddIdentifier, FileInfo>();

		/// <summary>
		/// Store the path to the ACFG within our custom directory of IODD archives
		/// </summary>
		private readonly Dictionary<string, Dictionary<IoddIdentifier, FileInfo>> ldpEmbeddedConfigurations = new Dictionary<string, Dictionary<IoddIdentifier, FileInfo>>();
		/// <summary>
		/// LDP/LXD key to the identifiers found in it, guarded by ldpEmbeddedDescriptionsLock. Only
		/// non-empty results are stored, so an LDP without embedded IODDs is examined again on each
		/// call.
		/// </summary>
		private readonly Dictionary<string, List<IoddIdentifier>> ldpEmbeddedDescriptions = new Dictionary<string, List<IoddIdentifier>>();

		private readonly object ldpEmbeddedDescriptionsLock = new object();

		/// <summary>
		/// Created on first use through DirectoryWithFallbackIodds.
		/// </summary>
		private DirectoryInfo directoryWithFallbackIodds;
		private readonly object directoryWithFallbackIoddsLock = new object();

		/// <summary>
		/// Device id to identifier to main file in the fallback tree, guarded by
		/// directoryWithFallbackIoddsLock.
		/// </summary>
		private readonly Dictionary<string, Dictionary<IoddIdentifier, FileInfo>> mainFilesInDirectoryWithFallbackIodds = new Dictionary<string, Dictionary<IoddIdentifier, FileInfo>>();
		/// <summary>
		/// Device id to the fallback identifiers accepted for that device, guarded by
		/// fallbackDescriptionsLock.
		/// </summary>
		private readonly Dictionary<string, List<IoddIdentifier>> fallbackDescriptions = new Dictionary<string, List<IoddIdentifier>>();
		private readonly object fallbackDescriptionsLock = new object();

		/// <summary>
		/// Get the temporary directory to be used for embedded iodd files, the directory is taken care for to exist
		/// </summary>
		internal DirectoryInfo DirectoryWithLdpEmbeddedIodds => directoryWithLdpEmbeddedIodds ?? (directoryWithLdpEmbeddedIodds = SystemManager.TemporaryDirectory.CreateSubdirectory("eIodd"));

		/// <summary>
		/// Created lazily under the system temporary directory as the subfolder "fbIodd".
		/// </summary>
		internal DirectoryInfo DirectoryWithFallbackIodds => directoryWithFallbackIodds ?? (directoryWithFallbackIodds = SystemManager.TemporaryDirectory.CreateSubdirectory("fbIodd"));

		/// <summary>
		/// Only file names are joined, not full paths, so two LDP files with the same name and LXD
		/// name share one key.
		/// </summary>
		private static string GetLdpLxdKey(FileSystemInfo ldpFile, LXDDevice lxdDevice)
		{
			return ldpFile.Name + "#" + lxdDevice.EnclosingLXD.FileName;
		}

		/// <summary>
		/// Returns the cached identifier list for the LDP/LXD pair when there is one. Otherwise the
		/// LXD must be among the LDP's main documents. Its data files are split into IODD archives
		/// and configuration files, exported to a fresh temporary folder, and each archive is
		/// extracted into the embedded-IODD tree. A non-empty result is cached.
		/// </summary>
		private List<IoddIdentifier> GetIdentifierOfEmbeddedIodds(FileSystemInfo ldpFile, LXDDevice lxdDevice, IDescription deviceDescription)
		{
			List<IoddIdentifier> retVal = null;

			var sourceKey = GetLdpLxdKey(ldpFile, lxdDevice);

			// have we already searched this combination of ldp and lxd? 
			lock (ldpEmbeddedDescriptionsLock)
			{
				if (ldpEmbeddedDescriptions.TryGetValue(sourceKey, out var identifier))
					retVal = identifier;
			}

			if (null != retVal)
				return retVal;

			// gather information from sources, if we didn't found it in the cache
			retVal = new List<IoddIdentifier>();

			var ldp = LxdDescriptionManager?.GetLdp(deviceDescription);

			if (null == ldp)
				return retVal;

			var mainDocument = lxdDevice?.EnclosingLXD?.FileName;
			if (string.IsNullOrEmpty(mainDocument))
				return retVal;

			// is this ldp with the given name stored in the device description's main LXD?
			var ldpNames = ldp.GetMainDocumentNames();
			if (null == ldpNames || 0 == ldpNames.Count)
				return retVal;

			if (!ldpNames.Contains(mainDocument))
				return retVal;

			// list all data files contained in the main LXD of LDP
			var files = ldp.GetDataFileNames(mainDocument);
			if (null == files || 0 == files.Count)
				return retVal;

			List<string> ioddArchiveFileNames = new List<string>();
			List<string> configNames = new List<string>();
			foreach (var file in files)
			{
				if (IsIoddArchive(file))
					ioddArchiveFileNames.Add(file);

				if (IsCfgFile(file))
					configNames.Add(file);
			}

			// Create own temp subdir
			var temporaryDirectoryForExtractedFiles = new DirectoryInfo(GetTempSubDirName(SystemManager.TemporaryDirectory.FullName));

			// we found it, grab all ioddZipArchives from embedded LDP stuff
			List<string> filesToBeGrabbed = new List<string>();
			filesToBeGrabbed.AddRange(ioddArchiveFileNames);
			filesToBeGrabbed.AddRange(configNames);

			List<FileInfo> ioddZipArchiveFiles = new List<FileInfo>();
			List<FileInfo> configFiles = new List<FileInfo>();

			// Exported paths are matched back to the LDP names by file name only; a name found in
			// the archive list is never treated as a configuration.
			foreach (var exportFile in ldp.ExportDataFiles(mainDocument, filesToBeGrabbed, temporaryDirectoryForExtractedFiles.FullName))
			{
				FileInfo fi = new FileInfo(exportFile);
				if (fi.Exists)
				{
					if (ioddArchiveFileNames.Contains(fi.Name))
						ioddZipArchiveFiles.Add(fi);
					else if (configNames.Contains(fi.Name))
						configFiles.Add(fi);
				}
			}

			if (0 == ioddZipArchiveFiles.Count)
				return retVal;

			// Read all configurations
			IDictionary<FileInfo, ApplicationConfiguration> applicationConfigurations = ReadApplicationConfigurations(configFiles);

			// Now find out which identifiers are embedded in the just exported Iodd files
			foreach (var ioddZipArchivFile in ioddZipArchiveFiles)
			{
				IoddIdentifier ioddIdentifier = UpdateDirectoryWithLdpEmbeddedIodds(sourceKey, ioddZipArchivFile, applicationConfigurations);
				if (null != ioddIdentifier)
					retVal.Add(ioddIdentifier);
			}

			if (0 == retVal.Count) //No Iodd Files
				return retVal;

			try
			{
				temporaryDirectoryForExtractedFiles.Delete(true);
			}
			catch (Exception e)
			{
				tracing?.Exception(e);
			}

			// current LDP as been read now also
			lock (ldpEmbeddedDescriptionsLock)
			{
				if (!ldpEmbeddedDescriptions.ContainsKey(sourceKey))
					ldpEmbeddedDescriptions.Add(sourceKey, retVal);
			}

			return retVal;
		}

		/// <summary>
		/// Configurations without an identifier are left out, because they could never be matched
		/// to an IODD. Read failures are traced and skipped.
		/// </summary>
		private IDictionary<FileInfo, ApplicationConfiguration> ReadApplicationConfigurations(IList<FileInfo> cfgFiles)
		{
			var retVal = new Dictionary<FileInfo, ApplicationConfiguration>();

			foreach (var cfgFile in cfgFiles)
			{
				try
				{
					var cfg = ApplicationConfiguration.Read(cfgFile, null, false);
					if (null == cfg?.Identifier)
						continue;

					retVal.Add(cfgFile, cfg);
				}
				catch (Exception e)
				{
					tracing.Exception(e);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Case-insensitive suffix test: "Sensor-IODD1.1.xml" is a main file, while
		/// "Sensor-IODD1.1-en.xml" is not. Full paths work too, since only the end of the string is
		/// checked.
		/// </summary>
		private static bool IsIoddMainFile(string filename)
		{
			var upperName = filename.ToUpperInvariant();
			return upperName.EndsWith("IODD1.0.1.XML") || upperName.EndsWith("IODD1.1.XML");
		}

		/// <summary>
		/// Same suffix rule as IsIoddMainFile, for the zip archives that hold an IODD.
		/// </summary>
		private static bool IsIoddArchive(string filename)
		{
			var upperName = filename.ToUpperInvariant();
			return upperName.EndsWith("IODD1.0.1.ZIP") || upperName.EndsWith("IODD1.1.ZIP");
		}

		/// <summary>
		/// Same suffix rule, for configuration files stored alongside the IODD archives in an LDP.
		/// </summary>
		private static bool IsCfgFile(string filename)
		{
			var upperName = filename.ToUpperInvariant();
			return upperName.EndsWith("IODD1.0.1.ACFG") || upperName.EndsWith("IODD1.1.ACFG");
		}

		/// <summary>
		/// Extract an Iodd from the given archive to our directory of embedded Iodd
		/// </summary>
		private IoddIdentifier UpdateDirectoryWithLdpEmbeddedIodds(string ldpLxdKey, FileInfo ioddZipArchiveFile, IDictionary<FileInfo, ApplicationConfiguration> applicationConfigurations)
		{
			string tempSubDirName;
			IoLinkDeviceDescription ioLinkDevDesc = ReadFromZipArchive(ioddZipArchiveFile, out tempSubDirName);

			if (null == ioLinkDevDesc || (string.IsNullOrEmpty(tempSubDirName)) || !Directory.Exists(tempSubDirName))
				return null;

			IoddIdentifier identifier = ioLinkDevDesc.Identifier;
			lock (directoryWithLdpEmbeddedIoddsLock)
			{
				try
				{
					FileInfo ldpEmbeddedMainFile;
					// Once an identifier has a main file recorded, later archives with the same
					// identifier are not copied again, so the first extraction stays in use.
					if (!mainFilesInDirectoryWithLdpEmbeddedIodds.ContainsKey(identifier)) // AlreadyFound --> skip
					{
						// Create directory structure, go from VENDORID to DEVICEID to DEVICEREVISION to IODDDOCUMENTVERSION
						var vendorDirPath = Path.Combine(DirectoryWithLdpEmbeddedIodds.FullName, identifier.VendorId.ToString(CultureInfo.InvariantCulture));
						if (!Directory.Exists(vendorDirPath))
							Directory.CreateDirectory(vendorDirPath);

						var deviceIdDirPath = Path.Combine(vendorDirPath, identifier.DeviceId.ToString(CultureInfo.InvariantCulture));
						if (!Directory.Exists(deviceIdDirPath))
							Directory.CreateDirectory(deviceIdDirPath);

						var deviceRevisionDirPath = Path.Combine(deviceIdDirPath, identifier.ProfileRevisionText);
						if (!Directory.Exists(deviceRevisionDirPath))
							Directory.CreateDirectory(deviceRevisionDirPath);

						var targetDir = Path.Combine(deviceRevisionDirPath, identifier.DocumentVersion);
						if (Directory.Exists(targetDir)) // We don't know why it would exist, but delete it, maybe it comes from clutter final deployment
							Directory.Delete(targetDir, true);
						Directory.CreateDirectory(targetDir);

						foreach (var extractedFile in Directory.GetFiles(tempSubDirName, "*.*"))
						{
							var fn = Path.GetFileName(extractedFile);
							var newExtractedFile = Path.Combine(targetDir, fn);
							File.Copy(extractedFile, newExtractedFile, true);

							if (IsIoddMainFile(fn))
								mainFilesInDirectoryWithLdpEmbeddedIodds.Add(identifier, new FileInfo(newExtractedFile));
						}
					}

					// Store the matching configurations in the DirectoryWithLdpEmbeddedIodds also
					if (mainFilesInDirectoryWithLdpEmbeddedIodds.TryGetValue(identifier, out ldpEmbeddedMainFile))
					{
						if (null != ldpEmbeddedMainFile)
						{
							if (ldpEmbeddedMainFile.Exists)
							{
								// The parent of the document-version folder is the revision
								// folder, so configurations for different document versions of one
								// revision land in the same folder.
								var folder = ldpEmbeddedMainFile.Directory?.Parent;
								if (null != folder)
								{
									if (folder.Exists)
									{
										foreach (var tuple in applicationConfigurations)
										{
											// Only interested in files having the format version 1.0
											if (1 != tuple.Value.Format.Major || 0 != tuple.Value.Format.Minor)
												continue;

											// matching Iodd identifier?
											if (!tuple.Value.Identifier.FitsToIodd(identifier))
												continue;

											// Validation is allowed to be not 100% concise, because Iodd's may have been updated since the cfg was stored
											// But the validation is very helpful, because we may discover Iodd's having different process data conditions, and so on....

											var message = tuple.Value.Validate(ioLinkDevDesc);
											// A non-null message means the configuration does not
											// validate against this description, and it is not
											// stored.
											if (null != message)
												continue;

											// so it matches, copy it to the cfg directory of the Iodd
											var targetFile = Path.Combine(folder.FullName, tuple.Key.Name);
											File.Copy(tuple.Key.FullName, targetFile, true);

											if (!ldpEmbeddedConfigurations.ContainsKey(ldpLxdKey))
												ldpEmbeddedConfigurations.Add(ldpLxdKey, new Dictionary<IoddIdentifier, FileInfo>());

											var dict = ldpEmbeddedConfigurations[ldpLxdKey];
											// A later matching configuration for the same
											// identifier and key replaces the earlier one.
											if (dict.ContainsKey(identifier))
												dict.Remove(identifier);
											dict.Add(identifier, new FileInfo(targetFile));
										}
									}
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					tracing.Exception(e);
				}
			}


			// Clean up our temporary files, we don't need them anymore, since we've copied all data to the other directory, we sticked to
			try
			{
				Directory.Delete(tempSubDirName, true);
			}
			catch (Exception e)
			{
				tracing.Exception(e);
			}

			return identifier;

		}

		private IoddIdentifier UpdateDirectoryWithFallbackIodds(IDevice device, FileInfo ioddZipArchiveFile)
		{
			string tempSubDirName;
			IoLinkDeviceDescription ioLinkDevDesc = ReadFromZipArchive(ioddZipArchiveFile, out tempSubDirName);

			if (null == ioLinkDevDesc || (string.IsNullOrEmpty(tempSubDirName)) || !Directory.Exists(tempSubDirName))
				return null;

			IoddIdentifier identifier = ioLinkDevDesc.Identifier;
			lock (directoryWithFallbackIoddsLock)
			{
				try
				{
					// Create directory structure, go from DEVICE to VENDORID to DEVICEID to DEVICEREVISION to IODDDOCUMENTVERSION
					var fbDeviceDirPath = Path.Combine(DirectoryWithFallbackIodds.FullName, device.Id);
					if (!Directory.Exists(fbDeviceDirPath))
						Directory.CreateDirectory(fbDeviceDirPath);

					// The per-device map is created before the copy, so a device gets an entry
					// even if the copy then fails.
					if (!mainFilesInDirectoryWithFallbackIodds.ContainsKey(device.Id))
						mainFilesInDirectoryWithFallbackIodds.Add(device.Id, new Dictionary<IoddIdentifier, FileInfo>());

					var dict = mainFilesInDirectoryWithFallbackIodds[device.Id];
					if (!dict.ContainsKey(identifier)) // AlreadyFound --> skip
					{
						var vendorDirPath = Path.Combine(fbDeviceDirPath, identifier.VendorId.ToString(CultureInfo.InvariantCulture));
						if (!Directory.Exists(vendorDirPath))
							Directory.CreateDirectory(vendorDirPath);

						var deviceIdDirPath = Path.Combine(vendorDirPath, identifier.DeviceId.ToString(CultureInfo.InvariantCulture));
						if (!Directory.Exists(deviceIdDirPath))
							Directory.CreateDirectory(deviceIdDirPath);

						var deviceRevisionDirPath = Path.Combine(deviceIdDirPath, identifier.ProfileRevisionText);
						if (!Directory.Exists(deviceRevisionDirPath))
							Directory.CreateDirectory(deviceRevisionDirPath);

						var targetDir = Path.Combine(deviceRevisionDirPath, identifier.DocumentVersion);
						if (Directory.Exists(targetDir))
							Directory.Delete(targetDir, true);
						Directory.CreateDirectory(targetDir);

						foreach (var extractedFile in Directory.GetFiles(tempSubDirName, "*.*"))
						{
							var fn = Path.GetFileName(extractedFile);
							var newExtractedFile = Path.Combine(targetDir, fn);
							File.Copy(extractedFile, newExtractedFile, true);

							if (IsIoddMainFile(fn))
								dict.Add(identifier, new FileInfo(newExtractedFile));
						}
					}
				}
				catch (Exception e)
				{
					tracing?.Exception(e);
				}
			}

			// Clean up our temporary files, we don't need them anymore, since we've copied all data to the other directory, we sticked to
			try
			{
				Directory.Delete(tempSubDirName, true);
			}
			catch (Exception e)
			{
				tracing?.Exception(e);
			}

			return identifier;

		}

		/// <summary>
		/// Extracts the IODD archive to a temporary directory and reads the IODD main file found there
		///
		/// The ZIP Archive may contain IODD files which are not the main IODD file - the ones named *IODD1.0.1.xml or *IODD1.1.xml are main files
		///
		/// </summary>
		private IoLinkDeviceDescription ReadFromZipArchive(FileInfo zipArchiveFile, out string directoryWithExtractedIoddFiles)
		{
			directoryWithExtractedIoddFiles = null;

			if (null == zipArchiveFile || !zipArchiveFile.Exists)
				return null;

			if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(zipArchiveFile.Name)))
				return null;

			// Extraction directory
			directoryWithExtractedIoddFiles = GetTempSubDirName(SystemManager.TemporaryDirectory.FullName);
			if (!Directory.Exists(directoryWithExtractedIoddFiles))
			{
				Directory.CreateDirectory(directoryWithExtractedIoddFiles);
			}


			Lanrovel.Engineering.Compression.Zip.QuickZip.Unzip(zipArchiveFile.FullName, directoryWithExtractedIoddFiles, true, true, true, new[] { "*" });

			foreach (var file in Directory.GetFiles(directoryWithExtractedIoddFiles))
			{
				if (IsIoddMainFile(file))
					return ReadIodd(new FileInfo(file));
			}

			return null;
		}

		/// <summary>
		/// Get a name for a unique subdirectory name of the systems temp dir, beginning with the day time - this is helpful at
		/// least possibility to check, which which file is older than another one
		/// </summary>
		private string GetTempSubDirName(string parentDirectory)
		{
			// The name begins with the time elapsed since this instance was created, in ticks, as
			// hexadecimal. For example, 1.5 seconds is 15,000,000 ticks, which gives "E4E1C0". A
			// random suffix keeps names from calls within the same tick apart.
			TimeSpan daytime = DateTime.Now.Subtract(startPoint);
			return Path.Combine(parentDirectory, daytime.Ticks.ToString("X") + "_" + Guid.NewGuid().ToString("N"));
		}

		/// <summary>
		/// Overwrites the identifier on the port. The cache keeps the first description stored
		/// under an identifier, so assigning a different object with an equal identifier still
		/// makes GetAssignedIodd return the cached one.
		/// </summary>
		private void Assign(IDevice device, int portNumber, IoLinkDeviceDescription ioLinkDeviceDescription)
		{
			lock (descriptionsAndAssignmentsLock)
			{
				if (!assignments.ContainsKey(device))
					assignments.Add(device, new Dictionary<int, IoddIdentifier>());

				assignments[device][portNumber] = ioLinkDeviceDescription.Identifier;

				if (!descriptions.ContainsKey(ioLinkDeviceDescription.Identifier))
				{
					descriptions.Add(ioLinkDeviceDescription.Identifier, ioLinkDeviceDescription);
				}
			}
		}

		/// <summary>
		/// Has no lock of its own; both callers already hold descriptionsAndAssignmentsLock. The
		/// description is dropped only when no port of any device still refers to the identifier.
		/// For example, if two devices share one identifier, the cache entry survives until both
		/// are released. The embedded and fallback main-file maps are not touched.
		/// </summary>
		private void ReleaseIodd(IoddIdentifier identifier)
		{
			if (null == identifier)
				return;

			// Check if still used for other selections
			bool found = false;
			foreach (var pair in assignments)
			{
				if (null != pair.Value && pair.Value.ContainsValue(identifier))
				{
					found = true;
					break;
				}
			}

			if (!found)
			{
				descriptions.Remove(identifier);
				IoLinkParameterManager?.Release(identifier);
				IoLinkMenuManager?.Release(identifier);
			}
		}
		#endregion
	}
}
