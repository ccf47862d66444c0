/*
 * Plain holder of two public flags, stored per additional scan parameter in
 * ScannedDevice.AdditionalInfo.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan.Resources;

namespace PELTELOR.ElreVia.DeviceScan
{
	public class DeviceScanAdditionalInfo
	{
		public bool bEdited;
		public bool bValueEqualToConfig;

		public DeviceScanAdditionalInfo()
		{
		}
	}
}
