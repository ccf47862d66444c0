/*
 * Keeps device descriptions in insertion order and answers lookups over them. GetDevice finds a
 * description by identification. It checks a dictionary of earlier hits first, then scans the list
 * with DeviceIdentificationComparer and remembers each match it finds. Vendors and
 * GetDevicesOfVendor walk the list to collect distinct vendor names or a filtered new collection.
 * The ICollection members pass straight through to the list.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	public class DeviceCollection : IDeviceCollection
	{
		/// <summary>
		/// Filled only by GetDevice after a successful scan; Add and AddRange leave it untouched.
		/// </summary>
		private readonly LDictionary<IDeviceIdentification, IDeviceDescription> _dictDevices = new LDictionary<IDeviceIdentification, IDeviceDescription>();
		private readonly LList<IDeviceDescription> _alDevices = new LList<IDeviceDescription>();
		
		#region Constructor
		
		internal DeviceCollection()
		{
		}
		
		#endregion
		
		#region Internal Methods
		
		internal void Add(IDeviceDescription device)
		{
			_alDevices.Add (device);
		}
		
		internal void AddRange(IDeviceDescription[] devices)
		{
			_alDevices.AddRange(devices);
		}
		
		internal void AddRange(DeviceCollection devices)
		{
			_alDevices.AddRange(devices._alDevices);
		}
		
		internal bool Contains (IDeviceDescription device)
		{
			return _alDevices.Contains (device);
		}
		
		internal IDeviceDescription GetDevice (IDeviceIdentification deviceId)
		{
			IDeviceDescription description;
			if (_dictDevices.TryGetValue (deviceId, out description))
				return description;
			
			foreach(IDeviceDescription dev in _alDevices)
			{
				// The first list entry that compares equal wins. Misses are not remembered, so
				// repeated lookups of an unknown identification rescan the whole list and return
				// null each time.
				if (DeviceIdentificationComparer.CompareStatic(dev.DeviceIdentification, deviceId) == 0)
				{
					_dictDevices.Add (deviceId, dev);
					return dev;
				}
			}
			return null;
		}
		
		#endregion
		
		#region IDeviceCollection Members
		
		public string[] Vendors
		{
			get
			{
				// Used as a set: devices with vendors A, B, A yield the two keys A and B.
				LDictionary<string, string> dictVendors = new LDictionary<string, string>();
				foreach (IDeviceDescription dev in this)
				{
					if (!dictVendors.ContainsKey(dev.DeviceInfo.Vendor))
						dictVendors[dev.DeviceInfo.Vendor] = dev.DeviceInfo.Vendor;
				}
				string[] vendors = new string[dictVendors.Keys.Count];
				dictVendors.Keys.CopyTo(vendors, 0);
				return vendors;
			}
		}
		
		public IDeviceCollection GetDevicesOfVendor(string stVendor)
		{
			DeviceCollection devices = new DeviceCollection();
			foreach (IDeviceDescription dev in this)
			{
				// Matches with string.Equals, so the vendor name must match exactly, including
				// case, to be included.
				if (dev.DeviceInfo.Vendor.Equals(stVendor))
					devices.Add (dev);
			}
			return devices;
		}
		
		#endregion

		#region ICollection Members

		public bool IsSynchronized
		{
			get { return false; }
		}

		public int Count
		{
			get { return _alDevices.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			(_alDevices as ICollection).CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return (_alDevices as ICollection).SyncRoot; }
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return _alDevices.GetEnumerator();
		}

		#endregion
	}
}
