using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;

namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Interface used by scanner tree methods
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IScannedDevice
    {
        /// <summary>
        /// The device type name of the scanned device (first line in device tree)
        /// </summary>
        string DeviceTypeName { get; set; }
        /// <summary>
        /// The device ID of the scanned device (second line in device tree)
        /// </summary>
        string DeviceID { get; set; }
        /// <summary>
        /// The device type of the scanned device (part of the device ID)
        /// </summary>
        int DeviceType { get; set; }
        /// <summary>
        /// The DeviceError Flag of the scanned device
        /// </summary>
        bool DeviceError { get; set; }
        /// <summary>
        /// The Slotnumber of the scanned device. This information may be needed for adding a new terminal into an existing node as the ADIs scanner does.
        /// </summary>
        int Slotnumber { get; set; }
        /// <summary>
        /// The Source connector identification for disambiguation when more than one connector with the same id exist (eg ExpansionModule in CX); 0 if not needed
        /// </summary>
        int ExplicitConnectorID { get; set; }
        /// <summary>
        /// VendorId, ProductID and Revision are read-only here, so they are fixed when the scanned
        /// device is created; the setters elsewhere in this interface do not cover them.
        /// </summary>
        int VendorId { get; }
        int ProductID { get;}
        int Revision { get; }
        /// <summary>
        /// This property is the device name to be displayed in the configuration editor tree.
        /// </summary>
        string DeviceName { get; set; }
        /// <summary>
        /// The Index of the scanned device in the list of all scanned devices. This will be automatically set by the scan dialog.
        /// </summary>
        int Index { get; set; }
        /// <summary>
        /// Not used yet -> subDevices
        /// </summary>
        /// <param name="subDevice"></param>
        void AddSubDevice(IScannedDevice subDevice);
        /// <summary>
        /// Cached devicedescription used by the scanner dialog (= first string of devicedescriton.ToString()).
        /// </summary>
        IDeviceDescription DevDesc { get; }
        /// <summary>
        /// Settable, unlike DevDesc; any device descriptions found are added through
        /// AddMultiDevDesc.
        /// </summary>
        IDeviceIdentification DevIdentification { get; set; }
        /// <summary>
        /// Exposed without a setter; callers change the contents of the list rather than replacing
        /// it.
        /// </summary>
        List<DeviceScanAdditionalParameters> AdditionalParams { get; }

        /// <summary>
        /// If the scanner found more multiple device descriptions use this method to set
        /// them to the scanneditem. Don't use the DevDesc property for this!
        /// If a deviceitem has other devices as parameters the devicescanner will
        /// use the first one in the list as subnode.
        /// </summary>
        /// <param name="liDevsDesc"></param>
        void AddMultiDevDesc(List<IDeviceDescription> liDevsDesc);

        /// <summary>
        /// Appends [0-n] to the <paramref>stBase</paramref> string in order to make it an identifier not equal to existing others in the same folder(=parent node)
        /// </summary>
        /// <param name="stBase"></param>
        /// <returns></returns>
        string BuildIecIdentifier(string stBase);
    }
}
