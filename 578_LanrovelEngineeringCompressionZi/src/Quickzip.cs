/*
 * Builds and extracts zip archives with SharpZipLib streams. Zip collects the given files and the
 * contents of given folders into one list, removes the output archive itself from it, then writes
 * each file as an entry, AES-256 encrypted when a password is given. Unzip reads entries in
 * archive order and skips those that are folders, nested when not recursive, unmatched by the
 * wildcard patterns, or resolving outside the destination, before copying the rest out. The
 * shorter Zip overloads forward to the full one with an empty password, which means no encryption.
 * GetRelativePath supplies entry names, and AppendDirectorySeparatorChar supplies the destination
 * root used in the bounds check.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Engineering.Compression.Zip
{
    public static class QuickZip
    {
        #region Zipping Files

        /// <summary>
        /// Creates a zip file from specified files or folders.
        /// </summary>
        public static void Zip(string zipFileName, params string[] filesToZip)
        {
            // Replacing, recursion and path preservation are all on, and there is no password.
            Zip(zipFileName, string.Empty, true, true, true, filesToZip);
        }

        public static void Zip(string zipFileName, bool replaceExistingFiles, bool recursive, bool preservePaths, params string[] filesToZip)
        {
            Zip(zipFileName, string.Empty, replaceExistingFiles, recursive, preservePaths, filesToZip);
        }

        /// <summary>
        /// Helper method to calculate relative path
        /// </summary>
        private static string GetRelativePath(string baseDir, string filePath)
        {
            if (string.IsNullOrEmpty(baseDir)) throw new ArgumentNullException(nameof(baseDir));
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException(nameof(filePath));

            // The trailing separator makes the base URI a folder. Base "C:\data" with file
            // "C:\data\a\b.txt" yields "data/a/b.txt", while "C:\data\" yields "a/b.txt".
            var baseUri = new Uri(AppendDirectorySeparatorChar(Path.GetFullPath(baseDir)));
            var fileUri = new Uri(Path.GetFullPath(filePath));

            var relativeUri = baseUri.MakeRelativeUri(fileUri);
            // MakeRelativeUri escapes characters such as spaces as %20, and unescaping restores
            // them.
            var relativePath = Uri.UnescapeDataString(relativeUri.ToString());
            return relativePath.Replace('/', Path.DirectorySeparatorChar);
        }

        private static string AppendDirectorySeparatorChar(string path)
        {
            if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                return path + Path.DirectorySeparatorChar;
            }
            return path;
        }

        /// <summary>
        /// Creates a zip file from specified files or folders.
        /// </summary>
        public static void Zip(string zipFileName, string encryptionPassword, bool replaceExistingFiles, bool recursive, bool preservePaths, params string[] filesToZip)
        {
            if (zipFileName is null) throw new ArgumentNullException(nameof(zipFileName));
            // Null is rejected here, and an empty string is the no-encryption value.
            if (encryptionPassword is null) throw new ArgumentNullException(nameof(encryptionPassword));
            if (filesToZip is null) throw new ArgumentNullException(nameof(filesToZip));

            // This check runs before any file is touched, so a refused call leaves nothing behind.
            if (File.Exists(zipFileName) && !replaceExistingFiles)
                throw new IOException("The specified zip file already exists and overwrite is not allowed.");

            var filesList = new List<string>();
            foreach (var path in filesToZip)
            {
                // A path that is neither an existing file nor an existing folder is skipped
                // without error.
                if (File.Exists(path))
                {
                    filesList.Add(path);
                }
                else if (Directory.Exists(path))
                {
                    var searchOption = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                    filesList.AddRange(Directory.GetFiles(path, "*.*", searchOption));
                }
            }

            // The archive being replaced is left out, as it is truncated while the list is zipped.
            var zipFullPath = Path.GetFullPath(zipFileName);
            // Backslash separators indicate a case-insensitive file system, so there "C:\Out.zip"
            // and "c:\out.zip" count as the same file.
            var pathComparison = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            filesList.RemoveAll(f => string.Equals(Path.GetFullPath(f), zipFullPath, pathComparison));

            // This is empty when zipFileName has no folder part, for example "out.zip", and then
            // nothing is created.
            var directory = Path.GetDirectoryName(zipFileName);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            // File.Create truncates an existing archive, which is why it was removed from the list
            // above.
            using (var fs = File.Create(zipFileName))
            using (var zipStream = new ZipOutputStream(fs))
            {
                if (!string.IsNullOrEmpty(encryptionPassword))
                    zipStream.Password = encryptionPassword;

                foreach (var filePath in filesList)
                {
                    string entryName;
                    // When the first input is a folder, each entry is named relative to the first
                    // folder in filesToZip. Otherwise the base is the file's own folder, so only
                    // the file name remains.
                    if (preservePaths)
                    {
                        // If the first given path is a directory, use the first provided directory as base
                        var baseDir = Directory.Exists(filesToZip.First())
                                      ? filesToZip.First(f => Directory.Exists(f))
                                      : Path.GetDirectoryName(Path.GetFullPath(filePath));

                        // Compute relative path
                        entryName = GetRelativePath(baseDir, filePath);
                    }
                    else
                    {
                        entryName = Path.GetFileName(filePath);
                    }

                    // Ensure forward slashes in entry
                    entryName = entryName.Replace('\\', '/');

                    // AESKeySize is 256 exactly when a password was set on the stream, and 0
                    // leaves the entry unencrypted.
                    var entry = new ZipEntry(entryName)
                    {
                        DateTime = File.GetLastWriteTime(filePath),
                        AESKeySize = string.IsNullOrEmpty(encryptionPassword) ? 0 : 256
                    };

                    // PutNextEntry must come before the data is written, and CloseEntry finishes
                    // that entry before the next one starts.
                    zipStream.PutNextEntry(entry);

                    using (var fileStream = File.OpenRead(filePath))
                    {
                        fileStream.CopyTo(zipStream);
                    }

                    zipStream.CloseEntry();
                }
                // With IsStreamOwner true, disposing zipStream closes fs as well; fs is also
                // disposed by its own using.
                zipStream.IsStreamOwner = true;
            }
        }
        #endregion

        #region Unzipping Files

        /// <summary>
        /// Unzips a zip file to a specified folder, with support for patterns and nested folders.
        /// </summary>
        public static void Unzip(string zipFileName, string destinationFolder, bool replaceExistingFiles, bool recursive, bool preservePaths, params string[] filesToUnzip)
        {
            if (zipFileName == null) throw new ArgumentNullException(nameof(zipFileName));
            if (destinationFolder == null) throw new ArgumentNullException(nameof(destinationFolder));
            // The destination folder is only created after the archive is known to exist.
            if (!File.Exists(zipFileName)) throw new FileNotFoundException("The specified zip file does not exist.", zipFileName);

            if (!Directory.Exists(destinationFolder))
                Directory.CreateDirectory(destinationFolder);

            // Blank patterns are dropped, so a call with only blank patterns extracts every entry.
            var patternsToMatch = filesToUnzip
                .Where(f => !string.IsNullOrWhiteSpace(f))
                .Select(f =>
                {
                    // Convert wildcard to regex
                    string pattern = "^" + Regex.Escape(f)
                            .Replace(@"\*", ".*")
                            .Replace(@"\?", ".") + "$";
                    // Regex.Escape turns "*" into "\*" and "?" into "\?", which are then replaced.
                    // "*.txt" becomes "^.*\.txt$". It is matched against the full entry name, so
                    // it also matches "sub/a.txt".
                    return new Regex(pattern, RegexOptions.IgnoreCase);
                })
                .ToArray();

            // The trailing separator keeps a sibling such as "C:\out2\x" from passing a StartsWith
            // test against "C:\out".
            string destinationRoot = AppendDirectorySeparatorChar(Path.GetFullPath(destinationFolder));

            using (var fs = File.OpenRead(zipFileName))
            using (var zipStream = new ZipInputStream(fs))
            {
                ZipEntry entry;
                while ((entry = zipStream.GetNextEntry()) != null)
                {
                    // Folder entries are skipped, and the folders files need are created below on
                    // demand.
                    if (entry.IsDirectory)
                    {
                        continue;
                    }

                    if (!recursive)
                    {
                        // Zip entry names use '/', so any slash means the entry sits in a
                        // subfolder.
                        if (entry.Name.Contains("/"))
                        {
                            continue;
                        }
                    }

                    // Skip entries that match none of the patterns
                    if (patternsToMatch.Length > 0 && !patternsToMatch.Any(r => r.IsMatch(entry.Name)))
                    {
                        continue;
                    }

                    // Without preservePaths only the file name is kept, flattening every entry
                    // into destinationFolder.
                    string filePath = preservePaths
                         ? Path.Combine(destinationFolder, entry.Name.Replace('/', Path.DirectorySeparatorChar))
                         : Path.Combine(destinationFolder, Path.GetFileName(entry.Name));

                    // Skip entries that would resolve outside the destination folder
                    filePath = Path.GetFullPath(filePath);
                    // GetFullPath resolves ".." segments, so an entry such as "../x.txt" ends up
                    // above destinationRoot and is dropped. The comparison is ordinal and
                    // case-sensitive.
                    if (!filePath.StartsWith(destinationRoot, StringComparison.Ordinal))
                    {
                        continue;
                    }

                    var directory = Path.GetDirectoryName(filePath);
                    if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                        Directory.CreateDirectory(directory);

                    // An existing file is left untouched unless replacing, in which case it is
                    // deleted first.
                    if (File.Exists(filePath))
                    {
                        if (!replaceExistingFiles)
                        {
                            continue;
                        }
                        else
                            File.Delete(filePath);
                    }
                    using (var fileStream = File.Create(filePath))
                    {
                        // The ZipInputStream yields only the current entry's decompressed data,
                        // ending at that entry's end.
                        zipStream.CopyTo(fileStream);
                    }
                }
            }
        }
        #endregion
    }
}
