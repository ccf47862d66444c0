/*
 * Turns a password into a Base64 string and back. Encrypt writes a 16-byte salt, the IV and the
 * AES cipher text, in that order, and Decrypt reads the same layout. Both get the same key from
 * CreateAes by passing it the salt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lanrovel.Implementations.DeviceApplicationBuilder
{
    /// <summary>
    /// Encrypts the connection password stored in a device application, and decrypts it again:
    /// AES with a key derived from the builder's pass phrase and a random salt, which is written
    /// before the initialization vector and the cipher text (Base64).
    /// </summary>
    internal class PasswordProvider
    {
        private const string PassPhrase = "Lanrovel.Implementations.DeviceApplicationBuilder";
        private const int SaltLength = 16;

        public string Encrypt(string value)
        {
            // Null and empty values pass through unchanged, and Decrypt does the same, so the
            // round trip keeps them.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // A new salt is made on each call, so encrypting the same password twice gives
            // different strings.
            byte[] salt = new byte[SaltLength];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            using (Aes aes = CreateAes(salt))
            using (var output = new MemoryStream())
            {
                aes.GenerateIV();
                // The salt goes first and the IV second; Decrypt reads both back at these fixed
                // offsets.
                output.Write(salt, 0, salt.Length);
                output.Write(aes.IV, 0, aes.IV.Length);
                using (var cryptoStream = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(value);
                    cryptoStream.Write(plain, 0, plain.Length);
                }

                // This runs after the CryptoStream is disposed, so the final padded block is
                // already in the output.
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public string Decrypt(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // Input that is not Base64 throws FormatException, and data shorter than the salt and
            // IV makes the copies throw.
            byte[] data = Convert.FromBase64String(value);
            byte[] salt = new byte[SaltLength];
            Array.Copy(data, salt, SaltLength);
            using (Aes aes = CreateAes(salt))
            {
                // With a block size of 128 bits the IV is 16 bytes, so the cipher text starts at
                // offset 32.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, SaltLength, iv, 0, iv.Length);
                aes.IV = iv;
                int offset = SaltLength + iv.Length;
                using (var input = new MemoryStream(data, offset, data.Length - offset))
                using (var cryptoStream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(cryptoStream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        private static Aes CreateAes(byte[] salt)
        {
            Aes aes = Aes.Create();
            using (var keyDerivation = new Rfc2898DeriveBytes(PassPhrase, salt, 1000))
            {
                // The 32 derived bytes give AES a 256-bit key.
                aes.Key = keyDerivation.GetBytes(32);
            }

            return aes;
        }
    }
}
