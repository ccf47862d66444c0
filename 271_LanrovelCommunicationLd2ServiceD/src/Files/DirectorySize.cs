/*
 * Immutable pair of byte counts for a directory: the bytes used inside it and the total free
 * bytes, both unsigned 32-bit.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files
{
    public readonly struct DirectorySize
    {
        public DirectorySize(uint usedBytesInDirectory, uint freeTotalBytes)
        {
            FreeTotalBytes = freeTotalBytes;
            UsedBytesInDirectory = usedBytesInDirectory;
        }

        public uint FreeTotalBytes { get; }
        public uint UsedBytesInDirectory { get; }
    }
}
