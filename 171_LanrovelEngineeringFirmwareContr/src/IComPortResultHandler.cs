/*
 * Exposes a single byte Value together with a boolean Result, both read-only.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public interface IComPortResultHandler
    {
        byte Value { get; }

        bool Result { get; }
    }
}
