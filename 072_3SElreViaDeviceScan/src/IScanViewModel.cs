using System;
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// UI interface to access the devicescanner's results
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IScanViewModel
    {
        /// <summary>
        /// Notifies a change in the list of discovered devices
        /// </summary>
        event ScanViewEventHandler ScannedDevicesChanged;
        /// <summary>
        /// Notifies a change in the selection
        /// </summary>
        event ScanViewEventHandler SelectedScannedDevicesChanged;
        
        /// <summary>
        /// The result of the device scanning process
        /// </summary>
        List<ScannerDeviceItem> ScannedDevices { get; }
        /// <summary>
        /// The selected devices of the scanned devices
        /// </summary>
        List<ScannerDeviceItem> SelectedScannedDevices { get; }
    }

    /// <summary>
    /// Adds the ability to identify subsequent scan dependencies eg for multi drops
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IScanViewModel2 : IScanViewModel
    {
        /// <summary>
        /// Raised when the selected configured device changes, for example when identification
        /// finds a multidrop configuration.
        /// </summary>
        event ScanViewEventHandler SelectedConfiguredDeviceChanged;
        /// <summary>
        /// Guid of the configured device currently selected in the project tree.
        /// </summary>
        Guid SelectedConfiguredDevice { get; }
     }
}
