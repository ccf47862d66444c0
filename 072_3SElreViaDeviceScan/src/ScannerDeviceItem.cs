using System.Collections.Generic;

namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Item type returned by gateways, result providers and the view model, and passed to the
    /// dialog service and factories.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute]
	public class ScannerDeviceItem
	{
		/// <summary>
		/// The hardware vendor ID of the scanned device.
		/// </summary>
		public int iVendorId;
		/// <summary>
		/// The product ID of the scanned device.
		/// </summary>
		public int iProductID;
		/// <summary>
		/// The revision number of the scanned device.
		/// </summary>
		public int iRevision;
		/// <summary>
		/// The device type of the scanned device.
		/// </summary>
		public int iDeviceType;
		/// <summary>
		/// The device name of the scanned device.
		/// </summary>
		public string DeviceType;
		/// <summary>
		/// The position of a terminal in a modular device.
		/// </summary>
		public int iSlotnumber;
		/// <summary>
		/// An optional device description converter of the device description of the scanned device.
		/// </summary>
		public string ConverterType;

		/// <summary>
		/// Starts as an empty list rather than null, so scanners can add entries directly and
		/// readers can iterate an item that has no extra parameters.
		/// </summary>
		public List<DeviceScanAdditionalParameters> AdditionalParams = new List<DeviceScanAdditionalParameters>();
	}
}
