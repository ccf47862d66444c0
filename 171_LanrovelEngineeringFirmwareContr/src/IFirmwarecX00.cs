using System;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    /// <summary>
    /// Firmware of the cX00 controllers: a package with its firmware in external files.
    /// </summary>
    [CLSCompliant(false)]
    public interface IFirmwarecX00 : IFirmware, IExternalBin
    {
    }
}
