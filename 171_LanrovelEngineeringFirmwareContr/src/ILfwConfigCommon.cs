/*
 * Exposes one DisplayText string, which every IFirmware inherits.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public interface ILfwConfigCommon
    {
        string DisplayText { get; }
    }
}
