/*
 * Encrypts and decrypts strings with a password. The text is taken as UTF-16 bytes, a 32-byte key
 * and a 16-byte IV are derived from the password with PasswordDeriveBytes, and Rijndael with its
 * default settings does the work, with the ciphertext carried as Base64. The string overloads
 * handle encoding and key derivation and pass raw bytes to the private byte overloads. Any
 * exception, and any null or empty input, yields an empty string.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.FileCommands
{
    internal static class Encryption
    {
        private static byte[] EncryptString(byte[] clearText, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms,alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearText, 0, clearText.Length);
            // Closing flushes the final padded block into ms; reading ms before this would lose
            // the tail of the output.
            cs.Close();
            byte[] encryptedData = ms.ToArray();
            return encryptedData;
        }

        internal static string EncryptString(string clearText, string Password)
        {
            if (String.IsNullOrEmpty(clearText))
                return String.Empty;

            try
            {
                byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password,
                    new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                        0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

                // Key and IV come from consecutive GetBytes calls on one instance, so the IV
                // continues the derived byte stream; decryption must ask for 32 then 16 bytes in
                // the same order to get the same pair.
                byte[] encryptedData = EncryptString(clearBytes,
                    pdb.GetBytes(32), pdb.GetBytes(16));
                return Convert.ToBase64String(encryptedData);
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        private static byte[] DecryptString(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms,
                alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
            byte[] decryptedData = ms.ToArray();
            return decryptedData;
        }

        internal static string DecryptString(string cipherText, string Password)
        {
            if (String.IsNullOrEmpty(cipherText))
                return String.Empty;

            try
            {
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password,
                    new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                        0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
                byte[] decryptedData = DecryptString(cipherBytes,
                    pdb.GetBytes(32), pdb.GetBytes(16));
                return System.Text.Encoding.Unicode.GetString(decryptedData);
            }
            catch (Exception)
            {
                // A wrong password usually shows up as a padding error when the stream is closed,
                // so it ends here and looks the same to the caller as empty input.
                return String.Empty;
            }
        }
    }
}
