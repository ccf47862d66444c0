using ICSharpCode.SharpZipLib.Zip.Compression;

namespace Lanrovel.Engineering.Compression.Zip
{
    /// <summary>
    /// Each member's value is the deflater level itself, so casting to int yields the level to pass
    /// to the compressor.
    /// </summary>
    public enum CompressionLevel
    {
        /// <summary>
        /// All compression will be disabled (Deflater.NO_COMPRESSION).
        /// </summary>
        None = Deflater.NO_COMPRESSION,
        /// <summary>
        /// Faster compression, at the cost of Storagespace (Deflater.BEST_SPEED).
        /// </summary>
        Lowest = Deflater.BEST_SPEED,
        /// <summary>
        /// Default setting. Because privides a good balance between compression speed and decompression speed (level 6).
        /// </summary>
        Normal = 6,
        /// <summary>
        /// Best compression. Will take longer, but generate smaller files (Deflater.BEST_COMPRESSION).
        /// </summary>
        Highest = Deflater.BEST_COMPRESSION
    }


}
