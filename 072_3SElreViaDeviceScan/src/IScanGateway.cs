/*
 * Gateway built on ScannedDeviceItem that scans from a root device and then identifies or
 * nominates one scanned device.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;

namespace _3S.ElreVia.DeviceScan
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    [System.Obsolete("this interface is not supported any more!", true)]
	public interface IScanGateway
	{
		List<ScannedDeviceItem> ScanForDevices(IDeviceObject rootdevice);

		void IdentifyDevice(IDeviceObject rootdevice, ScannedDeviceItem scandevice, bool bIdentifyOn);

		void NominateDevice(IDeviceObject rootdevice, ScannedDeviceItem scandevice);
	}
}
