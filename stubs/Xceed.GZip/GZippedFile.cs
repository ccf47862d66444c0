// Stand-in for the Xceed GZip library (not served by a registry): a gzip-compressed file on the
// engineering file system, read uncompressed through the served SharpZipLib package.
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using Lanrovel.Engineering.Compression.FileSystem.File;

namespace Xceed.GZip
{
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }

    public class GZippedFile
    {
        private readonly AbstractFile gzipFile;

        public GZippedFile(AbstractFile gzipFile)
        {
            this.gzipFile = gzipFile;
        }

        /// <summary>The uncompressed content of the file.</summary>
        public Stream OpenRead()
        {
            return new GZipInputStream(gzipFile.OpenRead());
        }
    }
}
