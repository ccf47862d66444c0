/*
 * Computes a CRC-32 over byte arrays or files by feeding every input into one CRC32 object, so a
 * list gives a single checksum of its inputs taken end to end; the single-input overloads wrap
 * their argument in a one-element list.
 */
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Utilities;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    /// <summary>
    /// CRC-32 of the platform's CRC32 (334). Several inputs are taken as one stream, in list order.
    /// </summary>
    internal static class ChecksumCalculation
    {
        internal static uint Checksum32Bit(byte[] byteArray)
        {
            return Checksum32Bit(new List<byte[]> { byteArray });
        }

        internal static uint Checksum32Bit(List<byte[]> byteArrays)
        {
            CRC32 crc = new CRC32();
            foreach (byte[] bytes in byteArrays)
            {
                // The whole array is fed in, so every array in the list must be non-null.
                crc.Update(bytes, bytes.Length);
            }
            return crc.Finish();
        }

        internal static uint Checksum32Bit(FileInfo fi)
        {
            return Checksum32Bit(new List<FileInfo> { fi });
        }

        internal static uint Checksum32Bit(List<FileInfo> fileList)
        {
            CRC32 crc = new CRC32();
            // One 81920-byte buffer is reused across all files, and only the count actually read
            // is passed on, so a short last read adds no stale bytes.
            byte[] buffer = new byte[81920];
            foreach (FileInfo fi in fileList)
            {
                // The using block closes each file before the next one is opened.
                using (FileStream stream = fi.OpenRead())
                {
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        crc.Update(buffer, read);
                    }
                }
            }
            return crc.Finish();
        }
    }
}
