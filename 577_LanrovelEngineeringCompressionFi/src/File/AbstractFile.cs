using Lanrovel.Engineering.Compression.FileSystem.Exceptions;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using System;
using System.IO;

namespace Lanrovel.Engineering.Compression.FileSystem.File
{
    /// <summary>
    /// Base class for file system files. Must be overridden for any target storage system (eg. local disk, FTP, in-memory).
    /// </summary>

    public abstract class AbstractFile : FileSystemItem, IDisposable
    {

        // Parent folder of the file
        private readonly AbstractFolder _parent;

        /// <summary>
        /// Initializes a new instance of <see cref="AbstractFile"/>.
        /// Should be used by derived classes.
        /// </summary>
        /// <param name="path">Full path of the file</param>
        protected AbstractFile(string path)
        {
            // FilePath is virtual; a derived class that overrides it ignores this value.
            FilePath = path;
        }


        /// <summary>
        /// Returns this file as the host file.
        /// </summary>
        public override AbstractFile HostFile => this;

        /// <summary>
        /// Gets the path of the volume on which this <see cref="AbstractFile"/> resides
        /// </summary>
        public virtual string RootFolderPath
        {
            get
            {
                // Null or empty paths give null instead of letting Path.GetPathRoot run on them.
                if (string.IsNullOrEmpty(FilePath)) return null;
                string path = Path.GetPathRoot(FilePath);
                return path;
            }
        }

        #region Properties

        /// <summary>
        /// Gets the creation date and time of the file.
        /// </summary>
        public abstract DateTime CreationDateTime { get; }

        /// <summary>
        /// Gets the last write date and time of the file.
        /// </summary>
        public abstract DateTime LastWriteDateTime { get; }

        /// <summary>
        /// Gets the size of the file in bytes.
        /// </summary>
        public abstract long Size { get; }

        /// <summary>
        /// Gets the parent folder of the file.
        /// </summary>
        public abstract AbstractFolder ParentFolder { get; }
        #endregion

        #region Core (must override) Methods

        /// <summary>
        /// Opens the file for reading.
        /// </summary>
        public abstract Stream OpenRead();

        /// <summary>
        /// Opens the file for reading with file sharing control.
        /// </summary>
        public abstract Stream OpenRead(FileShare share);

        /// <summary>
        /// Opens or creates the file for writing.
        /// </summary>
        public abstract Stream OpenWrite();

        /// <summary>
        /// Opens or creates the file for writing, with the option to overwrite an existing file.
        /// </summary>
        /// <param name="overwrite">If true, overwrite an existing file; otherwise, open for writing only.</param>
        /// <returns>Stream for writing.</returns>
        public abstract Stream OpenWrite(bool overwrite);

        /// <summary>
        /// Creates or overwrites a new file for writing.
        /// </summary>
        public abstract Stream CreateWrite();

        /// <summary>
        /// Copies this file to a given destination path, overwriting if needed.
        /// </summary>
        /// <param name="destinationPath">Full path of the destination file.</param>
        public abstract void CopyTo(string destinationPath);

        /// <summary>
        /// Deletes this file from its storage.
        /// </summary>
        public abstract void Delete();

        #endregion

        #region Non-Core Methods

        /// <summary>
        /// Copies this file into a destination file, with optional overwrite.
        /// </summary>
        public virtual FileSystemItem CopyTo(AbstractFile file, bool overwrite)
        {
            // The source must exist, so a missing source never deletes the destination.
            if (!Exists) throw new ItemDoesNotExistException(this);
            if (file == null) throw new ArgumentNullException(nameof(file));

            // Overwrite is checked before the destination is touched, so a refused copy leaves it
            // as it was.
            if (file.Exists && !overwrite)
                throw new ItemAlreadyExistsException("The destination file already exists and overwrite is not specified.");

            try
            {
                // The old destination is deleted first, so a failure during the copy can leave no
                // destination file at all.
                if (file.Exists)
                    file.Delete();
                using (var source = this.OpenRead())
                using (var dest = file.CreateWrite())
                    source.CopyTo(dest);

                return file;
            }
            catch (IOException ioEx)
            {
                // IO errors are wrapped in FileSystemIOException; other exceptions pass through
                // unchanged.
                throw new FileSystemIOException("Failed to copy file.", ioEx);
            }
        }
        #endregion

        /// <summary>
        /// Disposes this file.
        /// </summary>
        public abstract void Dispose();
    }
}
