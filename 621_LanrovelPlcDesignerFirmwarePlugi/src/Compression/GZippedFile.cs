// The engineering suite's gzip file (namespace Lanrovel.Engineering.Compression.GZip, declared by no part): the
// uncompressed content of a gzip file on the engineering file system, read through the served SharpZipLib package.
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using Lanrovel.Engineering.Compression.FileSystem.File;

namespace Lanrovel.Engineering.Compression.GZip
{
    public class GZippedFile : StreamFile
    {
        public GZippedFile(AbstractFile gzipFile)
            : base(Decompress(gzipFile))
        {
            // The name is the gzip file's name without ".gz", e.g. "FwX.tar.gz" gives "FwX.tar".
            string name = gzipFile.Name;
            this.FilePath = name.EndsWith(".gz", System.StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 3) : name;
        }

        private static Stream Decompress(AbstractFile gzipFile)
        {
            MemoryStream content = new MemoryStream();
            using (Stream gzipStream = new GZipInputStream(gzipFile.OpenRead()))
            {
                gzipStream.CopyTo(content);
            }

            return content;
        }
    }
}
