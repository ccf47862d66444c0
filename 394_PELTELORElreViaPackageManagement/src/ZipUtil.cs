/*
 * Packs a directory tree into a zip archive, recursing through subfolders and storing entry names
 * relative to the source root. The public ZipDirectory sets the shared static basePath and opens
 * the archive. The private overload then adds entries through ZipFile, taking its entry names from
 * that prefix, so it only gives correct names after the public method has set it. Errors are
 * reported through the boolean result rather than thrown.
 */
using System;
using System.IO;
using System.IO.Compression;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.PackageManagement
{
    public static class ZipUtil
    {
        #region fields
        /// <summary>
        /// Compression level applied to every file and empty-folder entry.
        /// </summary>
        static CompressionLevel _compressionLevel = CompressionLevel.Optimal;
        #endregion

        #region 压缩文件夹
        static string basePath = "";
        public static bool ZipDirectory(string SourcePath, string targetFile, bool overwriteexisting)
        {
            // A trailing backslash is added so that stripping this prefix from full paths leaves
            // no leading separator.
            basePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\";
            bool result = true;
            ZipArchive archive = null;
            try
            {
                SourcePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\";
                if (LongPathDirectory.Exists(SourcePath))
                {
                    // An existing target is deleted when overwriting is allowed; otherwise the
                    // IOException is caught below and becomes a false result.
                    if (overwriteexisting && LongPathFile.Exists(targetFile))
                        DirectoryOperation.DeleteFileSync(targetFile);
                    else if (!overwriteexisting && LongPathFile.Exists(targetFile))
                        throw new IOException("File exists.");

                    // The archive owns the opened stream and is disposed in the finally block,
                    // which also writes out the archive's central directory.
                    archive = new ZipArchive(LongPathFile.Open(targetFile, FileMode.Create), ZipArchiveMode.Update);

                    // Top-level files are stored under their bare names, for example
                    // "C:\src\a.txt" becomes "a.txt".
                    string[] files = LongPathDirectory.GetFiles(SourcePath, "*", SearchOption.TopDirectoryOnly);
                    foreach (string filename in files)
                    {
                        FileInfo fi = new FileInfo(filename);
                        ZipFile(archive, SourcePath + fi.Name, fi.Name);
                    }

                    string[] dirs = LongPathDirectory.GetDirectories(SourcePath, "*", SearchOption.TopDirectoryOnly);
                    foreach (string dir in dirs)
                    {
                        // Entry names are made relative by stripping the source prefix, for
                        // example "C:\src\a\b" with base "C:\src\" gives "a\b".
                        string entryName = dir.Replace(basePath, "");
                        // Any failing subfolder marks the whole result as failed.
                        if (!ZipDirectory(archive, dir, entryName))
                            result = false;
                    }
                }
                else
                    result = false;
            }
            catch
            {
                // Any exception, including one from a single file, abandons the rest of the run
                // and reports false.
                result = false;
            }
            finally
            {
                archive?.Dispose();
            }
            return result;
        }
        static bool ZipDirectory(ZipArchive archive, string SourcePath, string entryName)
        {
            bool result = true;
            try
            {
                SourcePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\";
                // Files and subfolders are counted so that an empty folder can still be recorded.
                int count = 0;
                if (LongPathDirectory.Exists(SourcePath))
                {
                    string[] files = LongPathDirectory.GetFiles(SourcePath, "*", SearchOption.TopDirectoryOnly);
                    foreach (string filename in files)
                    {
                        count++;
                        // Nested names come from stripping basePath, for example "C:\src\a\b.txt"
                        // gives "a\b.txt".
                        string subentryName = filename.Replace(basePath, "");
                        ZipFile(archive, filename, subentryName);
                    }

                    string[] dirs = LongPathDirectory.GetDirectories(SourcePath, "*", SearchOption.TopDirectoryOnly);
                    foreach (string dir in dirs)
                    {
                        count++;
                        string subentryName = dir.Replace(basePath, "");
                        if (!ZipDirectory(archive, dir, subentryName))
                            result = false;
                    }

                    if (count == 0)
                        archive.CreateEntry(entryName + "/", _compressionLevel);
                }
            }
            catch
            {
                // A failure here skips the folder's remaining items, but the caller's loop goes on
                // with its other subfolders.
                result = false;
            }
            return result;
        }
        static void ZipFile(ZipArchive archive, string fileName, string entryName)
        {
            AuthFileStream fs = null;
            try
            {

                fs = LongPathFile.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, 1024, FileOptions.None);

                // The whole file is held in memory, sized by the stream length, before being
                // written to the entry.
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);

                ZipArchiveEntry entry = archive.CreateEntry(entryName, _compressionLevel);
                var lastWriteTime = LongPathFile.GetLastWriteTime(fileName);
                // Without this the entry would carry the time it was created rather than the
                // file's own write time.
                entry.LastWriteTime = lastWriteTime;

                using (Stream stream = entry.Open())
                {
                    stream.Write(buffer, 0, buffer.Length);
                }
            }
            finally
            {
                fs?.Close();
            }
        }
        #endregion

    }

}
