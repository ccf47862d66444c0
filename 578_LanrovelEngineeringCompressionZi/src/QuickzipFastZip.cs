using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;

namespace Lanrovel.Engineering.Compression.Zip
{
    /// <summary>
    /// Same operations as QuickZip, built on SharpZipLib's FastZip, which works on whole folders.
    /// </summary>
    public static class QuickZipFastZip
    {
        #region Zipping Files
        public static void Zip(string zipFileName, params string[] filesToZip)
        {
            Zip(zipFileName, string.Empty, true, true, true, filesToZip);
        }

        public static void Zip(string zipFileName, bool replaceExistingFiles, bool recursive, bool preservePaths, params string[] filesToZip)
        {
            Zip(zipFileName, string.Empty, replaceExistingFiles, recursive, preservePaths, filesToZip);
        }

        /// <summary>
        /// Unlike QuickZip, a null password is accepted here and treated the same as an empty one.
        /// </summary>
        public static void Zip(string zipFileName, string encryptionPassword, bool replaceExistingFiles, bool recursive, bool preservePaths, params string[] filesToZip)
        {
            if (zipFileName is null) throw new ArgumentNullException(nameof(zipFileName));
            if (filesToZip is null) throw new ArgumentNullException(nameof(filesToZip));

            if (File.Exists(zipFileName) && !replaceExistingFiles)
                throw new IOException("The specified zip file already exists and overwrite is not allowed.");

            var directory = Path.GetDirectoryName(zipFileName);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            FastZip fastZip = new FastZip();

            if (!string.IsNullOrEmpty(encryptionPassword))
            {
                fastZip.Password = encryptionPassword;
                fastZip.EntryEncryptionMethod = ZipEncryptionMethod.AES256;
            }

            // Loop through each path in filesToZip
            foreach (var path in filesToZip)
            {
                // Every call to CreateZip writes zipFileName from scratch, so with several inputs
                // only the last processed path remains in the archive.
                if (Directory.Exists(path))
                {
                    // Zip entire directory
                    fastZip.CreateZip(zipFileName, path, recursive, preservePaths ? null : ".*");
                }
                else if (File.Exists(path))
                {
                    // Single file
                    string tempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                    // FastZip zips a folder, so a single file is copied alone into a unique temp
                    // folder and that folder is zipped instead.
                    Directory.CreateDirectory(tempDir);
                    string tempFile = Path.Combine(tempDir, Path.GetFileName(path));
                    File.Copy(path, tempFile, true);

                    // Zip the temporary folder containing the single file
                    fastZip.CreateZip(zipFileName, tempDir, recursive, null);

                    // Clean up
                    Directory.Delete(tempDir, true);
                }
            }
        }
        #endregion

        #region Unzipping Files

        /// <summary>
        /// Unzips a zip file to a specified folder, with support for patterns and nested folders.
        /// </summary>
        public static void Unzip(string zipFileName, string destinationFolder, bool replaceExistingFiles, bool recursive, bool preservePaths, params string[] filesToUnzip)
        {
            // Unlike QuickZip, this version does not skip entries whose paths resolve outside the
            // destination folder.
            if (zipFileName == null) throw new ArgumentNullException(nameof(zipFileName));
            if (destinationFolder == null) throw new ArgumentNullException(nameof(destinationFolder));
            if (!File.Exists(zipFileName)) throw new FileNotFoundException("The specified zip file does not exist.", zipFileName);

            if (!Directory.Exists(destinationFolder))
                Directory.CreateDirectory(destinationFolder);

            FastZip fastZip = new FastZip
            {
                RestoreDateTimeOnExtract = true,
                RestoreAttributesOnExtract = true
            };

            // If the user only wants to extract certain patterns, convert them into a file filter string
            string fileFilter = null;
            // The patterns are joined with '|' and passed to FastZip as a file filter, where each
            // pattern is read as a regular expression rather than a wildcard.
            if (filesToUnzip != null && filesToUnzip.Length > 0)
            {
                // SharpZipLib allows a filter with patterns separated by '|'.
                fileFilter = string.Join("|", filesToUnzip);
            }

            // If user wants to replace existing files, we simply extract them; otherwise skip them.
            // SharpZipLib doesn't provide a direct "skip if exists" option for FastZip, so we do a custom approach if needed.
            if (!replaceExistingFiles || !recursive || !preservePaths)
            {
                // Extract to temp, then copy the wanted files to the final location.
                string tempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                // The whole filtered archive is extracted to a temp folder first, so it needs
                // enough temporary disk space for everything that matches.
                Directory.CreateDirectory(tempDir);

                // Extract to temp folder
                fastZip.ExtractZip(zipFileName, tempDir, fileFilter);

                // Now copy from temp to destination, skipping existing files unless replacing
                foreach (var file in Directory.GetFiles(tempDir, "*", SearchOption.AllDirectories))
                {
                    // produce the destination path
                    var relativePath = file.Substring(tempDir.Length).TrimStart(Path.DirectorySeparatorChar);
                    if (!recursive && relativePath.IndexOf(Path.DirectorySeparatorChar) >= 0) continue;
                    // The path relative to the temp root keeps the archive's folder layout at the
                    // destination when paths are preserved.
                    var destinationPath = Path.Combine(destinationFolder, preservePaths ? relativePath : Path.GetFileName(relativePath));

                    if (replaceExistingFiles || !File.Exists(destinationPath))
                    {
                        var dir = Path.GetDirectoryName(destinationPath);
                        if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                        // Unless replacing, files already present at the destination are left as
                        // they are; only new ones are copied.
                        File.Copy(file, destinationPath, replaceExistingFiles);
                    }
                }
                // Cleanup
                Directory.Delete(tempDir, true);
            }
            else
            {
                // Just do the extraction
                fastZip.ExtractZip(zipFileName, destinationFolder, fileFilter);
            }
        }
    }
        #endregion
}
