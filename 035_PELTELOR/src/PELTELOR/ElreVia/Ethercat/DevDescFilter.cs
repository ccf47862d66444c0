/*
 * Caches repository device descriptions of identification type 65, 68, 162 or 163, plus a set of
 * their hash codes for quick membership tests. Each property rebuilds the cache through
 * CollectSlaves when its collection is empty, and repository events for those types clear both
 * collections, so the next read rescans.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Ethercat
{
	internal class DevDescFilter
	{
		static LList<IDeviceDescription> _liList = new LList<IDeviceDescription>();
		static bool _bEventSet = false;
		static LHashSet<int> _liDevDescHashes = new LHashSet<int>();

		/// <summary>
		/// Clearing is enough here, since each property rescans when its collection is empty.
		/// </summary>
		public static void DeviceRepository_DescriptionChanged(object sender, DeviceRepositoryEventArgs e)
		{
			if (e.DeviceIdentification.Type == 65 || e.DeviceIdentification.Type == 68 || e.DeviceIdentification.Type == 162 || e.DeviceIdentification.Type == 163)
			{
				_liList.Clear();
				_liDevDescHashes.Clear();
			}
		}

		internal static void CollectSlaves()
		{
			// The flag makes the three handlers subscribe only once, however often the cache is
			// rebuilt.
			if (!_bEventSet)
			{
				_bEventSet = true;
				APEnvironment.DeviceRepository.DescriptionInstalled += new DescriptionEventHandler(DeviceRepository_DescriptionChanged);
				APEnvironment.DeviceRepository.DescriptionUninstalled += new DescriptionEventHandler(DeviceRepository_DescriptionChanged);
				APEnvironment.DeviceRepository.DescriptionUpdated += new DescriptionEventHandler(DeviceRepository_DescriptionChanged);
			}
			_liDevDescHashes.Clear();
			_liList.Clear();
			foreach (IDeviceDescription devDesc in APEnvironment.DeviceRepository.GetAllDevices())
			{
				switch (devDesc.DeviceIdentification.Type)
				{
					case 65:
					case 68:
					case 162:
					case 163:
						_liDevDescHashes.Add(devDesc.GetHashCode());
						_liList.Add(devDesc);
						break;
				}
			}
			for (int i = 0; i < _liList.Count; i++)
			{
				IDeviceIdentification di = _liList[i].DeviceIdentification;
				if (di.Type == 65)
				{
					string rev = di.Version;
					// A type 65 version shorter than REVISIONSTART plus eight characters is padded
					// with leading zeros, e.g. prefix plus 1A becomes prefix plus 0000001A; if an
					// entry with the same type and id has that padded version, the short entry is
					// dropped.
					if (rev.Length < ETCConstants.REVISIONSTART.Length + 8 && rev.StartsWith(ETCConstants.REVISIONSTART))
					{
						string r = rev.Substring(ETCConstants.REVISIONSTART.Length);
						r = ETCConstants.REVISIONSTART + r.PadLeft(8, '0');
						for (int j = 0; j < _liList.Count; j++)
						{
							IDeviceIdentification di2 = _liList[j].DeviceIdentification;
							if (di2.Type == di.Type && di2.Id == di.Id && di2.Version == r)
							{
								_liDevDescHashes.Remove(_liList[i].GetHashCode());
								_liList.RemoveAt(i);
								// Stepping back keeps the entry that shifted into slot i from
								// being skipped.
								i--;
								break;
							}
						}
					}
				}
			}
		}

		internal static LHashSet<int> EthercatSlavesHashes
		{
			get
			{
				// If no description matches, the set stays empty and every read triggers a full
				// rescan.
				if (_liDevDescHashes.Count == 0)
					CollectSlaves();
				return _liDevDescHashes;
			}
		}

		internal static LList<IDeviceDescription> EthercatSlaves
		{
			get
			{
				if (_liList.Count == 0)
					CollectSlaves();
				return _liList;
			}
		}
	}
}
