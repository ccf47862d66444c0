/*
 * Helpers that the project-archive categories use to move repository folders into and out of an
 * archive. They look up repository sources, profiles, extensions and HTML5 controls, map item
 * names to folders under a repository root, and pack or unpack a folder tree as zip bytes. A
 * saving category first resolves a source with GetSourceByName. It then turns the item name into a
 * folder with ProfileFolder or ExtensionFolder and hands that folder to
 * CreateZippedFolderStructure. Extraction goes the other way through a temporary file, which is
 * deleted afterwards with retries. Each folder path built from a name passes EnsureBelowFolder, so
 * a name whose resolved path leaves its category folder is rejected with ArgumentException.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Compression.Zip;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    static class ArchiveCategoryUtils
    {
        /// <summary>
        /// One 64 KiB buffer reused by every CopyStream call instead of allocating one per copy.
        /// </summary>
        private static readonly byte[] s_buffer = new byte[65536];

        public static IRepositorySource GetSourceByName(string stReposName)
        {
            if (stReposName == null)
            {
                throw new ArgumentNullException("stReposName");
            }

            // Linear scan using ordinal, case-sensitive string equality; the first source whose
            // name matches wins, and null means no source has that name.
            foreach (IRepositorySource src in APEnvironment.VisualElementRepository.Sources)
            {
                if (src.Name == stReposName)
                {
                    return src;
                }
            }

            return null;
        }

        public static IRepositorySource GetSystemRepository()
        {
            // The first source flagged Internal is taken as the system repository; the result is
            // null if none is.
            foreach (IRepositorySource src in APEnvironment.VisualElementRepository.Sources)
            {
                if (src.Internal)
                {
                    return src;
                }
            }

            return null;
        }

        public static IRepositoryProfile FindProfileByName(RepositorySource src, string stProfileName)
        {
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }

            if (stProfileName == null)
            {
                throw new ArgumentNullException("stProfileName");
            }

            // The lookup itself belongs to the source; this method only insists on both arguments.
            return src.FindProfileByName(stProfileName, false);
        }

        public static IRepositoryProfile FindExtensionByName(IRepositorySource2 src, string stExtensionName)
        {
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }
            if (stExtensionName == null)
            {
                throw new ArgumentNullException("stProfileName");
            }
            // Only sources that also implement IRepositorySource3 expose AvailableExtensions, so
            // any other source is rejected here.
            if (!(src is IRepositorySource3))
            {
                throw new ArgumentNullException("src");
            }

            // Entries whose Profile is not an IVisualizationExtension are skipped; display names
            // compare case-insensitively, and the first match is returned, or null if none
            // matches.
            foreach (IRepositoryProfile prfl in ((IRepositorySource3)src).AvailableExtensions)
            {
                if (prfl.Profile is IVisualizationExtension && ((IVisualizationExtension)prfl.Profile).DisplayName.Equals(stExtensionName, StringComparison.OrdinalIgnoreCase))
                {
                    return prfl;
                }
            }

            return null;
        }

        public static IVisualElementIdentification FindHTML5ControlByName(IRepositorySource2 src, string stHTML5ControlName)
        {
            // Casts straight to IRepositorySource4, so a source without that interface throws
            // InvalidCastException; a source with no HTML5 content gives null.
            IRepositoryContent content = ((IRepositorySource4)src).AvailableHtml5Controls;
            if (content == null)
            {
                return null;
            }

            // The name is split at commas and parentheses, and pieces 2, 0 and 1 go to the lookup
            // in that order as they are: "A,B,C" yields "C", "A", "B". A name with fewer than
            // three pieces throws IndexOutOfRangeException at ids[2].
            string[] ids = stHTML5ControlName.Split(new[] {',', '(', ')'});

            return APEnvironment.VisualElementRepository.FindInstalledHtml5Control(content, ids[2], ids[0], ids[1], true);
        }

        public static byte[] CreateZippedFolderStructure(string stRootPath)
        {
            if (stRootPath == null)
            {
                throw new ArgumentNullException("stRootPath");
            }

            // Only files are listed, recursively; folders appear solely through the paths of files
            // inside them, so an empty folder gets no entry.
            string[] stsFilesFolders = System.IO.Directory.GetFiles(stRootPath, "*.*", System.IO.SearchOption.AllDirectories);

            ZipOutputStream streamZ = null;
            ChunkedMemoryStream streamMemory = null;

            try
            {
                Crc32 crc = new Crc32();

                streamMemory = new ChunkedMemoryStream();
                streamZ = new ZipOutputStream(streamMemory);
                // Level 0 asks for no compression.
                streamZ.SetLevel(0);

                foreach (string stFilesFolders in stsFilesFolders)
                {
                    AuthFileStream stream = null;

                    try
                    {
                        // Cuts the root plus one separator off the full path: root C:\r and file
                        // C:\r\a\b.txt give the entry name a\b.txt. This needs stRootPath to be
                        // given without a trailing separator.
                        string stPathInZipArchive = stFilesFolders.Remove(0, stRootPath.Length + 1);

                        stream = AuthFile.OpenRead(stFilesFolders);

                        // Each file is read whole into memory, so its CRC and size can be set on
                        // the entry before PutNextEntry writes the header.
                        byte[] bytes = new byte[stream.Length];
                        stream.Read(bytes, 0, bytes.Length);

                        string stFileName = System.IO.Path.GetFileName(stFilesFolders);

                        ZipEntry entry = new ZipEntry(stPathInZipArchive);
                        entry.DateTime = AuthFile.GetLastWriteTime(stFilesFolders);
                        entry.Size = stream.Length;

                        // One Crc32 instance serves all files, so it must be reset before each
                        // one.
                        crc.Reset();
                        crc.Update(bytes);
                        entry.Crc = crc.Value;

                        streamZ.PutNextEntry(entry);
                        streamZ.Write(bytes, 0, bytes.Length);
                    }
                    finally
                    {
                        if (stream != null)
                        {
                            stream.Close();
                        }
                    }
                }
            }
            finally
            {
                // Closing the zip stream ends the archive, and the memory bytes are read only
                // after that.
                if (streamZ != null)
                {
                    streamZ.Close();
                }
            }

            if (streamMemory == null)
            {
                throw new InvalidOperationException("No memory stream for creating visurepository archive");
            }

            return streamMemory.ToArray();
        }

        public static void ExtractZippedFolderStructure(string stRootpath, System.IO.Stream stream)
        {
            // ZipFile.ExtractToDirectory takes a file path, so the stream is first copied to a
            // temporary file.
            string stTempFile = CreateTemporaryFileCopy(stream);
            try
            {
                // ExtractToDirectory throws IOException if a file it would write already exists
                // under stRootpath.
                System.IO.Compression.ZipFile.ExtractToDirectory(stTempFile, stRootpath);
            }
            finally
            {
                // Runs on success and on failure alike, so the temporary copy does not outlive the
                // call.
                SafeDeleteTempFile(stTempFile);
            }
        }

        /// <summary>
        /// Gets the full path of the specified profile disregarding whether it exists or not
        /// </summary>
        /// <param name="stReposPath">Path of the repository</param>
        /// <param name="stProfileName">Name of the profile</param>
        /// <returns>Path of the profile</returns>
        public static string ProfileFolder(string stReposPath, string stProfileName)
        {
            if (stReposPath == null)
            {
                throw new ArgumentNullException("stReposPath");
            }
            if (stProfileName == null)
            {
                throw new ArgumentNullException("stProfileName");
            }

            // Example: the name "..\x" under C:\R resolves to C:\R\x, which lies outside
            // C:\R\profiles, so EnsureBelowFolder rejects it.
            string stFolderRoot = System.IO.Path.Combine(stReposPath, "profiles");
            return EnsureBelowFolder(stFolderRoot, System.IO.Path.Combine(stFolderRoot, stProfileName));
        }

        /// <summary>
        /// Gets the full path of the specified profile disregarding whether it exists or not
        /// </summary>
        /// <param name="stReposPath">Path of the repository</param>
        /// <param name="stProfileName">Name of the profile</param>
        /// <returns>Path of the profile</returns>
        public static string ExtensionFolder(string stReposPath, string stProfileName)
        {
            if (stReposPath == null)
            {
                throw new ArgumentNullException("stReposPath");
            }
            if (stProfileName == null)
            {
                throw new ArgumentNullException("stProfileName");
            }

            // Example: ControlInterface, Remote extension, PC
            // profiles\PC\remote\ControlInterface_Remote.easvp
            string stFolderRoot = System.IO.Path.Combine(stReposPath, "extensions");
            // Pieces are trimmed and nested as piece 2, then 0, then 1: "ControlInterface, Remote
            // extension, PC" gives extensions\PC\ControlInterface\Remote extension. Fewer than
            // three pieces throw IndexOutOfRangeException.
            string[] stsDisplayNames = stProfileName.Split(new[] { ',', '(', ')' });
            return EnsureBelowFolder(stFolderRoot, System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(stFolderRoot, stsDisplayNames[2].Trim()), stsDisplayNames[0].Trim()), stsDisplayNames[1].Trim()));
        }

        /// <summary>
        /// Gets the full path of the specified profile disregarding whether it exists or not
        /// </summary>
        /// <param name="stReposPath">Path of the repository</param>
        /// <param name="stProfileName">Name of the profile</param>
        /// <returns>Path of the profile</returns>
        public static string HTML5ControlFolder(string stReposPath, string stProfileName)
        {
            if (stReposPath == null)
            {
                throw new ArgumentNullException("stReposPath");
            }
            if (stProfileName == null)
            {
                throw new ArgumentNullException("stProfileName");
            }

            // Example: ComponentInterface, Button, HTML5
            // HTML5controls\HTML5\Button\ComponentInterface_Button.easvhtml5c
            string stFolderRoot = System.IO.Path.Combine(stReposPath, "html5controls");
            // Same layout as ExtensionFolder: "ComponentInterface, Button, HTML5" gives
            // html5controls\HTML5\ComponentInterface\Button.
            string[] stsDisplayNames = stProfileName.Split(new[] { ',', '(', ')' });
            return EnsureBelowFolder(stFolderRoot, System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(stFolderRoot, stsDisplayNames[2].Trim()), stsDisplayNames[0].Trim()), stsDisplayNames[1].Trim()));
        }

        private static string EnsureBelowFolder(string stFolderRoot, string stPath)
        {
            // The root is normalized and given exactly one trailing separator, so a sibling such
            // as profiles2 does not pass as being below profiles. A path that resolves to the root
            // itself is rejected as well.
            string stFullRoot = System.IO.Path.GetFullPath(stFolderRoot).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string stFullPath = System.IO.Path.GetFullPath(stPath);
            // Both sides are resolved full paths, and the comparison ignores case.
            if (!stFullPath.StartsWith(stFullRoot, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException(string.Format("'{0}' is not located below '{1}'.", stPath, stFolderRoot));
            }

            // Returns the path as passed in, not the normalized one.
            return stPath;
        }

        private static string CreateTemporaryFileCopy(System.IO.Stream stream)
        {
            // The random file name is combined with the temporary folder, so the temporary file
            // lands there.
            string stTempFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());

            AuthFileStream fileStream = null;
            try
            {
                fileStream = new AuthFileStream(stTempFile, System.IO.FileMode.Create, System.IO.FileAccess.Write);

                // Copies from the stream's current position to its end.
                CopyStream(stream, fileStream);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            // The caller owns the returned file and must delete it; ExtractZippedFolderStructure
            // does so through SafeDeleteTempFile.
            return stTempFile;
        }

        private static void CopyStream(System.IO.Stream source, System.IO.Stream dest)
        {
            int nCnt;

            // Loops until Read returns 0, writing only the count actually read each time.
            while ((nCnt = source.Read(s_buffer, 0, s_buffer.Length)) > 0)
            {
                dest.Write(s_buffer, 0, nCnt);
            }
        }

        private static void SafeDeleteTempFile(string stFile)
        {
            // Up to 10 attempts 250 ms apart, about 2.5 s in all, stopping as soon as the file is
            // gone. An exception from Delete is not caught and leaves the loop. If the file still
            // exists after the last try, the method returns without error.
            for (int i = 0; i < 10; i++)
            {
                if (AuthFile.Exists(stFile))
                {
                    AuthFile.Delete(stFile);
                }

                if (!AuthFile.Exists(stFile))
                {
                    break;
                }

                System.Threading.Thread.Sleep(250);
            }
        }
    }
}
