/*
 * Wraps a stream in a machine-bound file format and reads it back. Save writes the magic bytes,
 * the IV, the salt, a SHA-256 of the plaintext and a length-prefixed machine name. It then
 * encrypts the data with Rijndael, using a key derived from that checksum and the salt. Load reads
 * the header fields in the same order, rejects a file written under another machine name, decrypts
 * into the output and returns the stored checksum. Both methods must keep the field order and
 * sizes in step. IsMatchingMagic peeks at the header without moving the stream position.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
  /// <summary>
  /// Writes and reads streams that are bound to the current machine and protected by a checksum.
  /// </summary>
  internal static class ChecksumStreamHelper
  {
    /// <summary>
    /// A 1 MiB copy buffer is used for both encryption and decryption.
    /// </summary>
    private const int BUFFER_SIZE = 1048576;
    private const int SALT_IV_SIZES = 16;
    private const int KEY_SIZE_BYTES = 32;
    private const int KEY_SIZE_BITS = 256;
    /// <summary>
    /// This matches the 32-byte SHA-256 output that Save writes as the checksum.
    /// </summary>
    private const int CHECKSUM_SIZE_ENCRYPTION = 32;

    private static readonly byte[] FILE_MAGIC = new Guid("{62C36B92-4763-4C79-A301-17D18CA33243}").ToByteArray();
    private static readonly RandomNumberGenerator RNG = new RNGCryptoServiceProvider();

    internal static void SaveChecksumStream(Stream inputStream, Stream outputStream)
    {
      using (var sha = new SHA256Managed())
      {
        // ComputeHash reads to the end of the stream, so the position is reset before and after
        // hashing. This lets the encryption loop start from the first byte, and it requires a
        // seekable input.
        inputStream.Position = 0L;
        byte[] checksum = sha.ComputeHash(inputStream);
        inputStream.Position = 0L;

        // A fresh IV and salt are drawn on every save, so saving the same input twice gives
        // different ciphertext.
        byte[] iv = GenerateRandomBytes(SALT_IV_SIZES);
        byte[] salt = GenerateRandomBytes(SALT_IV_SIZES);

        outputStream.Write(FILE_MAGIC, 0, FILE_MAGIC.Length);
        outputStream.Write(iv, 0, SALT_IV_SIZES);
        outputStream.Write(salt, 0, SALT_IV_SIZES);
        outputStream.Write(checksum, 0, checksum.Length);

        byte[] machineName = Encoding.UTF8.GetBytes(Environment.MachineName);
        // The 4-byte length prefix comes before the name. With a name of 3 bytes, the header is 16
        // + 16 + 16 + 32 + 4 + 3 = 87 bytes, and the ciphertext starts at offset 87.
        byte[] machineNameLength = BitConverter.GetBytes(machineName.Length);
        outputStream.Write(machineNameLength, 0, machineNameLength.Length);
        outputStream.Write(machineName, 0, machineName.Length);

        using (SymmetricAlgorithm algorithm = CreateRijndaelAlgorithm(checksum, salt))
        {
          algorithm.IV = iv;
          using (var cryptoStream = new CryptoStream(outputStream, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
          {
            int read;
            byte[] buffer = new byte[BUFFER_SIZE];
            while ((read = inputStream.Read(buffer, 0, BUFFER_SIZE)) != 0)
            {
              cryptoStream.Write(buffer, 0, read);
            }
            // Disposing the CryptoStream writes the final PKCS7 block and also closes
            // outputStream.
            cryptoStream.Flush();
          }
        }
      }
    }

    internal static byte[] LoadChecksumStream(Stream inputStream, Stream outputStream)
    {
      byte[] iv = new byte[SALT_IV_SIZES];
      byte[] salt = new byte[SALT_IV_SIZES];
      byte[] checksum = new byte[CHECKSUM_SIZE_ENCRYPTION];

      // This skips the magic bytes without checking them; IsMatchingMagic is the method that
      // checks them.
      inputStream.Position = FILE_MAGIC.Length;
      inputStream.Read(iv, 0, SALT_IV_SIZES);
      inputStream.Read(salt, 0, SALT_IV_SIZES);
      inputStream.Read(checksum, 0, CHECKSUM_SIZE_ENCRYPTION);

      // BitConverter.GetBytes(0) only supplies a 4-byte buffer that matches the Int32 length
      // prefix written by Save.
      byte[] lengthBytes = BitConverter.GetBytes(0);
      inputStream.Read(lengthBytes, 0, lengthBytes.Length);
      int length = BitConverter.ToInt32(lengthBytes, 0);
      byte[] storedMachineName = new byte[length];
      inputStream.Read(storedMachineName, 0, length);

      byte[] machineName = Encoding.UTF8.GetBytes(Environment.MachineName);
      // The raw UTF-8 bytes are compared, so after the machine is renamed, earlier files fail here
      // with InvalidOperationException.
      if (!storedMachineName.SequenceEqual(machineName))
        throw new InvalidOperationException(Resources.DelayedPackageInstallFileDoesNotBelongToCurrentMachine);

      // The key is derived again from the stored checksum and salt, which reproduces the key used
      // by Save.
      SymmetricAlgorithm algorithm = CreateRijndaelAlgorithm(checksum, salt);
      algorithm.IV = iv;
      using (var cryptoStream = new CryptoStream(inputStream, algorithm.CreateDecryptor(), CryptoStreamMode.Read))
      {
        int read;
        byte[] buffer = new byte[BUFFER_SIZE];
        while ((read = cryptoStream.Read(buffer, 0, BUFFER_SIZE)) != 0)
        {
          outputStream.Write(buffer, 0, read);
        }
        // The output is rewound so the caller reads the plaintext from its start, which requires a
        // seekable output.
        outputStream.Position = 0L;
      }
      // This returns the checksum stored in the header, not a hash computed from the decrypted
      // data.
      return checksum;
    }

    internal static bool IsMatchingMagic(Stream stream)
    {
      long position = stream.Position;
      byte[] magic = new byte[FILE_MAGIC.Length];
      try
      {
        stream.Read(magic, 0, magic.Length);
        return magic.SequenceEqual(FILE_MAGIC);
      }
      finally
      {
        // The original position is restored even if the read throws.
        stream.Position = position;
      }
    }

    private static byte[] GenerateRandomBytes(int nCount)
    {
      byte[] bytes = new byte[nCount];
      RNG.GetBytes(bytes);
      return bytes;
    }

    private static SymmetricAlgorithm CreateRijndaelAlgorithm(byte[] secretData, byte[] salt)
    {
      // PasswordDeriveBytes uses SHA256 with 1000 iterations to turn the checksum and salt into
      // the 32-byte key. Rijndael's default 128-bit block fits the 16-byte IV.
      var deriveBytes = new PasswordDeriveBytes(secretData, salt, "SHA256", 1000);
      Rijndael rijndael = Rijndael.Create();
      rijndael.KeySize = KEY_SIZE_BITS;
      rijndael.Key = deriveBytes.GetBytes(KEY_SIZE_BYTES);
      rijndael.Padding = PaddingMode.PKCS7;
      return rijndael;
    }
  }
}
