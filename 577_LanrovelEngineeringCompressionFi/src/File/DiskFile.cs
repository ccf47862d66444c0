using Lanrovel.Engineering.Compression.FileSystem.Exceptions;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using System;
using System.IO;

namespace Lanrovel.Engineering.Compression.FileSystem.File
{

    /// <summary>
    /// Facade class to a file. Used to access regular drive/USB/network files.
    /// </summary>
    public class DiskFile : AbstractFile
    {
        private readonly FileInfo _fileInfo;


        /// <summary>
        /// Represents a physical file on disk.
        /// </summary>
        /// <param name="path">Full path of the file on disk.</param>
        public DiskFile(string path) : base(path) 
        {
            _fileInfo = new FileInfo(path);
        }

        /// <summary>
        /// Indicates whether file exists
        /// </summary>
        public override bool Exists
        {
            get
            {
                // FileInfo caches its state, so Refresh is needed to see changes made after
                // construction or by other code.
                _fileInfo.Refresh();
                return _fileInfo.Exists;
            }
        }

        /// <summary>
        /// Size of the file in bytes
        /// </summary>
        public override long Size
        {
            get
            {
                _fileInfo.Refresh();
                // A missing file reports size 0 instead of throwing.
                return _fileInfo.Exists ? _fileInfo.Length : 0L;
            }
        }

        /// <summary>
        /// Creation date and time of the file.
        /// </summary>
        public override DateTime CreationDateTime
        {
            get
            {
                _fileInfo.Refresh();
                // A missing file reports default(DateTime) instead of throwing.
                return _fileInfo.Exists ? _fileInfo.CreationTime : default(DateTime);
            }
        }

        /// <summary>
        /// Date and time when file was last written to
        /// </summary>
        public override DateTime LastWriteDateTime
        {
            get
            {
                _fileInfo.Refresh();
                return _fileInfo.Exists ? _fileInfo.LastWriteTime : default(DateTime);
            }
        }

        /// <summary>
        /// Opens the file for reading
        /// </summary>
        /// <returns>A FileStream opened for reading</returns>
        public override Stream OpenRead()
        {
            // Sharing read, write and delete lets other handles keep using or removing the file
            // while this stream is open.
            return new FileStream(_fileInfo.FullName, FileMode.Open, FileAccess.Read,
                FileShare.Read | FileShare.Write | FileShare.Delete);
        }

        /// <summary>
        /// Opens the file for reading with specified file sharing mode
        /// </summary>
        /// <param name="fileshare">File sharing mode</param>
        /// <returns>A FileStream opened for reading</returns>
        public override Stream OpenRead(FileShare fileshare)
        {
            return new FileStream(_fileInfo.FullName, FileMode.Open, FileAccess.Read,
                fileshare);
        }

        /// <summary>
        /// Opens the file for writing
        /// </summary>
        /// <returns>A FileStream opened for writing</returns>
        public override Stream OpenWrite()
        {
            try
            {
                // OpenOrCreate keeps existing bytes; writing shorter content leaves the old tail
                // in the file.
                return new FileStream(_fileInfo.FullName, FileMode.OpenOrCreate, FileAccess.Write,
                    FileShare.Read | FileShare.Write | FileShare.Delete);
            }
            catch (IOException ioEx)
            {
                throw new FileSystemIOException("Failed to open file for writing.", ioEx);
            }
        }

        /// <summary>
        /// Opens the file for writing, optionally overwriting it
        /// </summary>
        /// <param name="overwrite">True to overwrite existing file; false to open existing</param>
        /// <returns>A FileStream opened for writing</returns>
        public override Stream OpenWrite(bool overwrite)
        {
            try
            {
                if (overwrite)
                {
                    // FileMode.Create truncates an existing file to zero length before writing.
                    return new FileStream(_fileInfo.FullName, FileMode.Create, FileAccess.Write,
                    FileShare.Read | FileShare.Write | FileShare.Delete);
                }
                else
                {
                    return new FileStream(_fileInfo.FullName, FileMode.OpenOrCreate, FileAccess.Write,
                   FileShare.Read | FileShare.Write | FileShare.Delete);
                }
            }
            catch (IOException ioEx)
            {
                throw new FileSystemIOException("Failed to open file for writing.", ioEx);
            }
        }

        /// <summary>
        /// Creates a new file for writing (overwrites if exists)
        /// </summary>
        /// <returns>A FileStream opened for writing</returns>
        public override Stream CreateWrite()
        {
            try
            {
                string directory = _fileInfo.DirectoryName;
                // Missing parent directories are created so the stream can open on a fresh path.
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory); // ✅ ensure directory exists
                }

