/*
 * Combines file, header, display-text and package information into the firmware contract that
 * IFirmware8400, IFirmware9400, IFirmwareGlobalDrive, IFirmwarei300 and IFirmwareiX00 extend. It
 * adds family names, config reading and a settable device-lock flag.
 */
using System;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    [CLSCompliant(false)]
    public interface IFirmware : ILfwFile, ILfwHeader, ILfwConfigCommon, IPackageInfo
    {
        string DeviceFamily { get; }
        string ProductFamily { get; }
        string ProductName { get; }

        string ReadConfig(string path, string fileName);

        string ReadConfigXml(string fullFileNameXmlConfig, string xmlSchema);
        
        bool UseBuildNumberForReleaseInformation { get; }

        bool ProvideStrategy(string guidKey);

        bool HasDeviceLock { get; set; }
    }
}
