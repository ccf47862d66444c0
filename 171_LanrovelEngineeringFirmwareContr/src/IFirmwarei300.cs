/*
 * Combines the common firmware contract with the 8400 boot protocol, multi-controller handling and
 * controller-download support. It adds settings for device checks, external-flash erase, the
 * EEPROM store file and option-unit boot-loader versions.
 */
using System;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    [CLSCompliant(false)] 
    public interface IFirmwarei300 : IFirmware, ILfwFile, ILfwHeader, ILfwConfigCommon, IPackageInfo,
                                     IBootProtocol8400, IMultipleControllerHandling, IDownloadToController
    {
        string FirmwareType { get; }

        bool DoFirmwareDeviceCheck { get; set; }

        bool EraseExternalFlash { get; set; }

        string StoreEepromFile { get; set; }

        bool CheckOptionUnitBootLoaderVersion { get; }

        string BootLoaderOptionUnitIdentMinVersion { get; set; }

        bool SupportsOnboardUsbDownload { get; set; }

    }
}
