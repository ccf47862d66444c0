/*
 * Carries the password and port passed to a transfer connection's Connect call.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public interface IAuthenticationObject
    {
        string Password { get; }

        int Port { get; }
    }
}
