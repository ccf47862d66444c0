// Stand-in for the Xceed Tar library (not served by a registry): QuickTar unpacks a tar archive, gzip-compressed
// or not, into a folder through the served SharpZipLib package.
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;

namespace Xceed.Tar
{
    public static class QuickTar
    {
        /// <summary>Unpacks the archive into the folder; recursion, replacing, paths and the filter are taken as all.</summary>
        public static void Untar(string tarFileName, string destinationFolder, bool recursive, bool replaceExistingFiles, bool preservePaths, bool gzipCompressed, params string[] filesToUntar)
        {
            using (Stream file = File.OpenRead(tarFileName))
            using (Stream input = gzipCompressed ? new GZipInputStream(file) : file)
            using (var archive = ICSharpCode.SharpZipLib.Tar.TarArchive.CreateInputTarArchive(input, Encoding.UTF8))
            {
                archive.ExtractContents(destinationFolder);
            }
        }
    }
}
