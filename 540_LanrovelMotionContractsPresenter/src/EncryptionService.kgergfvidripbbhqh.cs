/*
 * Reads a length-prefixed masked header from the input stream, unmasks it by XOR with a mask that
 * follows it, and parses from it a flag byte, an algorithm id and a key, with the mask bytes
 * becoming the IV. The rest of the input is then decrypted, decompressed, or copied as-is into a
 * MemoryStream that is rewound before being returned. CreateAlgorithm maps the id to a
 * SymmetricAlgorithm, including the XOR algorithm, and CopyStream moves the bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;

internal class PayloadDecoder
{
    #region Methods

    #region Public
    public static Stream DecodePayload(Stream inputStream)
    {
        BinaryReader inputReader = new BinaryReader(inputStream);
        // BinaryReader reads the ushort little-endian, so the masked header can hold up to 65535
        // bytes.
        ushort num = inputReader.ReadUInt16();
        byte[] xorArray = new byte[num];
        inputReader.Read(xorArray, 0, num);

        // The mask length is a single byte (0 to 255); a zero length with a non-empty header makes
        // the modulo below throw DivideByZeroException.
        int xorArrayLength = inputReader.ReadByte();
        byte[] buffer = new byte[xorArrayLength];
        inputReader.Read(buffer, 0, xorArrayLength);

        // The header is unmasked cyclically: with a 3-byte mask, header byte 4 is XORed with mask
        // byte 4 % 3 = 1.
        for (int i = 0; i < num; i++)
        {
            xorArray[i] = (byte)(xorArray[i] ^ buffer[i % xorArrayLength]);
        }

        byte cryptoFlags = 0;
        SymmetricAlgorithm sa = null;
        BinaryReader binaryReader = new BinaryReader(new MemoryStream(xorArray, false));
        try
        {
            // The leading length-prefixed string is read and discarded only to reach the flag
            // bytes.
            binaryReader.ReadString();
            cryptoFlags = binaryReader.ReadByte();
            byte alg = binaryReader.ReadByte();
            byte authFlags = binaryReader.ReadByte();
            int keyLength = binaryReader.ReadByte();
            byte[] key = new byte[keyLength];
            binaryReader.Read(key, 0, keyLength);

            if (authFlags < 64)
            {
                binaryReader.Read(key, 0, keyLength);
            }
            else
            {
                byte[] publicKey = System.Reflection.Assembly.GetExecutingAssembly().GetName().GetPublicKey();

                if (publicKey == null)
                {
                    throw new InvalidOperationException();
                }

                // For example, authFlags 64 and a 16-byte key copy public key bytes 76 through 91.
                Buffer.BlockCopy(publicKey, authFlags + 12, key, 0, keyLength);
            }

            sa = CreateAlgorithm(alg);

            // The mask bytes also serve as the IV, so the mask length must equal the algorithm's
            // block size in bytes (16 for Aes) or the setter throws; an unknown id gives null and
            // this line throws NullReferenceException.
            sa.IV = buffer;
            sa.Key = key;
        }
        finally
        {
            if (binaryReader != null)
            {
                binaryReader.Dispose();
            }
        }

        MemoryStream memoryStream = new MemoryStream();
        // Bit 2 selects decryption, and bit 1 then also decompresses the decrypted bytes; without
        // bit 2 only the exact value 1 decompresses, so flags 5 falls through to a raw copy.
        if ((cryptoFlags & 2) != 0)
        {
            // The decryptor reads from just past the header and mask, and disposing the
            // CryptoStream also disposes the input stream.
            using (CryptoStream cs = new CryptoStream(inputReader.BaseStream, sa.CreateDecryptor(), CryptoStreamMode.Read))
            {
                CopyStream(cs, memoryStream);
            }

            if ((cryptoFlags & 1) > 0)
            {
                memoryStream.Position = 0;
                MemoryStream passStream = new MemoryStream();
                StreamCodec.Decompress(memoryStream, passStream);
                memoryStream = passStream;
            }
        }
        else if (cryptoFlags == 1)
        {
            StreamCodec.Decompress(inputReader.BaseStream, memoryStream);
        }
        else
        {
            CopyStream(inputReader.BaseStream, memoryStream);
        }

        memoryStream.Position = 0;
        return memoryStream;
    }

    /// <summary>
    /// Ids 1 to 6 map to algorithms, and any other id returns null.
    /// </summary>
    public static SymmetricAlgorithm CreateAlgorithm(byte id)
    {
        return CreateAlgorithmCore(id);
    }

    /// <summary>
    /// Copies in 4096-byte chunks until Read returns 0, and leaves both streams open and unrewound.
    /// </summary>
    public static void CopyStream(Stream input, Stream output)
    {
        byte[] buffer = new byte[4096];
        while (true)
        {
            int nRead = input.Read(buffer, 0, buffer.Length);
            if (nRead <= 0)
            {
                break;
            }
            output.Write(buffer, 0, nRead);
        }
    }

    #endregion Public

    #region Private
    private static SymmetricAlgorithm CreateAlgorithmCore(byte id)
    {
        switch (id)
        {
            case 0x01: return DES.Create();
            case 0x02: return Aes.Create();
            case 0x03: return TripleDES.Create();
            case 0x04: return Rijndael.Create();
            case 0x05: return RC2.Create();
            case 0x06: return new XorSymmetricAlgorithm();
            default:
                return null;
        }
    }
    #endregion Private

    #endregion Methods
}
