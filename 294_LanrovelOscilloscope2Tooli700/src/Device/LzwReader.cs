using System;

namespace Lanrovel.Oscilloscope2.Tool.i700.Device
{
    #region Usings

    #endregion

    /// <summary>
    /// The legacy files are zipped with a very old LZW algorithm.
    /// </summary>
    internal static class LzwReader
    {
        #region Constants

        /// <summary>
        /// Marker in the first byte: content after it is stored without compression.
        /// </summary>
        private const int FlagBytes = 1;
        /// <summary>
        /// Lowest bit of the current flag word: set means a back-reference, clear means one literal
        /// byte.
        /// </summary>
        private const int FlagCopy = 1;

        #endregion

        #region Methods

        /// <summary>
        /// Unzips the compressed content.
        /// </summary>
        /// <param name="compressedContent">the compressed content.</param>
        /// <returns>the decompressed content, or null if the content is invalid.</returns>
        public static byte[] Unzip(byte[] compressedContent)
        {
            // Truncated or malformed input surfaces as one of the caught exceptions and becomes a
            // null result; other exception types still propagate.
            try
            {
                byte[] decompressed;
                Decompress(compressedContent, out decompressed);

                return decompressed;
            }
            catch (NullReferenceException)
            {
                return null;
            }
            catch (IndexOutOfRangeException)
            {
                return null;
            }
            catch (OverflowException)
            {
                return null;
            }
        }

        /// <summary>
        /// Decompresses the src buffer to the dest buffer.
        /// </summary>
        /// <param name="src">the compressed data.</param>
        /// <param name="dest">the decompressed data.</param>
        private static void Decompress(byte[] src, out byte[] dest)
        {
            // The first pass only counts output bytes so the second pass can allocate the buffer
            // once at that size.
            var dummy = Decompress(src, out dest, true, 0);
            Decompress(src, out dest, false, dummy);
        }

        /// <summary>
        /// Decompresses the src buffer to the dest buffer.
        /// </summary>
        /// <param name="src">the compressed src buffer.</param>
        /// <param name="dest">the decompressed dest buffer.</param>
        /// <param name="count">sets the parser to count only.</param>
        /// <param name="maxsize">the size of the returned dest buffer.</param>
        /// <returns>the size of the decompressed data.</returns>
        private static int Decompress(byte[] src, out byte[] dest, bool count, int maxsize)
        {
            ushort flag = 0;

            ushort flagvar = 0;
            int i = 1;
            int j = 0;
            // Counting pass allocates nothing; the real pass sizes the buffer from the count.
            dest = count ? null : new byte[maxsize];

            /* Uncompressed content */
            if (src[0] == FlagBytes)
            {
                /* Copy if not only count */
                if (!count)
                    dest = new byte[src.Length - 1];

                /* Copy all */
                for (; i < src.Length - 1; i++)
                    if (count)
                        j++;
                    else
                        dest[j++] = src[i];

                // The last source byte is not copied, so the result is one byte shorter than the
                // input.
                return j;
            }

            /* Parse from 1 to n-1 because first and last byte is not compressed */
            while (i < src.Length - 1)
            {
                // Every 16 tokens a new little-endian 16-bit flag word is read, one bit per token.
                if (flag == 0)
                {
                    flagvar = src[i++];
                    flagvar |= (ushort)(src[i++] << 8);
                    flag = 16;
                }

                if ((flagvar & FlagCopy) > 0)
                {
                    // A back-reference is two bytes: high nibble of the first byte plus the second
                    // byte form a 12-bit distance (0..4095), low nibble plus one is the length
                    // (1..16). Example: 0x23, 0x45 gives distance 0x245 = 581 and length 4.
                    ushort duplSrcOf = (ushort)((src[i] & 240) << 4);
                    ushort duplZahl = (ushort)(1 + (src[i++] & 15));

                    duplSrcOf += (ushort)(src[i++] & 255);
                    int duplSrcPtr = j - duplSrcOf;

                    // Bytes are copied one at a time, so a distance shorter than the length
                    // repeats bytes just written.
                    while (duplZahl-- > 0)
                    {
                        if (count)
                        {
                            j++;
                            duplSrcPtr++;
                        }
                        else
                            dest[j++] = dest[duplSrcPtr++];
                    }
                }
                else
                {
                    if (count)
                    {
                        j++;
                        i++;
                    }
                    else
                        dest[j++] = src[i++];
                }

                flagvar >>= 1;
                flag--;
            }

            // Both passes return j + 1, so the output holds one byte beyond those written, which
            // stays zero.
            if (count)
                return j + 1;
            else
            {
                // The result is trimmed to the written length; the pre-allocated buffer may be
                // larger.
                byte[] tmpdest = new byte[j + 1];

                for (int k = 0; k <= j; k++)
                    tmpdest[k] = dest[k];

                dest = tmpdest;

                return j + 1;
            }
        }

        #endregion
    }
}
