/*
 * A SymmetricAlgorithm that is its own transform, where encryption and decryption are the same XOR
 * and applying it twice restores the input. Each byte i is combined with Key[IV[i % ivLength] %
 * keyLength]. Key and block sizes are fixed at 128 bits, and fresh keys and IVs come from a
 * cryptographic random generator.
 */
using System;
using System.Security.Cryptography;

internal sealed class XorSymmetricAlgorithm : SymmetricAlgorithm, ICryptoTransform
{
    #region Fields

    #region Private
    /// <summary>
    /// The source of random bytes for GenerateKey and GenerateIV.
    /// </summary>
    private RandomNumberGenerator rand;
    #endregion Private

    #endregion Fields

    #region Constructors

    public XorSymmetricAlgorithm()
    {
        rand = RandomNumberGenerator.Create();

        LegalKeySizesValue = new KeySizes[] { new KeySizes(128, 128, 0) };
        this.KeySize = 128;

        LegalBlockSizesValue = new KeySizes[] { new KeySizes(128, 128, 0) };
        this.BlockSize = 128;
    }
    #endregion Constructors

    #region Public

    public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
    {
        rgbKey.CopyTo(this.Key, 0);
        rgbIV.CopyTo(this.IV, 0);
        return this;
    }

    /// <summary>
    /// Returns this same instance, so the encryptor and decryptor share one transform.
    /// </summary>
    public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
    {
        rgbKey.CopyTo(this.Key, 0);
        rgbIV.CopyTo(this.IV, 0);
        return this;
    }

    public override void GenerateIV()
    {
        byte[] IVData = new byte[16];
        rand.GetBytes(IVData);
        this.IV = IVData;
    }

    public override void GenerateKey()
    {
        byte[] keyData = new byte[16];
        rand.GetBytes(keyData);
        this.Key = keyData;
    }
    #endregion


    #region ICryptoTransform implementation
    public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
        int keyLength = Key.Length;
        int ivLength = IV.Length;

        for (int i = 0; i < inputCount; i++)
        {
            // With IV[0] = 20 and a 16-byte key, byte 0 uses Key[20 % 16] = Key[4]; i restarts at
            // 0 on every call, so the key pattern repeats per call, not per stream.
            outputBuffer[i + outputOffset] = (byte) (inputBuffer[i + inputOffset] ^ Key[IV[i % ivLength] % keyLength]);
        }
        return inputCount;
    }

    public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
    {
        byte[] outputBuffer = new byte[inputCount];

        // The final block uses the same XOR into a fresh array of exactly inputCount bytes, which
        // may be empty.
        TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, 0);
        return outputBuffer;
    }

    /// <summary>
    /// The transform keeps no state between calls, so CryptoStream can reuse it and pass several
    /// blocks at once.
    /// </summary>
    public bool CanReuseTransform
    {
        get { return true; }
    }

    public bool CanTransformMultipleBlocks
    {
        get { return true; }
    }

    /// <summary>
    /// Sixteen-byte blocks match the 128-bit BlockSize set in the constructor.
    /// </summary>
    public int InputBlockSize
    {
        get { return 16; }
    }

    public int OutputBlockSize
    {
        get { return 16; }
    }
    #endregion
}
