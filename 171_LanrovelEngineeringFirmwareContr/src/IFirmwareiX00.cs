/*
 * Adds external binary files, controller-download support, an IxSubType and a hardware platform
 * string to the common firmware contract.
 */
using System;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    [CLSCompliant(false)] 
    public interface IFirmwareiX00 : IFirmware, ILfwFile, ILfwHeader, ILfwConfigCommon, IPackageInfo, IExternalBin, IDownloadToController
    {
        IxSubType SubType { get; }

        string HwPlatform { get; }
    }
}
