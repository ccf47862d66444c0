/*
 * Password and PrivateKey are aliases of 1 and 2, so ToString on either value may return either
 * name.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public enum SftpAuthenticationType
    {
        None = 0,
        UserPassword = 1,
        PrivateKeyPassphrase = 2,

        // Names the firmware loader (604) uses.
        Password = UserPassword,
        PrivateKey = PrivateKeyPassphrase
    }
}
