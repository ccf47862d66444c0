/*
 * Decompresses a byte array by running one decoder twice: the first pass only counts output bytes
 * to size the buffer, and the second writes them. After a header byte, 16-bit flag words choose
 * for each step between copying a literal byte and repeating 1 to 16 bytes from up to 4095
 * positions back in the output. A header of 1 means the data is stored without compression.
 */
using System;

namespace Lanrovel.Oscilloscope2.Tool.D9400.Device
{
    /// <summary>
    ///     LZW reader.
    /// </summary>
    internal static class LzwReader
    {
        private const int FlagBytes = 1;
        private const int FlagCopy = 0x01;

        /// <summary>
        ///     Uncompress an LZW compressed file
        /// </summary>
        /// <param name="compressedContent">Compressed file</param>
        /// <returns>Decompressed data or null on error.</returns>
        public static byte[] Unzip(byte[] compressedContent)
        {
            try
            {
                Decompress(compressedContent, out var respond);

                return respond;
            }
            catch (OverflowException)
            {
                return null;
            }
            catch (IndexOutOfRangeException)
            {
                return null;
            }
            catch (NullReferenceException)
            {
                return null;
            }
        }

        private static void Decompress(byte[] src, out byte[] dest)
        {
            // The counting pass returns the final length, which sizes dest for the writing pass.
            int len = Decompress(src, out _, true, 0);
            Decompress(src, out dest, false, len);
        }

        private static int Decompress(byte[] src, out byte[] dest, bool count, int maxsize)
        {
            ushort flag_count = 0;
            ushort flags = 0;
            int i = FlagBytes;
            int j = 0;
            dest = count ? null : new byte[maxsize];

            // A header value of 1 is handled here; the bytes between the header and the last byte
            // are copied as they are.
            if (src[0] == FlagBytes)
            {
                if (!count)
                    dest = new byte[src.Length - FlagBytes];

                // With no bytes between the header and the last byte, this path is skipped, the
                // general loop does nothing, and the result is a single zero byte.
                if (i < src.Length - FlagBytes)
                {
                    while (i < src.Length - FlagBytes)
                    {
                        if (count)
                        {
                            ++j;
                            ++i;
                        }
                        else
                        {
                            dest[j++] = src[i++];
                        }
                    }

                    return j;
                }
            }

            while (i < src.Length - FlagBytes)
            {
                if (flag_count == 0)
                {
                    // Flag words are little-endian and consumed from the lowest bit, one bit per
                    // literal or back-reference, 16 steps before the next word is read.
                    flags = (ushort)(src[i++] | (ushort)(src[i++] << 8));
                    flag_count = 16;
                }

                if ((flags & FlagCopy) != 0)
                {
                    // A back-reference takes two bytes: the high nibble of the first byte and all
                    // of the second give the distance, and the low nibble plus one gives the run
                    // length. For bytes 0x23 and 0x05 the distance is 517 and four bytes are
                    // copied.
                    ushort len = (ushort)((src[i] & 0xF0) << 4);
                    ushort rep = (ushort)(1 + (src[i++] & 0x0F));
                    len += (ushort)(src[i++] & 0xFF);
                    int k = j - len;
                    // Copying one byte at a time lets a run overlap its own output and repeat a
                    // short pattern; the counting pass only advances indices, so a distance beyond
                    // the output start throws only in the writing pass.
                    while (rep-- > 0)
                    {
                        if (count)
                        {
                            ++j;
                            ++k;
                        }
                        else
                        {
                            dest[j++] = dest[k++];
                        }
                    }
                }
                else
                {
                    if (count)
                    {
                        ++j;
                        ++i;
                    }
                    else
                    {
                        dest[j++] = src[i++];
                    }
                }

                flags >>= 1;
                flag_count--;
            }

            // Both passes report j + 1, and the writing pass copies indices 0 through j, so the
            // returned array ends with one element that the loop never wrote.
            if (count)
                return j + 1;

            byte[] tmp = new byte[j + 1];
            for (int ii = 0; ii <= j; ii++)
                tmp[ii] = dest[ii];
            dest = tmp;

            return j + 1;
        }
    }
}
