/*
 * Encrypts and authenticates text with the rotating keys from WebHost.Keys, and reverses it.
 * Encrypt outputs Base64 of a random 16-byte IV, the AES-CBC ciphertext and a 32-byte HMAC-SHA256
 * tag over both. Decrypt checks that tag before decrypting. It tries the current key set first
 * and, on a CryptographicException, the previous one, so data sealed just before a key rotation
 * still opens.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd.Security
{
    public class DataCryptor
    {
        public static string Encrypt(string payload)
        {
            using (Aes aes = Aes.Create())
            {
                byte[] macKey;
                var idGenerator = WebHost.Keys;
                KeySet keyset = idGenerator.KeySet;
                // Locking the fetched instance holds off a rotation that is building its successor
                // from this same instance, so key and MAC key come from one generation.
                lock(keyset)
                {
                    aes.Key = keyset.SecretKey;
                    // The period's secret IV keys the MAC; each message gets its own random IV.
                    macKey = keyset.SecretIV;
                }

                aes.GenerateIV();

                byte[] encryptedPayload;

                using (var encryptor = aes.CreateEncryptor(aes.Key, aes.IV))
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        // The plain IV leads the output so Decrypt can take it back from the first
                        // 16 bytes.
                        memoryStream.Write(aes.IV, 0, aes.IV.Length);

                        using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            using (var streamWriter = new StreamWriter(cryptoStream))
                            {
                                streamWriter.Write(payload);
                            }

                            // Disposing the writer closes the crypto stream, which writes the
                            // final padded block before the bytes are copied out.
                            encryptedPayload = memoryStream.ToArray();
                        }
                    }
                }

                using (var hmac = new HMACSHA256(macKey))
                {
                    return Convert.ToBase64String(encryptedPayload.Concat(hmac.ComputeHash(encryptedPayload)).ToArray());
                }
            }
        }

        public static string Decrypt(string payload)
        {
            var idGenerator = WebHost.Keys;

            KeySet keyset = idGenerator.KeySet;
            lock(keyset)
            {
                try
                {
                    return Decrypt(payload, keyset.SecretKey, keyset.SecretIV);
                }
                catch (CryptographicException)
                {
                    // A failure in this retry is outside the sibling catch below and reaches the
                    // caller.
                    return Decrypt(payload, keyset.SecretKeyBeforeChange, keyset.SecretIVBeforeChange);
                }
                catch (Exception)
                {
                }
            }

            // Reached when a non-cryptographic error, such as invalid Base64, is caught.
            return null;
        }

        private static string Decrypt(string payload, byte[] key, byte[] macKey)
        {
            // Null or empty input comes back unchanged, with no key check.
            if (string.IsNullOrEmpty(payload))
            {
                return payload;
            }

            using (Aes aes = Aes.Create())
            {
                byte[] encryptedPayload = Convert.FromBase64String(payload);
                int macStart = encryptedPayload.Length - 32;

                // A decoded length below 48 bytes cannot hold IV plus tag. Example: 80 bytes gives
                // macStart 48, so bytes 16 to 47 are ciphertext and bytes 48 to 79 the tag.
                if (macStart < 16)
                    throw new CryptographicException();

                using (var hmac = new HMACSHA256(macKey))
                {
                    byte[] mac = hmac.ComputeHash(encryptedPayload, 0, macStart);
                    int difference = 0;
                    // Every byte is compared with no early exit, so the check takes the same time
                    // wherever a mismatch lies.
                    for (int i = 0; i < mac.Length; i++)
                        difference |= mac[i] ^ encryptedPayload[macStart + i];

                    if (difference != 0)
                        throw new CryptographicException();
                }

                aes.Key = key;
                aes.IV = encryptedPayload.Take(16).ToArray();

                using (var decryptor = aes.CreateDecryptor(aes.Key, aes.IV))
                {
                    using (var memoryStream = new MemoryStream(encryptedPayload, 16, macStart - 16))
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader reader = new StreamReader(cryptoStream))
                            {
                                try
                                {
                                    return reader.ReadToEnd();
                                }
                                catch (IOException)
                                {
                                    // An IOException while reading the plaintext yields null
                                    // rather than an exception.
                                    return null;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
