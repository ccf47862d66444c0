// Stand-in for the Xceed Zip library (not served by a registry): the members the package manager's
// IODD export (606) calls — deleting a disk file, copying a disk folder's files into an archive,
// the batch-update scope and the library's exception type.
using System;
using System.IO;
using Xceed.Zip;

namespace Xceed.FileSystem
{
    public partial class DiskFile
    {
        public override void Delete()
        {
            File.Delete(FullName);
        }
    }

    public static class FolderCopyExtensions
    {
        /// <summary>Copies the files of the folder (with recursive, its subfolders too) into the archive's root.</summary>
        public static void CopyFilesTo(this AbstractFolder folder, ZipArchive archive, bool recursive, bool replaceExistingFiles)
        {
            AbstractFolder root = archive.RootFolder;
            foreach (AbstractFile file in folder.GetFiles(false))
            {
                file.CopyTo(root, replaceExistingFiles);
            }

            if (recursive)
            {
                foreach (AbstractFolder subFolder in folder.GetFolders(false))
                {
                    subFolder.CopyTo(root, replaceExistingFiles);
                }
            }
        }
    }
}

namespace Xceed.Zip
{
    /// <summary>The batch scope of an archive; this stand-in writes each change at once, so the scope has nothing left to write.</summary>
    public sealed class AutoBatchUpdate : IDisposable
    {
        public AutoBatchUpdate(ZipArchive archive)
        {
            Archive = archive;
        }

        public ZipArchive Archive { get; }

        public void Dispose()
        {
        }
    }

    [Serializable]
    public class QuickZipException : Exception
    {
        public QuickZipException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
