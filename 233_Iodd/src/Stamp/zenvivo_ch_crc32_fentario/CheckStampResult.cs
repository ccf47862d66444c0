/*
 * Pairs a computed CRC32 stamp with the one read from a file; valid only when both exist and
 * match.
 */
namespace Iodd.Stamp.zenvivo_ch_crc32_fentario
{
    internal class CheckStampResult
    {
        internal uint? CalculatedCrc32Stamp;
        internal uint? Crc32StampReadFromFile;

        internal bool Valid => CalculatedCrc32Stamp != null && Crc32StampReadFromFile != null && CalculatedCrc32Stamp == Crc32StampReadFromFile;
    }
}
