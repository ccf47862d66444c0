/*
 * Catalogue filter that accepts a device description only if it equals one of the dictionary's
 * keys. The selection form installs it so the catalogue lists just those candidates.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
	class DeviceScanFilter : PELTELOR.ElreVia.DeviceObject.IDeviceCatalogueFilter
	{
		private readonly LDictionary<IDeviceDescription, string> _dictDevices;
		public DeviceScanFilter(LDictionary<IDeviceDescription, string> dictDevices)
		{
			this._dictDevices = dictDevices;
		}

		#region IDeviceCatalogueFilter Members

		/// <summary>
		/// A null device throws. Otherwise the keys are scanned linearly with the device's Equals
		/// rather than looked up by hash.
		/// </summary>
		public bool Match(IDeviceDescription device)
		{
			if (device == null)
			{
				throw new ArgumentNullException("device");
			}
			foreach (IDeviceDescription deviceDescription in this._dictDevices.Keys)
			{
				if (device.Equals(deviceDescription))
				{
					return true;
				}
			}
			return false;
		}
		#endregion
	}

}
