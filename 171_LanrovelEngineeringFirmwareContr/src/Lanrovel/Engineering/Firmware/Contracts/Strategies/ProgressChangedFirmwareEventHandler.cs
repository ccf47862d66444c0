/*
 * This is the signature of IFirmwareDownload.ProgressChanged, which passes two unsigned values,
 * progress and progressSingle.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Strategies
{
    public delegate void ProgressChangedFirmwareEventHandler(uint progress, uint progressSingle);
}
