/*
 * Holds back writes to a file so that an existing file is replaced only when Commit runs. If the
 * target already exists, writes go to a sibling path with "~" appended, and Commit copies that
 * over the target and deletes it. Otherwise writes go straight to the target. Disposing without a
 * prior Commit deletes whatever was written, so Commit must come before Dispose for the content to
 * be kept.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.ProjectFormat;
using FileAttributes = System.IO.FileAttributes;

namespace ELREVIA.Storages
{
    /// <summary>
    /// Transactional file stream which writes its content to a temporary file until Commit() is called
    /// </summary>
    /// <seealso cref="ELREVIA.ProjectFormat.ITransactionalStream" />
    public class TransactionalFileStream : ITransactionalStream
    {
        private readonly string _filePath;
        private readonly string _tempFilePath;

        private bool _commited;

        public Stream WritableStream { get; }

        public TransactionalFileStream(string filePathToFile, int bufferSize = 4096)
        {
            _filePath = filePathToFile;
            if (LongPathFile.Exists(filePathToFile))
            {
                // The existing target stays untouched while writing; for example, "C:\a\b.txt" is
                // written as "C:\a\b.txt~".
                _tempFilePath = filePathToFile + "~";

                WritableStream = LongPathFile.Open(_tempFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None,
                                                   bufferSize);
            }
            else
            {
                // Null marks direct writes to the target, a case that both Dispose and Commit
                // check.
                _tempFilePath = null;

                WritableStream = LongPathFile.Open(filePathToFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None,
                                                   bufferSize);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (WritableStream != null)
                {
                    WritableStream.Dispose();

                    try
                    {
                        if (_commited == false)
                        {
                            // Without a commit, this removes the temp file, or, when writing
                            // directly, the partly written target itself.
                            var path2 = _tempFilePath ?? _filePath;
                            if (LongPathFile.Exists(path2))
                            {
                                LongPathFile.Delete(path2);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        public StorageEntry Commit()
        {
            WritableStream.Flush();
            WritableStream.Close();

            // Copying with overwrite and then deleting replaces the target; without a temp file,
            // the content is already in place.
            if (_tempFilePath != null)
            {
                LongPathFile.Copy(_tempFilePath, _filePath, true);
                LongPathFile.Delete(_tempFilePath);
            }

            // Set before returning so that a later Dispose keeps the file.
            _commited = true;
            return new StorageEntry(new Uri(_filePath), LongPath.GetFileName(_filePath), FileEntryType.File,
                                    new FileInfo(_filePath).LastWriteTime,
                                    LongPathFile.GetAttributes(_filePath).HasFlag(FileAttributes.ReadOnly), true);
        }
    }
}
