/*
 * This is the signature of IFirmwareDownload.ProgressLimitsChanged, which passes a min, a max and
 * a label.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Strategies
{
    public delegate void ProgressLimitsChangedEventHandler(uint min, uint max, string label);
}
