/*
 * Computes a 32-bit FNV-1a hash through the .NET HashAlgorithm pipeline, folding each input byte
 * into one running state.
 */
using System;

namespace Lanrovel.Oscilloscope2.Tool.i500.Presenter
{
    public class FNV1aHash32Algorithm : FNVHashBase
    {
        private uint hash;

        public FNV1aHash32Algorithm() : base(32)
        {
        }

        public override void Initialize()
        {
            hash = FNV32_OFFSETBASIS;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            for (var i = 0; i < cbSize; i++)
            {
                // XOR before multiply gives the FNV-1a order; the product wraps modulo 2^32 in the
                // default unchecked context.
                hash = (hash ^ array[ibStart + i]) * FNV32_PRIME;
            }
        }

        protected override byte[] HashFinal()
        {
            // Byte order follows the machine's endianness.
            return BitConverter.GetBytes(hash);
        }
    }
}
