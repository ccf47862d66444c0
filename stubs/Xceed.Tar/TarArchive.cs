// Stand-in for the Xceed Tar library (not served by a registry): a gzip-compressed tar archive
// whose entries are copied into a folder of the engineering file system, read through the
// served SharpZipLib package.
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Tar;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Xceed.GZip;

namespace Xceed.Tar
{
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }

    public class TarArchive
    {
        private readonly GZippedFile tarFile;

        public TarArchive(GZippedFile tarFile)
        {
            this.tarFile = tarFile;
        }

        /// <summary>Copies the archived files into the folder; recursive takes those in its folders too.</summary>
        public void CopyFilesTo(AbstractFolder destinationFolder, bool recursive, bool replaceExistingFiles)
        {
            using (var tar = new TarInputStream(tarFile.OpenRead(), Encoding.UTF8))
            {
                for (var entry = tar.GetNextEntry(); entry != null; entry = tar.GetNextEntry())
                {
                    var parts = entry.Name.Replace('\\', '/').TrimStart('.', '/').Split('/');
                    if (entry.IsDirectory || (!recursive && parts.Length > 1))
                    {
                        continue;
                    }

                    var folder = destinationFolder;
                    for (var i = 0; i < parts.Length - 1; i++)
                    {
                        folder = folder.GetFolder(parts[i]) ?? folder.CreateFolder(parts[i]);
                    }

                    using (var target = folder.CreateFile(parts[parts.Length - 1], replaceExistingFiles).OpenWrite(true))
                    {
                        tar.CopyEntryContents(target);
                    }
                }
            }
        }
    }
}
