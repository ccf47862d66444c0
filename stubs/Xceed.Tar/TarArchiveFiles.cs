// Stand-in for the Xceed Tar library (not served by a registry): the files of a tar archive,
// extracted into a folder of the engineering's in-memory file system of their own.
using System;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;

namespace Xceed.Tar
{
    public static class TarArchiveFiles
    {
        /// <summary>The files of the archive; recursive takes those in its folders too.</summary>
        public static AbstractFile[] GetFiles(this TarArchive archive, bool recursive)
        {
            return Extract(archive, recursive).GetFiles(recursive);
        }

        /// <summary>The file at the relative path; one that does not exist when the archive holds no such file.</summary>
        public static AbstractFile GetFile(this TarArchive archive, string path)
        {
            var root = Extract(archive, true);
            var folder = root;
            var parts = path.Replace('\\', '/').Trim('/').Split('/');
            for (var i = 0; i < parts.Length - 1 && folder != null; i++)
            {
                folder = folder.GetFolder(parts[i]);
            }

            return folder?.GetFile(parts[parts.Length - 1]) ?? new MemoryFile(root, path, false);
        }

        private static AbstractFolder Extract(TarArchive archive, bool recursive)
        {
            var folder = new MemoryFolder("Tar" + Guid.NewGuid().ToString("N") + ":");
            archive.CopyFilesTo(folder, recursive, true);
            return folder;
        }
    }
}
