/*
 * Keeps device descriptions per repository source, each keyed by an identification that matches on
 * Type and on Id, Version and ModuleId ignoring case. AddDevice and RemoveDevice change the
 * per-source maps and drop the cached merged list. GetDevices and GetNumberDevices rebuild that
 * list through PrepareList when they need it. Per-source queries and single-device lookups read
 * the maps directly.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Caches the structure of the device repository 
	/// </summary>
	public class DeviceCache
	{
		#region fields
		/// <summary>
		/// Outer map from source to that source's devices. AddDevice creates the inner maps with
		/// DeviceIdentificationEqualityComparer, so identifications that differ only in letter case
		/// share one entry.
		/// </summary>
		private readonly LDictionary<IRepositorySource, LDictionary<IDeviceIdentification, IDeviceDescription>> _htDevicesBySource = new LDictionary<IRepositorySource, LDictionary<IDeviceIdentification, IDeviceDescription>>();
		/// <summary>
		/// Merged list over all sources, built lazily by PrepareList. Null means it must be
		/// rebuilt, and every add or remove sets it to null.
		/// </summary>
		private DeviceCollection _alldevices;
		#endregion
		public void AddDevice(IDeviceDescription device, IRepositorySource source)
		{
			// A null device is ignored and leaves the merged list untouched.
			if (device == null)
			{
				return;
			}

		  // The signature check runs before anything is stored. It applies only to
		  // DeviceDescriptionBase instances, and only while that validation use case is enforced.
		  if ((device is DeviceDescriptionBase) && APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.RepositorySignatureValidation))
			{			
				FileSystemRepository.VerifyX509SignedXml(device, (device as DeviceDescriptionBase).ReadRawXml());			  
		  }
			LDictionary<IDeviceIdentification, IDeviceDescription> devicesBySource = null;
			if (!_htDevicesBySource.TryGetValue(source, out devicesBySource))
			{
				devicesBySource = new LDictionary<IDeviceIdentification, IDeviceDescription>(new DeviceIdentificationEqualityComparer());
				_htDevicesBySource[source] = devicesBySource;
			}
			// Adding an identification already present in this source replaces the earlier
			// description.
			devicesBySource[device.DeviceIdentification] = device;
			_alldevices = null;//invalidate all device list
		}

		public void RemoveDevice(IDeviceIdentification id, IRepositorySource source)
		{
			LDictionary<IDeviceIdentification, IDeviceDescription> devicesBySource = null;
			if (_htDevicesBySource.TryGetValue(source, out devicesBySource))
			{
				if (devicesBySource.ContainsKey(id))
				{
					devicesBySource.Remove(id);
				}
			}
			// The list is invalidated even when nothing was removed or the source is unknown.
			_alldevices = null;//invalidate all device list
		}
		/// <summary>
		/// creates list of devices from all sources (if not done already)
		/// </summary>
		internal void PrepareList()
		{
			// All descriptions of the first source enumerated are added. Later sources add only
			// devices whose identification lDevices does not contain, and lDevices holds only the
			// first source's keys.
			if (_alldevices == null)
			{
				_alldevices = new DeviceCollection();
				LList<IDeviceIdentification> lDevices = new LList<IDeviceIdentification>();
				bool first = false;
				foreach (LDictionary<IDeviceIdentification, IDeviceDescription> devs in this._htDevicesBySource.Values)
				{
					if (!first)
					{
						first = true;
						IDeviceDescription[] deviceDescription = new IDeviceDescription[devs.Values.Count];
						devs.Values.CopyTo(deviceDescription, 0);
						_alldevices.AddRange(deviceDescription);
						lDevices.AddRange(devs.Keys);
					}
					else
					{
						foreach (IDeviceDescription dev in devs.Values)
						{
							if (!lDevices.Contains(dev.DeviceIdentification))
								_alldevices.Add(dev);
						}
					}
				}
			}
		}

		public DeviceCollection GetDevices()
		{
			this.PrepareList();
			// Returns a copy, so callers can change the collection without touching the cached
			// merged list.
			DeviceCollection coll = new DeviceCollection();
			coll.AddRange(this._alldevices);
			return coll;
		}

		public int GetNumberDevices()
		{
			this.PrepareList();
			return this._alldevices.Count;
		}

		public DeviceCollection GetDevices(IRepositorySource source)
		{
			// An unknown source yields an empty collection, not null.
			DeviceCollection coll = new DeviceCollection();
			LDictionary<IDeviceIdentification, IDeviceDescription> devsById = null;
			if (this._htDevicesBySource.TryGetValue(source, out devsById))
			{
				IDeviceDescription[] deviceDescription = new IDeviceDescription[devsById.Values.Count];
				devsById.Values.CopyTo(deviceDescription, 0);
				coll.AddRange(deviceDescription);
			}
			return coll;
		}

		public IDeviceDescription GetDevice(IDeviceIdentification device,out IRepositorySource source)
		{
			IDeviceDescription dev = null;
			// Sources are tried in the outer map's enumeration order, and the first that holds the
			// identification wins. source is null when none does.
			foreach (KeyValuePair<IRepositorySource, LDictionary<IDeviceIdentification, IDeviceDescription>> devsBySource in this._htDevicesBySource)
			{
				if (devsBySource.Value.TryGetValue(device,out dev))
				{
					source = devsBySource.Key;
					return dev;
				}
			}
			source = null;
			return null;
		}
		public IDeviceDescription GetDevice(IDeviceIdentification device)
		{
			IDeviceDescription dev = null;
			foreach (KeyValuePair<IRepositorySource, LDictionary<IDeviceIdentification, IDeviceDescription>> devsBySource in this._htDevicesBySource)
			{
				if (devsBySource.Value.TryGetValue(device, out dev))
				{
					return dev;
				}
			}
			return null;
		}
	}

	public class DeviceIdentificationEqualityComparer : IEqualityComparer<IDeviceIdentification>
	{

		/// <summary>
		/// Two references to the same object are equal without reading any properties. Otherwise
		/// Type, Id and Version must match, with Id and Version compared ignoring case.
		/// </summary>
		public bool Equals(IDeviceIdentification x, IDeviceIdentification y)
		{
			if (Object.ReferenceEquals(x, y))
			{
				return true;
			}

			if ((x.Type == y.Type) &&
				(String.Compare(x.Id, y.Id, StringComparison.InvariantCultureIgnoreCase) == 0) &&
				(String.Compare(x.Version, y.Version, StringComparison.InvariantCultureIgnoreCase) == 0))
			{
				// A module identification equals only another module identification with the same
				// ModuleId. A plain identification never equals a module one, in either argument
				// order.
				IModuleIdentification moduleX = x as IModuleIdentification;
				IModuleIdentification moduleY = y as IModuleIdentification;
				if (moduleX != null)
				{
					if (moduleY == null)
					{
						return false;
					}
					return (String.Compare(moduleX.ModuleId, moduleY.ModuleId, StringComparison.InvariantCultureIgnoreCase) == 0);
				}
				return (moduleY == null);
			}
			return false;
		}

		public int GetHashCode(IDeviceIdentification obj)
		{
			// Id, Version and ModuleId are upper-cased before hashing, so values that differ only
			// in case hash alike, matching Equals.
			int iHash = obj.Type.GetHashCode() ^ obj.Id.ToUpperInvariant().GetHashCode() ^ obj.Version.ToUpperInvariant().GetHashCode();
			IModuleIdentification module = obj as IModuleIdentification;
			if (module != null)
			{
				iHash ^= module.ModuleId.ToUpperInvariant().GetHashCode();
			}
			return iHash;
		}
	}
}
