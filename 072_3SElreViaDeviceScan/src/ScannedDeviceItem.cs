/*
 * Identity, slot, converter and additional parameters of a scanned device, in the form used by the
 * obsolete scan interfaces.
 */
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// The true argument turns any use of this class into a compile error.
    /// </summary>
    [System.Obsolete("this class is not supported any more!", true)]
    [PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute]
    public class ScannedDeviceItem
    {
        public int iVendorId;
        public int iProductID;
        public int iRevision;
        public int iDeviceType;
        public string DeviceType;
        public int iSlotnumber;
        public string ConverterType;
        /// <summary>
        /// Starts as an empty list, so entries can be added without a null check.
        /// </summary>
        public List<DeviceScanAdditionalParams> AdditionalParams = new List<DeviceScanAdditionalParams>();
    }
}
