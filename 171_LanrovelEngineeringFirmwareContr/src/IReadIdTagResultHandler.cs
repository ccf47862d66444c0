/*
 * Exposes an integer hardware version and the AppDevTypeFromId string.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public interface IReadIdTagResultHandler
    {
        int HardwareVersion { get; }

        string AppDevTypeFromId { get; }
    }
}
