/*
 * Turns strings into Base64 ciphertext with Rijndael and back, deriving key and IV from a password
 * plus the shared salt. The string methods convert text to UTF-16 bytes, derive the parameters and
 * pass the data through a private byte-level helper that writes it through a CryptoStream into
 * memory. Both string methods return an empty string for empty input and for any failure, so
 * callers cannot tell the two apart.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ELREVIA.WebBrowserIntegration
{
    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/system.security.cryptography.rijndael.aspx
    /// </summary>
    static class Encryption
    {
        #region Encrypt

        static byte[] EncryptString(byte[] clearText, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearText, 0, clearText.Length);
            // Closing the CryptoStream flushes the final padded block into the MemoryStream;
            // reading before this would lose that block, and ToArray still works on the closed
            // MemoryStream.
            cs.Close();
            
            return ms.ToArray();
        }

        internal static string EncryptString(string clearText, string Password)
        {
            if (string.IsNullOrEmpty(clearText))
                return string.Empty;

            try
            {
                byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, WhiteStuff.HASH_SALT);
                // The first 32 bytes become the 256-bit key and the next 16 become the IV, which
                // matches Rijndael's default 128-bit block; DecryptString must draw them in the
                // same order from the same password and salt.
                return Convert.ToBase64String(EncryptString(clearBytes, pdb.GetBytes(32), pdb.GetBytes(16)));
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        #endregion

        #region Decrypt

        static byte[] DecryptString(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();

            return ms.ToArray();
        }

        internal static string DecryptString(string cipherText, string Password)
        {
            if (string.IsNullOrEmpty(cipherText))
                return string.Empty;

            try
            {
                // Text that is not valid Base64 throws here and ends in the empty-string result
                // below.
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, WhiteStuff.HASH_SALT);
                byte[] decryptedData = (DecryptString(cipherBytes, pdb.GetBytes(32), pdb.GetBytes(16)));

                return Encoding.Unicode.GetString(decryptedData);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        #endregion
    }
}
