using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Model;

namespace Lanrovel.Engineering.Firmware.Contracts.Strategies
{
    /// <summary>
    /// Performs one firmware download; dispose it to release the communication.
    /// </summary>
    [Strategy]
    public interface IFirmwareDownload : IDisposable
    {
        /// <summary>
        /// Cannot download e.g. microSD
        /// </summary>
        bool UsesBootLoaderCommunication { get; }

        /// <summary>
        /// Raised before ProgressChanged values fall in a new range.
        /// </summary>
        event ProgressLimitsChangedEventHandler ProgressLimitsChanged;

        event ProgressChangedFirmwareEventHandler ProgressChanged;

        /// <summary>
        /// Raised for each status message; Message holds the latest.
        /// </summary>
        event NewMessageEventHandler NewMsg;

        /// <summary>
        /// Returns the 1% progress values
        /// </summary>
        uint DownloadProgress { get; }

        IMessageHandler Message { get; }
        /// <summary>
        /// Preload: NO_TIMEOUT, 
        /// </summary>
        bool Download(IFirmware firmware, Dictionary<string, int> timeouts, Credentials credentials = null);

        /// <summary>
        /// Error code of the last failed operation.
        /// </summary>
        int LastError { get; }

        /// <summary>
        /// Shouts down the communication, sets communication dependent devices to normal mode
        /// </summary>
        bool Disconnect();
    }

    #region Download connect interfaces for download types

    /// <summary>
    /// Typically values from P0720-01.
    /// Can be modified if the com kommunikation is not yet established but after connect they are useless/wrong
    /// </summary>
    public interface IFirmwareDownloadConnect8400
    {
        /// <summary>
        /// serialNumber identifies the device to connect to; returns false when no connection is
        /// made.
        /// </summary>
        bool Connect(string serialNumber);
    }

    /// <summary>
    /// serialNumber (MAC-Address from ethernetbox where the controller is connected to), predefined Controller Single HW type, 
    /// additionalFirmware (in most cases two Firmwares), isOtherDevice (serial number test device and selected controller device type)
    /// </summary>
    public interface IFirmwareDownloadConnect9400
    {
        /// <summary>
        /// additionalFirmware lists further firmware sent along with the main file.
        /// </summary>
        bool Connect(string serialNumber, HwVersion9400 predefinedHwVersion9400, IList<IFirmware9400> additionalFirmware);
    }

    /// <summary>
    /// serialNumber (:),
    /// </summary>
    public interface IFirmwareDownloadConnectGlobalDrive
    {
        /// <summary>
        /// Bootstrap and transfer baud rates are passed separately because the rate changes after
        /// bootstrap.
        /// </summary>
        bool Connect(string serialNumber, int baudRateBootsTrap, int baudRateTransfer, string downloadModuleNumber, bool setBootstrapByDtr);
    }

    /// <summary>
    /// INPLANT: the nature of the named function IFirmwareDownloadConnectUsb requires a sudo way to invoke the download and respectively 
    /// copy the required files. One does not care whether there is some USB drive or a sdk card etc., but about the target storage media 
    /// is external.
    /// serialNumber (SN of device). storePath useage can argued
    /// </summary>
    public interface IFirmwareDownloadConnectRemovableMediaData
    {
        /// <summary>
        /// decide whether the download is performend to an REMOVABLE device or is a copy procedure, i.e. no remove device(usb, sd, microsd, ...)
        /// </summary>
        bool Connect(IFirmware firmware, System.IO.DirectoryInfo destination, string storePath, bool isRemovableMedia, bool copyToArchive);
    }

    /// <summary>
    /// Used to connect to the linux device, e.g. i550 Module or iX00 to give commands for firmware download
    /// </summary>
    public interface IFirmwareDownloadTransferConnect
    {
        /// <summary>
        /// Result carries connection details keyed by ConnectionResultType.
        /// </summary>
        IResult<IDictionary<ConnectionResultType, object>> Connect(string communicationType, string ipAddress, string path, string user, IAuthenticationObject authenticationObject, ReadOnlyCollection<byte> additionalData);
    }
    #endregion
}
