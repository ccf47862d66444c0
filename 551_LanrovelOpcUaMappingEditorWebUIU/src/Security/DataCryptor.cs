using System;
using System.IO;
using System.Security.Cryptography;

namespace Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd.Security
{
    public class DataCryptor
    {
        public static string Encrypt(string payload)
        {
            using (Aes aes = Aes.Create())
            {
                var idGenerator = WebHost.Keys;
                KeySet keyset = idGenerator.KeySet;
                lock(keyset)
                {
                    aes.Key = keyset.SecretKey;
                    aes.IV = keyset.SecretIV;
                }

                byte[] encryptedPayload;

                using (var encryptor = aes.CreateEncryptor(aes.Key, aes.IV))
                {
                    using (var memoryStream = new MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            using (var streamWriter = new StreamWriter(cryptoStream))
                            {
                                streamWriter.Write(payload);
                            }

                            encryptedPayload = memoryStream.ToArray();
                        }
                    }
                }

                return Convert.ToBase64String(encryptedPayload);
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
                    return Decrypt(payload, keyset.SecretKeyBeforeChange, keyset.SecretIVBeforeChange);
                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        private static string Decrypt(string payload, byte[] key, byte[] iv)
        {
            if (string.IsNullOrEmpty(payload))
            {
                return payload;
            }

            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.IV = iv;

                byte[] encryptedPayload = Convert.FromBase64String(payload);

                using (var decryptor = aes.CreateDecryptor(aes.Key, aes.IV))
                {
                    using (var memoryStream = new MemoryStream(encryptedPayload))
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
