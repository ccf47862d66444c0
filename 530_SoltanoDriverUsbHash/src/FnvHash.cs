/*
 * Computes a 32-bit FNV-1a hash over the first length bytes of a buffer. It then xor-folds the
 * result down to nBit bits and returns the low two bytes.
 */
using System;

namespace Soltano.Driver.UsbHash
{
    /// <summary>
    /// FNV Hash 1a hash function
    /// </summary>
    public class FnvHash
    {
        private const uint FnvPrime = 0x01000193; //16777619
        private const uint FnvInitValue = 0x811C9DC5; //2166136261
        private uint _hash;

        /// <summary>
        /// Constructor
        /// </summary>
        public FnvHash()
        {
            _hash = FnvInitValue;
        }

        internal byte[] HashCore(byte[] data, uint length, byte nBit)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            // Resetting here makes each call independent of earlier ones; length must not exceed
            // data.Length.
            _hash = FnvInitValue;

            for (var i = 0; i < length; i++)
            {
                unchecked
                {
                    _hash = (_hash ^ (uint)data[i]) * FnvPrime;
                }
            }

            // Example for nBit 16: the mask is 0xFFFF, so the high 16 bits are xored into the low
            // 16. Only two bytes are copied, in the machine's byte order.
            uint mask = ((uint)1 << nBit) - 1;
            _hash = ((_hash >> nBit) ^ _hash) & mask;

            byte[] hashResult = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(_hash), 0, hashResult, 0, 2);

            return hashResult;
        }
    }
}
