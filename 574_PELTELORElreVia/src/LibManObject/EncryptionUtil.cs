/*
 * Encrypts and decrypts whole streams with a password-keyed Rijndael cipher. EncryptStream writes
 * a 16-byte random IV, then a 16-byte random salt, then the PKCS7-padded ciphertext. DecryptStream
 * reads those two 16-byte fields back in the same order before decrypting the rest. Both methods
 * copy data through one shared static 1 MiB buffer.
 */
using PELTELOR.ElreVia.Utilities;
using System.IO;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.LibManObject
{
	internal static class EncryptionUtil
	{
		private readonly static byte[] s_buffer = new byte[1048576];
		/// <summary>
		/// Cryptographic random source for IVs and salts; GenerateRandomBytes is its only user in
		/// this class.
		/// </summary>
		private readonly static RandomNumberGenerator s_rng = new RNGCryptoServiceProvider();

		internal static void EncryptStream(Stream sourceStream, Stream destinationStream, byte[] password)
		{
			ChunkedMemoryStream tempStream = new ChunkedMemoryStream();
			byte[] iv = EncryptionUtil.GenerateRandomBytes(16);
			byte[] salt = EncryptionUtil.GenerateRandomBytes(16);
			SymmetricAlgorithm rdml = EncryptionUtil.CreateRijndael(password, salt);
			rdml.IV = iv;
			// The IV and then the salt are written unencrypted ahead of the ciphertext, and
			// DecryptStream depends on this exact order and length.
			tempStream.Write(iv, 0, (int)iv.Length);
			tempStream.Write(salt, 0, (int)salt.Length);
			CryptoStream cryptoStream = new CryptoStream(tempStream, rdml.CreateEncryptor(), CryptoStreamMode.Write);
			int numRead;
			while ((numRead = sourceStream.Read(EncryptionUtil.s_buffer, 0, (int)EncryptionUtil.s_buffer.Length)) > 0)
			{
				cryptoStream.Write(EncryptionUtil.s_buffer, 0, numRead);
			}
			cryptoStream.Flush();
			// Closing emits the final padded block, so the buffer is read only after this, and the
			// whole result reaches destinationStream in a single write.
			cryptoStream.Close();
			byte[] data = tempStream.ToArray();
			destinationStream.Write(data, 0, (int)data.Length);
		}

		internal static void DecryptStream(Stream sourceStream, Stream destinationStream, byte[] password)
		{
			byte[] iv = new byte[16];
			byte[] salt = new byte[16];
			sourceStream.Read(iv, 0, iv.Length);
			sourceStream.Read(salt, 0, salt.Length);
			SymmetricAlgorithm rdml = EncryptionUtil.CreateRijndael(password, salt);
			rdml.IV = iv;
			CryptoStream crStream = new CryptoStream(sourceStream, rdml.CreateDecryptor(), CryptoStreamMode.Read);
			int read;
			while ((read = crStream.Read(EncryptionUtil.s_buffer, 0, (int)EncryptionUtil.s_buffer.Length)) > 0)
			{
				destinationStream.Write(EncryptionUtil.s_buffer, 0, read);
			}
			// Rewinds the output so the caller can read the plaintext from the start, which
			// requires a seekable destination.
			destinationStream.Position = (long)0;
		}

		internal static byte[] GenerateRandomBytes(int count)
		{
			byte[] bytes = new byte[count];
			EncryptionUtil.s_rng.GetBytes(bytes);
			return bytes;
		}

		private static SymmetricAlgorithm CreateRijndael(byte[] password, byte[] salt)
		{
			Rijndael provider = Rijndael.Create();
			provider.KeySize = 256;
			// The password bytes become the key directly; the Key setter accepts only valid
			// Rijndael key lengths (16, 24 or 32 bytes) and sets KeySize to match.
			provider.Key = password;
			provider.Padding = PaddingMode.PKCS7;
			return provider;
		}
	}
}
