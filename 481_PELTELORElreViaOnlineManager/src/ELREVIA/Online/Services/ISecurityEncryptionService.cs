using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace ELREVIA.Online.Services
{
    /// <summary>
    /// Encrypts a user's password for the login to a device, in the way the device asks for (XOR with the device's
    /// challenge, or asymmetric with the public key of the device's user management).
    /// </summary>
    [ReleasedInterface]
    public interface ISecurityEncryptionService
    {
        byte[] EncryptPassword(uint cryptType, string password, byte[] nonce, string pubKey, uint challenge);
    }

    [ReleasedInterface]
    public interface ISecurityEncryptionService2 : ISecurityEncryptionService
    {
        /// <summary>As EncryptPassword; the context tells the device the password is for.</summary>
        byte[] EncryptPassword(uint cryptType, string password, byte[] nonce, string pubKey, uint challenge, EncryptionContext context);
    }

    /// <summary>What the encryption of a password depends on: the device it is sent to.</summary>
    public class EncryptionContext
    {
        public IOnlineDevice17 OnlineDevice { get; set; }
    }
}
