using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace ElviLia.Model
{
    /// <summary>
    /// The files of the areas of an LDA file: each area is a folder of the zip archive (see
    /// <see cref="GetFolderName"/>); the archive area is its root folder.
    /// </summary>
    public partial class LDAPreview
    {
        /// <summary>
        /// Content of the area files by their path in the archive ("Folder/name", or "name" in the root folder).
        /// </summary>
        internal readonly SortedDictionary<string, byte[]> Files = new SortedDictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// True when the safety area holds files.
        /// </summary>
        public bool HasSafetyFiles
        {
            get { return ContainsFiles(FileArea.Safety); }
        }

        /// <summary>
        /// True when the area holds at least one file.
        /// </summary>
        public bool ContainsFiles(FileArea fileArea)
        {
            return GetFileNames(fileArea).Count > 0;
        }

        /// <summary>
        /// The names of the files directly in the area, in name order.
        /// </summary>
        public IList<string> GetFileNames(FileArea fileArea)
        {
            string folder = GetFolderName(fileArea);
            string prefix = folder.Length == 0 ? string.Empty : folder + "/";
            var fileNames = new List<string>();
            foreach (string path in Files.Keys)
            {
                if (path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && path.IndexOf('/', prefix.Length) < 0)
                {
                    fileNames.Add(path.Substring(prefix.Length));
                }
            }

            return fileNames;
        }

        /// <summary>
        /// Opens a read-only stream on the content of a file of the area; null when the area has no such file.
        /// </summary>
        public Stream OpenFile(string fileName, FileArea fileArea)
        {
            byte[] content;
            return Files.TryGetValue(GetPath(fileName, fileArea), out content) ? new MemoryStream(content, false) : null;
        }

        /// <summary>
        /// The path of a file of an area inside the archive.
        /// </summary>
        internal static string GetPath(string fileName, FileArea fileArea)
        {
            string folder = GetFolderName(fileArea);
            return folder.Length == 0 ? fileName : folder + "/" + fileName;
        }

        private void ReadFile(ZipArchiveEntry entry)
        {
            using (var stream = entry.Open())
            using (var content = new MemoryStream())
            {
                stream.CopyTo(content);
                Files[entry.FullName.Replace('\\', '/')] = content.ToArray();
            }
        }
    }
}
