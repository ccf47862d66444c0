using System;
using Lanrovel.Engineering.Strings;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    /// <summary>
    /// The constructor picks the mode: a key and passphrase with a port, or a password alone. The
    /// password constructor leaves Port at 0 and the key fields null.
    /// </summary>
    public class SFftpAuthentication : IAuthenticationObject
    {
        public const string PrivateKeyValue = "<PUTTY_PRIVATE_KEY_PLACEHOLDER>";

        public const string PrivateKeyValueRsa = "<RSA_PRIVATE_KEY_PLACEHOLDER>";

        #region Instance Management

        public SftpAuthenticationType Type { get; set; }
        /// <summary>
        /// Private key in puTTY format. This is not part of the Serialisation as the 
        /// key will be written into a file.
        /// </summary>
        public string PrivateKey { get; set; }

        /// <summary>
        /// Passphrase which unlocks the private key
        /// </summary>
        public string Passphrase { get; set; }

        /// <summary>
        /// Password to access the device as alternativ to the 
        /// private key/passphrase combination
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Port on which the Server is listening
        /// </summary>
        public int Port { get; set; }

        public SFftpAuthentication(int port, string privateKey, string passphrase)
        {
            Type = SftpAuthenticationType.PrivateKeyPassphrase;
            PrivateKey = privateKey;
            Passphrase = passphrase;
            Port = port;
        }

        public SFftpAuthentication(string password)
        {
            Type = SftpAuthenticationType.UserPassword;
            Password = password;
        }
        
        #endregion
        /// <summary>
        /// Password part of the authentication
        /// </summary>
        public string AuthenticationPassword
        {
            // Key mode returns empty even if Password was assigned later, so only UserPassword
            // mode exposes the password.
            get {  return this.Type == SftpAuthenticationType.UserPassword ? Password : String.Empty; }
        }
        
        /// <summary>
        /// This field is static and writable, so any change is seen by every instance.
        /// </summary>
        public static string PassphraseValue = Text.Sftp;
    }
}
