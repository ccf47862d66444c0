/*
 * Hides disabled devices only for device objects of identification type 68. GetMatch claims those
 * with priority 200 and returns -1 for anything else, and HideDisableDevice answers true for the
 * same test.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Ethercat
{
	#region Factory to hide disable devices
	[TypeGuid("{26F4EE71-8935-446D-8288-3375FEB80252}")]
	public class DisableDeviceFactory : IHideDeviceDisableFactory
	{
		#region IHideDeviceDisableFactory Members

		public int GetMatch(IMetaObject mo)
		{
			IDeviceObject devObj = mo.Object as IDeviceObject;
			if (mo.Object is IDeviceObject && devObj.DeviceIdentification.Type == 68)
				return 200;
			return -1;
		}

		public bool HideDisableDevice(IMetaObject mo)
		{
			IDeviceObject devObj = mo.Object as IDeviceObject;
			if (mo.Object is IDeviceObject && devObj.DeviceIdentification.Type == 68)
				return true;
			return false;
		}

		#endregion
	}
	#endregion
}
