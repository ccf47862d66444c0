/*
 * Keeps the set of installed device descriptions. Description files live under each repository
 * source's location. An in-memory DeviceCache answers the device lookups; it is built on first
 * access, from each enabled source's devicecache.xml or, failing that, from a scan of its
 * description files. Device imports and removals go through FileSystemRepository first and then
 * update the cache, and the source's cache file is rewritten afterwards unless the caller takes a
 * NoSaveDeviceCache path. After each write the file's timestamp is recorded on its
 * RepositorySource, so CheckRepositoryChange can rebuild everything when the file changes under
 * it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// The device repository: the system instance behind IDeviceRepository. Device descriptions are
	/// stored per repository source by FileSystemRepository and indexed in a DeviceCache; each
	/// source keeps a cache file of its descriptions so the next start does not read every file.
	/// </summary>
	[SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceRepository")]
	public class DeviceRepository : IDeviceRepository
	{
		/// <summary>
		/// GetDeviceCachePath joins this name to the local path of each source's LocationUrl,
		/// giving one cache file per source.
		/// </summary>
		private const string CACHE_FILE = "devicecache.xml";

		/// <summary>
		/// Filled once on first SourceList access and never reset here, so sources added to the
		/// options later are not seen by this instance.
		/// </summary>
		private RepositorySourceList _sources;
		/// <summary>
		/// Null until the first Cache access; InitializeDeviceCache replaces it as a whole instead
		/// of updating it.
		/// </summary>
		private DeviceCache _cache;

		/// <summary>
		/// Guid of the converter factory used by the running import; set by the repository dialog.
		/// </summary>
		internal Guid ConverterFactoryGuid { get; set; }

		/// <summary>
		/// Set when a description was written by an older import plug-in than this one.
		/// </summary>
		internal bool ReimportDevicesAdvised { get; private set; }

		internal RepositorySourceList SourceList
		{
			get
			{
				if (_sources == null)
				{
					_sources = new RepositorySourceList();
					foreach (IRepositorySource source in OptionsHelper.Repositories)
					{
						// Every configured source must be a RepositorySource, because this cast
						// throws InvalidCastException for any other implementation.
						_sources.Add((RepositorySource)source);
					}
				}
				return _sources;
			}
		}

		private DeviceCache Cache
		{
			get
			{
				if (_cache == null)
				{
					InitializeDeviceCache();
				}
				return _cache;
			}
		}

		internal static string GetDeviceCachePath(IRepositorySource location)
		{
			return LongPath.Combine(new Uri(location.LocationUrl).LocalPath, CACHE_FILE);
		}

		/// <summary>
		/// Reads all enabled sources: from their cache file where it is there, else from the
		/// description files, which then make a new cache file.
		/// </summary>
		internal void InitializeDeviceCache()
		{
			// Assigning the new cache before the loop makes the Cache getter used by
			// SaveDeviceCache return it, instead of re-entering this method.
			_cache = new DeviceCache();
			// Cleared so that the flag only reflects the descriptions read in this pass.
			ReimportDevicesAdvised = false;
			foreach (IRepositorySource source in SourceList)
			{
				// Devices of skipped sources are not in the rebuilt cache, so lookups no longer
				// find them.
				if (!IsEnabled(source) || string.IsNullOrEmpty(source.LocationUrl))
				{
					continue;
				}
				DeviceCollection devices = FileSystemRepository.GetAllDevicesFromCache(source);
				// Both a parsed cache and the file on disk are required; otherwise the description
				// files are scanned, or an empty collection is used when the directory is missing.
				if (devices == null || !LongPathFile.Exists(GetDeviceCachePath(source)))
				{
					devices = LongPathDirectory.Exists(new Uri(source.LocationUrl).LocalPath)
						? FileSystemRepository.GetAllDevices(source, new NoProgress())
						: new DeviceCollection();
					// Must run before SaveDeviceCache, which writes only what
					// Cache.GetDevices(source) already holds; with the directory missing,
					// SaveDeviceCache returns without writing.
					AddAll(devices, source);
					SaveDeviceCache(source);
				}
				else
				{
					AddAll(devices, source);
				}
			}
		}

		private void AddAll(DeviceCollection devices, IRepositorySource source)
		{
			foreach (IDeviceDescription device in devices)
			{
				_cache.AddDevice(device, source);
				// Each device must be a DeviceDescriptionBase, because of this cast. Its
				// same-context modules are added under the same source, so module lookups need no
				// separate scan.
				foreach (IDeviceDescription module in ((DeviceDescriptionBase)device).DevicesInSameContext)
				{
					_cache.AddDevice(module, source);
				}
				// One outdated description is enough to raise the flag for the whole pass.
				if (DevDescShouldReimport(device))
				{
					ReimportDevicesAdvised = true;
				}
			}
		}

		private static bool IsEnabled(IRepositorySource source)
		{
			RepositorySource repositorySource = source as RepositorySource;
			// A source that is not a RepositorySource has no Enabled flag and counts as enabled.
			return repositorySource == null || repositorySource.Enabled;
		}

		/// <summary>
		/// Writes the cache file of every enabled source.
		/// </summary>
		internal void SaveDeviceCache()
		{
			foreach (IRepositorySource source in SourceList)
			{
				if (IsEnabled(source) && !string.IsNullOrEmpty(source.LocationUrl))
				{
					SaveDeviceCache(source);
				}
			}
		}

		/// <summary>
		/// The cache file holds one Devices element per stored description, with the content of its
		/// device.xml (Strings, Files, Device, Modules), as GetAllDevicesFromCache reads it.
		/// </summary>
		private void SaveDeviceCache(IRepositorySource source)
		{
			string stRoot = new Uri(source.LocationUrl).LocalPath;
			if (!LongPathDirectory.Exists(stRoot))
			{
				// Without a directory nothing is written and LastCacheWrite keeps its old value.
				return;
			}
			XmlDocument cache = new XmlDocument();
			XmlElement root = cache.CreateElement("DeviceCacheDescription");
			cache.AppendChild(root);
			foreach (IDeviceDescription device in Cache.GetDevices(source))
			{
				// Only top-level descriptions get a Devices element; modules are not written as
				// entries of their own.
				if (device is ModuleDescription)
				{
					continue;
				}
				XmlNode description = GetStoredDescription(source, device.DeviceIdentification);
				if (description == null)
				{
					// A description whose file has disappeared is dropped from the written cache
					// file, although it stays in memory until the next rebuild.
					continue;
				}
				XmlElement devices = cache.CreateElement("Devices");
				foreach (XmlNode child in description.ChildNodes)
				{
					// ImportNode is needed because the child belongs to another XmlDocument;
					// appending it directly would throw.
					devices.AppendChild(cache.ImportNode(child, true));
				}
				root.AppendChild(devices);
			}
			using (Stream stream = FileSystemRepository.OpenWrite(GetDeviceCachePath(source)))
			{
				cache.Save(stream);
			}
			// Taking the time from the file just written lets CheckRepositoryChange tell this
			// process's own writes from later ones.
			if (source is RepositorySource)
			{
				(source as RepositorySource).LastCacheWrite = AuthFile.GetLastWriteTime(GetDeviceCachePath(source));
			}
		}

		private static XmlNode GetStoredDescription(IRepositorySource source, IDeviceIdentification id)
		{
			string stPath = FileSystemRepository.GetPath(source, id);
			if (!LongPathFile.Exists(stPath))
			{
				return null;
			}
			// Null when the file is missing or when no document could be loaded.
			return DeviceDescriptionFile.GetXmlDeviceDescriptionDoc(stPath)?.DocumentElement;
		}

		/// <summary>
		/// Reads the sources again where another process has written a newer cache file.
		/// </summary>
		internal void CheckRepositoryChange()
		{
			foreach (IRepositorySource source in SourceList)
			{
				RepositorySource repositorySource = source as RepositorySource;
				// Sources without a cache file are ignored. The first source whose file time
				// differs from the recorded one triggers a rebuild of every source, and the loop
				// stops there.
				if (repositorySource != null && !string.IsNullOrEmpty(source.LocationUrl)
					&& LongPathFile.Exists(GetDeviceCachePath(source))
					&& AuthFile.GetLastWriteTime(GetDeviceCachePath(source)) != repositorySource.LastCacheWrite)
				{
					InitializeDeviceCache();
					return;
				}
			}
		}

		#region Import

		internal IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath, bool bReImport)
		{
			IDeviceIdentification id = ImportDeviceNoSaveDeviceCache(stream, src, stSourcePath, bReImport);
			if (id != null)
			{
				// The cache file is written only when the import gave an identification.
				SaveDeviceCache(src);
			}
			return id;
		}

		internal IDeviceIdentification ImportDeviceNoSaveDeviceCache(string stFile, IRepositorySource src)
		{
			using (Stream stream = FileSystemRepository.OpenRead(stFile))
			{
				// The directory of the file's full path is passed as the source path, and the file
				// stream is closed when the import returns.
				return ImportDeviceNoSaveDeviceCache(stream, src, LongPath.GetDirectoryName(LongPath.GetFullPath(stFile)), false);
			}
		}

		/// <summary>
		/// Stores the description in the source and adds it with its modules to the cache. The
		/// stream is copied first, since the description is read twice.
		/// </summary>
		private IDeviceIdentification ImportDeviceNoSaveDeviceCache(Stream stream, IRepositorySource src, string stSourcePath, bool bReImport)
		{
			ChunkedMemoryStream copy = new ChunkedMemoryStream();
			stream.CopyTo(copy);
			// The position has to be rewound to 0 before each read, or the second reader would
			// start at the end of the copy.
			copy.Position = 0;
			DeviceDescription device = DeviceDescriptionFile.LoadDeviceDescription(copy, src);
			if (device == null)
			{
				return null;
			}
			copy.Position = 0;
			// A null source path is passed on as an empty string.
			DeviceDescription installed = FileSystemRepository.ImportDevice(copy, src, device, stSourcePath ?? string.Empty, bReImport, ConverterFactoryGuid);
			if (installed == null)
			{
				return null;
			}
			// The installed description, not the parsed one, goes into the cache, together with
			// its same-context modules.
			Cache.AddDevice(installed, src);
			foreach (IDeviceDescription module in installed.DevicesInSameContext)
			{
				Cache.AddDevice(module, src);
			}
			return installed.DeviceIdentification;
		}

		/// <summary>
		/// Removes the description and its modules; the removed identifications are added to
		/// removedIds.
		/// </summary>
		internal void RemoveDevices(IDeviceIdentification device, IRepositorySource src, LList<IDeviceIdentification> removedIds, bool bSaveCache)
		{
			// Looked up before the file is removed so that its modules can still be listed. A
			// description missing from the cache, or not a DeviceDescriptionBase, leaves only the
			// device itself to be removed and recorded.
			IDeviceDescription description = Cache.GetDevice(device);
			FileSystemRepository.RemoveDevice(src, device);
			if (description is DeviceDescriptionBase)
			{
				foreach (IDeviceDescription module in ((DeviceDescriptionBase)description).DevicesInSameContext)
				{
					Cache.RemoveDevice(module.DeviceIdentification, src);
					removedIds.Add(module.DeviceIdentification);
				}
			}
			Cache.RemoveDevice(device, src);
			// removedIds may build up across calls or already hold the device among its modules;
			// this check keeps it from being listed twice.
			if (!removedIds.Contains(device))
			{
				removedIds.Add(device);
			}
			if (bSaveCache)
			{
				SaveDeviceCache(src);
			}
		}

		/// <summary>
		/// Installs every stored description again from its own file.
		/// </summary>
		internal void ReImportDeviceRepository(TreeTableView treetableFiles, ProgressBar progressBar)
		{
			foreach (IRepositorySource source in SourceList)
			{
				if (!IsEnabled(source) || string.IsNullOrEmpty(source.LocationUrl))
				{
					continue;
				}
				foreach (IDeviceDescription device in Cache.GetDevices(source))
				{
					if (device is ModuleDescription)
					{
						continue;
					}
					string stPath = FileSystemRepository.GetPath(source, device.DeviceIdentification);
					if (!LongPathFile.Exists(stPath))
					{
						continue;
					}
					// The file is read completely and its stream closed before the import runs on
					// the in-memory copy.
					ChunkedMemoryStream copy = new ChunkedMemoryStream();
					using (Stream stream = FileSystemRepository.OpenRead(stPath))
					{
						stream.CopyTo(copy);
					}
					copy.Position = 0;
					ImportDeviceNoSaveDeviceCache(copy, source, LongPath.GetDirectoryName(stPath), true);
				}
				// Each source's cache file is written once, after all of its descriptions.
				SaveDeviceCache(source);
			}
			// The final rebuild reads the cache files just written and recomputes
			// ReimportDevicesAdvised.
			InitializeDeviceCache();
		}

		internal bool DevDescShouldReimport(IDeviceDescription device)
		{
			DeviceDescriptionBase description = device as DeviceDescriptionBase;
			return description != null && description.ImportPluginVersion != null
				&& description.ImportPluginVersion < typeof(DeviceRepository).Assembly.GetName().Version;
		}

		internal bool DevDescInvalid(IDeviceDescription device)
		{
			DeviceDescriptionBase description = device as DeviceDescriptionBase;
			return description != null && description.IsDevDescInvalid;
		}

		internal bool ExternalConverterShouldReimport(IDeviceDescription device)
		{
			DeviceDescriptionBase description = device as DeviceDescriptionBase;
			// Only descriptions that record an external converter version can ask for a reimport
			// this way.
			return description != null && description.ExternalConverterPluginVersionSpecified && description.ExternalConverterInvalid;
		}

		internal bool ExternalConverterMissing(IDeviceDescription device)
		{
			DeviceDescriptionBase description = device as DeviceDescriptionBase;
			// Missing means a converter version was declared but no plug-in version was resolved,
			// that is, it is null.
			return description != null && description.ExternalConverterPluginVersionSpecified && description.ExternalConverterPluginVersion == null;
		}

		#endregion

		#region IDeviceRepository

		public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion)
		{
			return new DeviceIdentification(nType, stId, stVersion);
		}

		public IModuleIdentification CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId)
		{
			return new ModuleIdentification(new DeviceIdentification(nType, stId, stVersion), stModuleId);
		}

		public IRepositorySourceCollection Sources
		{
			get { return SourceList; }
		}

		public IDeviceIdentification ImportDevice(string stFile, IRepositorySource src)
		{
			IDeviceIdentification id = ImportDeviceNoSaveDeviceCache(stFile, src);
			if (id != null)
			{
				SaveDeviceCache(src);
			}
			return id;
		}

		public IDeviceIdentification ImportDevice(Stream stream, IRepositorySource src, string stSourcePath)
		{
			// Only the directory of the given path is passed on. A null path stays null and later
			// becomes an empty string.
			return ImportDevice(stream, src, stSourcePath == null ? null : LongPath.GetDirectoryName(stSourcePath), false);
		}

		public IVendorDescription ImportVendorDescription(string stFile, IRepositorySource src)
		{
			// Vendor imports touch neither the device cache nor its file.
			VendorDescription vendor = VendorDescriptionFile.LoadVendorDescription(stFile);
			if (vendor != null)
			{
				FileSystemRepository.ImportVendorDescription(stFile, src, vendor);
			}
			return vendor;
		}

		public IVendorDescription ImportVendorDescription(Stream stream, IRepositorySource src, string stSourcePath)
		{
			ChunkedMemoryStream copy = new ChunkedMemoryStream();
			stream.CopyTo(copy);
			copy.Position = 0;
			VendorDescription vendor = VendorDescriptionFile.LoadVendorDescription(copy);
			if (vendor != null)
			{
				copy.Position = 0;
				FileSystemRepository.ImportVendorDescription(copy, src, vendor, stSourcePath);
			}
			return vendor;
		}

		public void RemoveDevice(IDeviceIdentification device, IRepositorySource src)
		{
			// A fresh list collects the removed identifications, and the cache file is saved.
			RemoveDevices(device, src, new LList<IDeviceIdentification>(), true);
		}

		public void RemoveVendorDescription(int nVendorId, IRepositorySource src)
		{
			FileSystemRepository.RemoveVendorDescription(src, nVendorId);
		}

		/// <summary>
		/// References are not counted: removing a device does not look at them.
		/// </summary>
		public void AddReference(IDeviceIdentification device, Guid guidObject)
		{
		}

		public void RemoveReference(IDeviceIdentification device, Guid guidObject)
		{
		}

		public IDeviceDescription GetDevice(IDeviceIdentification device)
		{
			return Cache.GetDevice(device);
		}

		public IDeviceDescription GetDevice(IDeviceIdentification device, out IRepositorySource source)
		{
			return Cache.GetDevice(device, out source);
		}

		public IVendorDescription GetVendorDescription(int nVendorId)
		{
			IRepositorySource source;
			return GetVendorDescription(nVendorId, out source);
		}

		public IVendorDescription GetVendorDescription(int nVendorId, out IRepositorySource source)
		{
			// Searches every source in list order, the disabled ones included, and the first
			// source holding the vendor wins.
			foreach (IRepositorySource src in SourceList)
			{
				IVendorDescription vendor = FileSystemRepository.GetVendorDescription(src, nVendorId);
				if (vendor != null)
				{
					source = src;
					return vendor;
				}
			}
			source = null;
			return null;
		}

		public IDeviceCollection GetAllDevices()
		{
			return Cache.GetDevices();
		}

		public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId)
		{
			return GetAllDevices(contextDeviceId, null);
		}

		public IDeviceCollection GetAllDevices(IRepositorySource source)
		{
			return Cache.GetDevices(source);
		}

		public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId, IRepositorySource source)
		{
			DeviceCollection devices = source == null ? Cache.GetDevices() : Cache.GetDevices(source);
			if (contextDeviceId == null)
			{
				return devices;
			}
			DeviceCollection result = new DeviceCollection();
			foreach (IDeviceDescription device in devices)
			{
				DeviceDescriptionBase description = device as DeviceDescriptionBase;
				// Keeps descriptions whose same-context set contains the given id; anything that
				// is not a DeviceDescriptionBase is always kept.
				if (description == null || description.DevicesInSameContext.GetDevice(contextDeviceId) != null)
				{
					result.Add(device);
				}
			}
			return result;
		}

		public IVendorDescription[] GetAllVendorDescriptions()
		{
			LList<IVendorDescription> vendors = new LList<IVendorDescription>();
			// Disabled sources are included here as well.
			foreach (IRepositorySource source in SourceList)
			{
				vendors.AddRange(FileSystemRepository.GetAllVendorDescriptions(source));
			}
			return vendors.ToArray();
		}

		public IVendorDescription[] GetAllVendorDescriptions(IRepositorySource source)
		{
			return FileSystemRepository.GetAllVendorDescriptions(source).ToArray();
		}

		[Obsolete("Obsolete! Do not use anymore")]
		public XmlReader GetXmlDeviceDescription(IDeviceIdentification device)
		{
			IRepositorySource source;
			return Cache.GetDevice(device, out source) == null ? null : FileSystemRepository.GetXmlDeviceDescription(source, device);
		}

		public XmlNode GetXmlDeviceNode(IDeviceIdentification device)
		{
			IRepositorySource source;
			if (Cache.GetDevice(device, out source) == null)
			{
				return null;
			}
			XmlNode description = GetStoredDescription(source, device);
			// The indexer returns the first child element named Device, or null when there is
			// none.
			return description?["Device"];
		}

		public XmlNode GetXmlGlobalNode(IDeviceIdentification device, string stNodeName)
		{
			IRepositorySource source;
			if (Cache.GetDevice(device, out source) == null)
			{
				return null;
			}
			return GetStoredDescription(source, device)?[stNodeName];
		}

		public IDeviceCategory GetDeviceCategory(Guid typeGuid)
		{
			foreach (IDeviceCategory category in APEnvironment.CreateDeviceCategories())
			{
				// The first category whose type guid matches is returned; without a match the
				// result is null.
				if (TypeGuidAttribute.FromObject(category).Guid == typeGuid)
				{
					return category;
				}
			}
			return null;
		}

		public IDeviceCategory GetDeviceCategory(int nDeviceCategory)
		{
			foreach (IDeviceCategory category in APEnvironment.CreateDeviceCategories())
			{
				if (category.Category == nDeviceCategory)
				{
					return category;
				}
			}
			return null;
		}

		/// <summary>
		/// No installed part describes device families, so no family is known; the catalogue then
		/// groups the devices by category.
		/// </summary>
		public IDeviceFamily GetDeviceFamily(string stFamily)
		{
			return null;
		}

		#endregion

		/// <summary>
		/// Reading the sources without a progress display.
		/// </summary>
		private sealed class NoProgress : IProgressCallback
		{
			public bool Abortable { get; set; }

			/// <summary>
			/// Always false, so a scan started with NoProgress is never cancelled.
			/// </summary>
			public bool Aborting => false;

			/// <summary>
			/// All the progress calls are ignored, so no text or count is shown while sources are
			/// read.
			/// </summary>
			public void NextTask(string stTask, int nMaximum, string stUnit)
			{
			}

			public void TaskProgress(string stItem)
			{
			}

			public void TaskProgress(string stItem, int nItemsCompletedIncrement)
			{
			}

			public void Finish()
			{
			}
		}
	}
}
