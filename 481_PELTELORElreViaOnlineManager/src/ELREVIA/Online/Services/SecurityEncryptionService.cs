/*
 * Turns a login password into the bytes sent to a runtime, choosing between two schemes by the
 * numeric crypt type. The XOR scheme mixes the password with a fixed key string and the runtime's
 * challenge number. The asymmetric scheme builds a fixed 60-byte buffer from the password, XORs it
 * with the runtime's nonce and encrypts it with RSA-OAEP (SHA-256) under the given public key. The
 * optional context only chooses how password characters become bytes in the asymmetric scheme.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineManager;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ELREVIA.Online.Services
{
    /// <summary>
    /// This class encrypts the password for login.
    /// </summary>
    [TypeGuid("{6D2476EE-0586-4379-902B-BC3485492DF1}")]
    public class SecurityEncryptionService : ISecurityEncryptionService2
    {
        // since version 3.5.18.30 runtime and elrevia support Unicode-8 passwords with up to 60 bytes
        private static readonly Version VERSION_WITH_UTF8_SUPPORT = new Version("3.5.18.30");

        /// <summary>
        /// Fixed plaintext size for the asymmetric scheme, so every RSA input is exactly 60 bytes
        /// whatever the password length.
        /// </summary>
        private const int MAX_PASSWORD_BYTES = 60;

        /// <summary>
        /// encrypt the password
        /// </summary>
        /// <param name="cryptType">enum CryptType (XOR / ASYMMETRIC)</param>
        /// <param name="nonce">nonce from runtime</param>
        /// <param name="pubKey">pubKey from user management</param>
        /// <param name="challenge">challenge number from runtime</param>
        public byte[] EncryptPassword(uint cryptType, string password, byte[] nonce, string pubKey, uint challenge)
        {
            // A null context makes the asymmetric scheme convert the password one character per
            // byte.
            return EncryptPassword(cryptType, password, nonce, pubKey, challenge, null);
        }

        /// <summary>
        /// encrypt the password
        /// </summary>
        /// <param name="cryptType">enum CryptType (XOR / ASYMMETRIC)</param>
        /// <param name="nonce">nonce from runtime</param>
        /// <param name="pubKey">pubKey from user management</param>
        /// <param name="challenge">challenge number from runtime</param>
        /// <param name="context">context about device, platform and version ...</param>
        public byte[] EncryptPassword(uint cryptType, string password, byte[] nonce, string pubKey, uint challenge, EncryptionContext context)
        {
            // Any value other than XOR or ASYMMETRIC throws NotImplementedException.
            switch ((CryptType)cryptType)
            {
                case CryptType.XOR: return EncryptPasswordXOR(password, challenge);
                case CryptType.ASYMMETRIC: return this.EncryptPasswordRSA(password, nonce, pubKey, context);
                default:
                    throw new NotImplementedException("Not supported CryptType");
            }
        }

        private byte[] EncryptPasswordXOR(string password, uint challenge)
        {
            int i;
            int call_Key_index = 0;
            int challenge_index = 0;

            // Key characters are used cyclically, restarting at the first one after the last.
            char[] call_Key = "CALL_KEY_PLACEHOLDER".ToCharArray();

            char[] password_buffer = password.ToCharArray();
            // The extra slot leaves room for a terminating zero. Example: a 5-character password
            // gives 6, raised to the 32-byte minimum; 40 characters gives 41, padded up to 44.
            uint encrypted_length = (uint)password_buffer.Length + 1;
            if (encrypted_length < 32)
            {
                encrypted_length = 32;
            }

            if (encrypted_length % 4 != 0)
            {
                encrypted_length += 4 - encrypted_length % 4;
            }

            byte[] password_encrypted = new byte[encrypted_length];
            char[] challenge_buffer = new char[4];

            challenge_buffer[0] = (char)(challenge & 0x000000FF);
            challenge_buffer[1] = (char)((challenge << 8) & 0x0000FF00);
            challenge_buffer[2] = (char)((challenge << 16) & 0x00FF0000);
            challenge_buffer[3] = (char)((challenge << 24) & 0xFF000000);

            // Positions past the end of the password are filled by encrypting a zero character, so
            // the padding still carries key and challenge bytes.
            for (i = 0; i < encrypted_length; i++)
            {
                char call_key_char = call_Key[call_Key_index];
                char password_buffer_char = '\0';
                if (i < password_buffer.Length)
                {
                    password_buffer_char = password_buffer[i];
                }
                // The cast to byte keeps only the low eight bits of the XOR result.
                password_encrypted[i] = (byte)(password_buffer_char ^ (call_key_char + challenge_buffer[challenge_index]));
                call_Key_index++;
                if (call_Key_index == call_Key.Length)
                {
                    call_Key_index = 0;
                }
                challenge_index++;
                // The challenge slots repeat every four bytes, independently of the key cycle.
                if (challenge_index == 4)
                {
                    challenge_index = 0;
                }
            }

            return password_encrypted;
        }

        private byte[] EncryptPasswordRSA(string password, byte[] nonceBytes, string pubKey, EncryptionContext context)
        {
            byte[] passwordEncrypted = new byte[0];

            byte[] passwordBytes = EncryptPasswordRSA_GetBytes(password, context);

            // Only the first min(nonce, 60) bytes are masked; if the nonce is longer, its extra
            // bytes are ignored.
            for (int i = 0; i < Math.Min(nonceBytes.Length, passwordBytes.Length); i++)
            {
                passwordBytes[i] = (byte)(passwordBytes[i] ^ nonceBytes[i]);
            }

            try
            {
                using (RSACng rsaProvider = new RSACng())
                {
                    RSAParameters RSAKeyInfo = new CryptoHelperService().GetParamsForPublicKey(pubKey);
                    rsaProvider.ImportParameters(RSAKeyInfo);
                    passwordEncrypted = rsaProvider.Encrypt(passwordBytes, RSAEncryptionPadding.OaepSHA256);
                }
            }
            catch (Exception E)
            {
                throw E;
            }

            return passwordEncrypted;
        }

        private static byte[] EncryptPasswordRSA_GetBytes(string password, EncryptionContext context)
        {
            byte[] passwordBytes = new byte[MAX_PASSWORD_BYTES];

            // The per-character path is used when there is no context, no device, or a runtime
            // older than the UTF-8 version; each character keeps only its low byte.
            if (context == null || context.OnlineDevice == null || context.OnlineDevice.RuntimeSystemVersion < VERSION_WITH_UTF8_SUPPORT)
            {
                for (int i = 0; i < password.Length; i++)
                {
                    passwordBytes[i] = (byte)password.ElementAt(i);
                }
            }
            else
            {
                byte[] pwdUtf8 = Encoding.UTF8.GetBytes(password);
                // At least one zero byte must stay after the UTF-8 password, so 60 or more encoded
                // bytes are rejected; a character such as 'é' counts as two bytes.
                if (pwdUtf8.Length >= MAX_PASSWORD_BYTES)
                {
                    throw new ArgumentException(Strings.Error_PwdTooLong);
                }
                Array.Copy(pwdUtf8, passwordBytes, pwdUtf8.Length);
            }
            return passwordBytes;
        }
    }
}
