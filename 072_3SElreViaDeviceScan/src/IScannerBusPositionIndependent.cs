using System;

namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Allows a device scanner to find an already configured device and return it <see cref="System.Guid"/>. The device will be activated and not newly inserted.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IScannerBusPositionIndependent
    {
        /// <summary>
        /// Returns true if the devicescanner support the identification of already configured devices independent from the configured bus position or the unique scanned id (used by the ADI scanner)
        /// </summary>
        bool BusPositionIndependent { get; }

        /// <summary>
        /// Identifies the device in the current project. Returns System.Guid.Empty if the device could not be identified
        /// </summary>
        /// <param name="scannerDeviceItem">The scanned device</param>
        /// <param name="nProjectHandle">The project handle</param>
        /// <param name="MatchingObjectGuids">A list of machting configuration objects (identified by vendor and product id)</param>
        /// <returns>Returns the identified device or System.Guid.Empty</returns>
        Guid FindMatchingDevice(ScannerDeviceItem scannerDeviceItem, int nProjectHandle, Guid[] MatchingObjectGuids);

        /// <summary>
        /// Compares the parameter data meaning equality of scanned and configured parameter (the configured parameter value may be constant or initializers)
        /// </summary>
        /// <param name="parameter">One (scanned) parameter to test</param>
        /// <param name="nProjectHandle">The project handle</param>
        /// <param name="ConfigObjectGuid">The configured device object</param>
        /// <returns>Returns true if the scanned and the configured parameter are meaning equality</returns>
        bool GetParameterEquality(DeviceScanAdditionalParameters parameter, int nProjectHandle, Guid ConfigObjectGuid);
    }
}
