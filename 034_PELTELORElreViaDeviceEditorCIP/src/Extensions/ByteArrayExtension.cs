using System;
using System.Collections;
namespace PELTELOR.ElreVia.DeviceEditorCIP.Extensions
{
    /// <summary>
    /// Bit numbering follows BitArray: bit n is bit n % 8, least significant first, of byte n / 8.
    /// </summary>
    public static class ByteArrayExtension
    {
        /// <summary>
        /// Bitwise copy one byte array to another.
        /// </summary>
        /// <param name="src">The source array.</param>
        /// <param name="srcStartBit">First bit position in the source array.</param>
        /// <param name="dest">The destination array.</param>
        /// <param name="destStartBit">First bit position in the destination array.</param>
        /// <param name="length">The length of bits to copy.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// destStartBit - Startbit is out of range!
        /// or
        /// length - Bitlength exceeds the destination array!
        /// </exception>
        public static void BitCopyTo(this byte[] src, int srcStartBit, byte[] dest, int destStartBit, int length)
        {

            int iSrc = srcStartBit;
            // This is an inclusive end bit, so a length of 0 copies nothing.
            int destEnd = destStartBit + length - 1;
            var bitDest = new BitArray(dest);
            var bitsSource = new BitArray(src);
            if (destStartBit >= dest.Length * 8)
                throw new ArgumentOutOfRangeException("destStartBit", destStartBit, "Startbit is out of range!");
            if (destEnd >= dest.Length * 8)
                throw new ArgumentOutOfRangeException("length", length, "Bitlength exceeds the destination array!");
            // Copy bitwise
            for (int i = destStartBit; i <= destEnd; i++)
            {
                // Source bits past the end of src are written as 0. The short-circuit keeps iSrc
                // from advancing in that case.
                bitDest.Set(i, ((iSrc < bitsSource.Length) && bitsSource.Get(iSrc++)));
            }
            // copy back to byte array
            bitDest.CopyTo(dest, 0);
        }
    }
}