                return new FileStream(_fileInfo.FullName, FileMode.Create, FileAccess.Write,
                    FileShare.Read | FileShare.Write | FileShare.Delete);
            }
            catch (IOException ioEx)
            {
                throw new FileSystemIOException("Failed to create file for writing.", ioEx);
            }
        }
        /// <summary>
        /// Copies the file to the specified destination path on disk.
        /// If the file already exists at the destination, it will be overwritten.
        /// </summary>
        /// <param name="destinationPath">
        /// The full path where the file should be copied, including the file name.
        /// </param>
        /// <exception cref="FileSystemIOException">
        /// Thrown if a file system error occurs while copying the file.
        /// </exception>
        public override void CopyTo(string destinationPath)
        {
            // Checks existence first so a missing source is reported as ItemDoesNotExistException,
            // not an IO error.
            if (!Exists) throw new ItemDoesNotExistException(this);

            try
            {
                string destFolder = Path.GetDirectoryName(destinationPath);
                if (!string.IsNullOrEmpty(destFolder) && !Directory.Exists(destFolder))
                {
                    Directory.CreateDirectory(destFolder);
                }
                // The destination is always overwritten if it exists.
                _fileInfo.CopyTo(destinationPath, overwrite: true);
            }
            catch (IOException ioEx)
            {
                throw new FileSystemIOException("Failed to copy file to destination path.", ioEx);
            }
        }


        /// <summary>
        /// Copies the file to the destination folder, optionally overwriting an existing file with the same name.
        /// </summary>
        /// <param name="destinationFolder">Destination folder on disk.</param>
        /// <param name="replaceExistingFiles">Whether to overwrite an existing file with the same name.</param>
        /// <returns>The copied <see cref="AbstractFile"/> in the destination folder.</returns>
        /// <exception cref="ItemDoesNotExistException">Thrown if the source file does not exist.</exception>
        public override FileSystemItem CopyTo(AbstractFolder destinationFolder, bool replaceExistingFiles)
        {
            if (!Exists) throw new ItemDoesNotExistException(this);
            if (destinationFolder == null) throw new ArgumentNullException(nameof(destinationFolder));

            if (!destinationFolder.Exists)
            {
                // Create destination folder if it doesn't exist
                destinationFolder.Create();
            }

            // destPath is computed but the destination is taken from destinationFolder.GetFile.
            string destPath = Path.Combine(destinationFolder.FullName, Name);
            AbstractFile destFile = destinationFolder.GetFile(Name);

            // If source and destination are the same path
            if (string.Equals(FullName, destFile.FullName, StringComparison.OrdinalIgnoreCase))
            {    
                if (!replaceExistingFiles)
                    throw new ItemAlreadyExistsException("The destination file already exists and overwrite is not specified.");

                // Overwrite in place
                try
                {
                    // Reading all bytes and writing them back leaves the content the same but
                    // updates the last write time.
                    byte[] content = System.IO.File.ReadAllBytes(FullName);
                    System.IO.File.WriteAllBytes(FullName, content);

                    // Refresh _fileInfo since file already exists
                    destFile = new DiskFile(FullName);
                    return destFile;
                }
                catch (IOException ioEx)
                {
                    throw new FileSystemIOException("Failed to overwrite the same file.", ioEx);
                }
            }

            // Source != destination
            if (destFile.Exists && !replaceExistingFiles)
                throw new ItemAlreadyExistsException("The destination file already exists and overwrite is not specified.");

            // The destination is deleted before copying, so a failed copy can leave nothing at the
            // destination.
            try
            {
                // Delete existing file if overwrite is allowed
                if (destFile.Exists)
                    destFile.Delete();

                // Copy the file safely
                using (var source = this.OpenRead())
                using (var dest = destFile.CreateWrite())
                    source.CopyTo(dest);

                // Refresh destination file info if it is a DiskFile
                if(destFile is DiskFile destDiskFile)
                    destDiskFile._fileInfo.Refresh();

                return destFile;
            }
            catch (IOException ioEx)
            {
                throw new FileSystemIOException("Failed to copy file to destination folder.", ioEx);
            }
        }

        /// <summary>
        /// Creates the file on disk if it does not already exist.
        /// </summary>
        public override void Create()
        {
            try
            {
                // An existing file is left untouched; only a missing one is created empty.
                if (!Exists)
                {
                    string directory = _fileInfo.DirectoryName;
                    if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory); // ensure directory exists
                    }

                    // The stream from Create is disposed at once so no handle stays open on the
                    // new file.
                    using (_fileInfo.Create())
                    { } // create empty file

                    _fileInfo.Refresh(); // refresh after creation
                }
            }
            catch (IOException ioEx)
            {
                throw new FileSystemIOException("Failed to create file.", ioEx);
            }
        }

        /// <summary>
        /// Deletes the file from disk.
        /// </summary>
        public override void Delete()
        {
            // Uses Exists, which refreshes the FileInfo state before checking.
            if (!Exists) throw new ItemDoesNotExistException(this);

            try
            {
                _fileInfo.Delete();
                // Refresh keeps the cached state in step with the deletion for later property
                // reads.
                _fileInfo.Refresh(); // keep _fileInfo in sync
            }
            catch (IOException ioEx)
            {
                throw new FileSystemIOException("Failed to delete file.", ioEx);
            }
        }

        /// <summary>
        /// Returns the parent folder of the file.
        /// </summary>
        public override AbstractFolder ParentFolder
        {
            get
            {
                string directory = _fileInfo.DirectoryName;
                // A new DiskFolder is returned on every call.
                return string.IsNullOrEmpty(directory) ? null : new DiskFolder(directory);
            }
        }

        protected override AbstractFolder DoRootFolder
        {
            get
            {
                // The root is the volume part of the path, for example "C:\" for "C:\a\b.txt".
                string rootDir = Path.GetPathRoot(_fileInfo.FullName);
                return new DiskFolder(rootDir);
            }
        }

        /// <summary>
        /// Returns the path as normalised by FileInfo, not the string passed to the constructor.
        /// </summary>
        protected override string FilePath => _fileInfo.FullName;

        /// <summary>
        /// Disposes this file.
        /// </summary>
        public override void Dispose() { }
    }
}
