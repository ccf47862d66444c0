using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ICSharpCode.SharpZipLib.Zip.Compression;
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.Zip.Exceptions;
using System;
using SysDir = System.IO.Directory;
using ZipException = Lanrovel.Engineering.Compression.Zip.Exceptions.ZipException;
using System.IO;
using System.Linq;

namespace Lanrovel.Engineering.Compression.Zip
{
    /// <summary>
    /// Provides functionality for managing and manipulating ZIP archives as part of a virtual file system.
    /// </summary>
    /// <remarks>The <see cref="ZipArchive"/> class represents a ZIP archive and provides methods for reading,
    /// writing, and modifying its contents. It supports both on-disk and in-memory ZIP files and allows for batch updates to
    /// optimize performance. Encryption and decryption passwords can be set to secure archive contents. The class is
    /// designed for scenarios where ZIP archives need to be treated as extensions of the file system, enabling seamless
    /// integration with file and directory operations.</remarks>
    public class ZipArchive : ZippedFolder, IDisposable, IBatchUpdateable
    {
        #region fields

        #region readonly fields

        /// <summary>
        /// Encapsulates the ZIP file as an <see cref="AbstractFile"/>
        /// representing underlying stream or disk file location.
        /// </summary>
        private readonly AbstractFile _zipFile;
        #endregion fields



        #region updating fields

        // Indicates whether a batch update (BeginUpdate/EndUpdate) is in progress.
        private bool _isUpdating;

        // Flag to indicate if the ZIP has been closed/disposed.
        private bool _isClosed;

        // Default passwords provided by the user.
        private string _defaultEncryptionPassword;
        /// <summary>
        /// The encryption and decryption passwords are stored separately, but both setters write
        /// the same single Password on the open zip instance, so whichever was set last is used.
        /// </summary>
        private string _defaultDecryptionPassword;

        // Password set last through either setter; applied whenever the zip is opened.
        private string? _lastSetPassword;

        // Internal state management.
        private bool _disposed;

        // Path of the ZIP file used to open the underlying zip library instance.
        private string zipFilePath;
        #endregion fields

        #endregion fields

        #region properties

        /// <summary>
        /// Gets the underlying file or stream that represents the ZIP archive.
        /// </summary>
        /// <remarks>Use this property to access the file or stream that backs the ZIP archive.  If the archive
        /// was opened from a file path, the property returns a <see cref="DiskFile"/> instance. If the archive
        /// was created from an existing <see cref="AbstractFile"/>, the property returns that instance.</remarks>
        public AbstractFile ZipFile
        {
            // Encapsulated readonly file-system-object encapsulating the ZIP file.
            // Either a DiskFile if the constructor was invoked with
            // a filepath, or the file the constructor was invoked with.
            get => _zipFile;
        }

        /// <inheritdoc/>
        public override AbstractFile HostFile
        {
            // The folder's host file is the archive itself, the same object ZipFile returns.
            get => _zipFile;
        }

        /// <summary>
        /// Opened lazily, and closed and set to null by HandleZipClosing and Dispose, so a null
        /// value means "not open right now".
        /// </summary>
        ZipFile? _sharpZipFile;

        /// <summary>
        /// Provides access to the underlying <see cref="ICSharpCode.SharpZipLib.Zip.ZipFile"/> instance, ensuring it is initialized and accessible.
        /// </summary>
        /// <remarks>This property ensures that the zip library instance is properly initialized before being 
        /// accessed. If it is not already initialized, it will be initialized upon access.  Additionally, it verifies
        /// that the file is accessible and reopens it if necessary.</remarks>
        internal ZipFile ProtectedZip
        {
            // Any failure, including a failed health read of the comment, closes the instance and
            // opens it again once; if that second open throws, the exception is not caught here.
            get
            {
                try
                {
                    if (_sharpZipFile is null)
                    {
                        InitSharpZipLib();
                    }

                    // Simple operation to verify the file is accessible
                    _ = _sharpZipFile?.ZipFileComment;
                }
                catch (Exception ex)
                {
                    // Any access issue - try repair
                    _sharpZipFile?.Close();
                    InitSharpZipLib();

                    if (_sharpZipFile is null)
                        throw new InvalidZipStructureException(
                            "Failed to initialize zip library.",
                            zipFilePath!,
                            ex);

                }
                // Not null here: either the open succeeded or the code above threw.
                return _sharpZipFile!;
            }
        }

        /// <summary>
        /// After every open, the password set last is applied, so a password set earlier is kept
        /// when the zip is reopened.
        /// </summary>
        private void InitSharpZipLib()
        {
            // Open the actual zip file
            _sharpZipFile = OpenZipFile(zipFilePath!);

            // Assign passwords from ZipArchive members
            _sharpZipFile.Password = _lastSetPassword;
        }


        /// <summary>
        /// Presents the default compression level for all entries.
        /// </summary>
        public virtual CompressionLevel DefaultCompressionLevel
        {
            get;
            set;
        }

        /// <summary>
        /// Presents the default password for the whole zip structure.
        /// It is applied to entries which don't demand some special configuration.
        /// </summary>
        public string? DefaultEncryptionPassword
        {
            get => _defaultEncryptionPassword;
            set
            {
                _defaultEncryptionPassword = value;
                _lastSetPassword = value;
                // Only pushed to an open instance; a closed one receives the password through
                // InitSharpZipLib when it is next opened.
                if (_sharpZipFile is not null)
                    ProtectedZip.Password = value;
            }
        }

        /// <summary>
        /// Presents the default password for the whole zip structure.
        /// It is applied to entries which don't demand some special configuration.
        /// </summary>
        public string? DefaultDecryptionPassword
        {
            get => _defaultDecryptionPassword;
            set
            {
                _defaultDecryptionPassword = value;
                _lastSetPassword = value;
                if (_sharpZipFile is not null)
                    ProtectedZip.Password = value;
            }
        }

        // If non-zero, prevents the zip from closing so partial batch updates can continue
        internal int ActiveStreams
        {
            // Counts streams into the archive that are still open; HandleZipClosing keeps the zip
            // open while this is above zero.
            get;
            set;
        } = 0;

        /// <summary>
        /// Indicates if the zip should remain open after updates, useful for partial or streaming updates. Only to be used if 
        /// encapsulated in using statement or properly closing the zip on your own!
        /// </summary>
        internal bool SkipClosing
        {
            // While true, HandleZipClosing does nothing, so the instance stays open until the flag
            // is cleared or Dispose runs.
            get;
            set;
        } = false;

        #endregion properties

        #region constructors

        /// <summary>
        /// Initializes a new instance of the ZipArchive class using the specified file path as the underlying ZIP archive.
        /// </summary>
        /// <remarks>The constructor sets up the archive to operate on the file specified by path. All archive
        /// operations will be performed directly on this file. Ensure that the file is accessible and not locked by
        /// another process before creating the archive instance.</remarks>
        /// <param name="path">The full path to the ZIP archive file to be used. Cannot be null, empty, or consist only of white-space characters.</param>
        public ZipArchive(string path)
            : base("", createTempDir())  // pass "" as ZIP-root path
        {
            // The root folder path is "" and every instance gets its own new temp folder, which
            // CleanupTempDir deletes.
            if (string.IsNullOrWhiteSpace(path))
                throw new ArgumentException(nameof(path));

            // The archive is not opened or created here; that happens on the first access to
            // ProtectedZip.
            _zipFile = new DiskFile(path);

            zipFilePath = path;

            // The ZipArchive is effectively both the container and the file system
            // for our in-archive items.
            this.ZipArchive = this;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZipArchive"/> class using the specified file as the underlying ZIP archive.
        /// </summary>
        /// <param name="file">The file that represents the ZIP archive. Must point to a valid ZIP file. Cannot be null.</param>
        public ZipArchive(AbstractFile file)
            : base("", createTempDir())
        {
            // OpenZipFile uses this path only for disk files; memory, zipped and stream files are
            // opened through their own streams.
            _zipFile = file ?? throw new ArgumentNullException(nameof(file));

            zipFilePath = file.FullName;

            // The ZipArchive is effectively both the container and the file system
            // for our in-archive items.
            this.ZipArchive = this;
        }

        /// <summary>
        /// Runs before either constructor body, so a temp folder is created even when the argument
        /// checks then throw.
        /// </summary>
        static string createTempDir()
        {
            string tempDir = Path.Combine(
                Path.GetTempPath(),
                "CustomZip_" + Guid.NewGuid().ToString("N"));

            SysDir.CreateDirectory(tempDir);
            return tempDir;
        }

        /// <summary>
        /// Finalizer for ZipArchive
        /// </summary>
        ~ZipArchive()
        {
            // Dispose can throw if committing fails; the finalizer ignores such errors. It also
            // closes managed objects that may already have been finalized.
            try
            {
                Dispose();
            }
            catch
            {
                // Ignore errors in finalizer
            }
            CleanupTempDir(); // Extra cleanup in finalizer
        }

        /// <summary>
        /// Errors are swallowed so cleanup can be called again and from the finalizer without
        /// throwing.
        /// </summary>
        private void CleanupTempDir()
        {
            try
            {
                if (SysDir.Exists(TempDirPath))
                {
                    SysDir.Delete(TempDirPath, true);
                }
            }
            catch
            {
                // Ignore cleanup errors in finalizer
            }
        }

        #endregion constructors

        #region Updating the zip

        /// <summary>
        /// Begins a batch update on the ZIP. Call this before AddFile/AddDirectory
        /// to write all new or updated entries in a single pass, then call
        /// EndUpdate() to commit changes to disk/stream.
        /// </summary>
        public void BeginUpdate()
        {
            // Nested calls are not counted: a second BeginUpdate does nothing, and the first
            // EndUpdate commits everything.
            if (_isUpdating)
                return;

            // Set before the library call, so if BeginUpdate fails the flag and SkipClosing stay
            // set until EndUpdate runs.
            _isUpdating = true;

            // Disable closing until batch update is complete
            SkipClosing = true;

            // Start the ZipFile's update mode
            try
            {
                // Opening the zip through ProtectedZip may create the file if it did not exist
                // yet.
                ProtectedZip.BeginUpdate();
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to begin zip update.", _zipFile, ex);
            }
        }

        /// <summary>
        /// Ends a batch update, committing all changes and signalling
        /// that the update session is finished.
        /// </summary>
        public void EndUpdate()
        {
            // EndUpdate without a matching BeginUpdate does nothing.
            if (!_isUpdating)
                return;

            try
            {
                ProtectedZip.CommitUpdate();
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to commit zip update.", _zipFile, ex);
            }
            finally
            {
                // Reset even when the commit fails, so a failed batch cannot leave the zip stuck
                // open.
                _isUpdating = false;

                // Re-enable automatic closing
                SkipClosing = false;
                // Closing writes the committed result to the file or stream and releases its
                // handle.
                HandleZipClosing();
            }
        }
        #endregion Updating the zip


        #region closing the zip

        /// <summary>
        /// Dispose closes the zip if one is open, and performs any remaining updates.
        /// </summary>
        public override void Dispose()
        {
            // A repeated call skips commit and close but still tries to delete the temp folder.
            if (!_isClosed)
            {
                // Pending updates are committed rather than thrown away; a failed commit is rolled
                // back and then reported.
                if (_sharpZipFile is not null && _sharpZipFile.IsUpdating)
                {
                    try
                    {
                        _sharpZipFile.CommitUpdate();
                    }
                    catch (Exception ex)
                    {
                        _sharpZipFile.AbortUpdate();
                        throw new ZipException("Failed to finalize zip update during disposal.", _zipFile, ex);
                    }
                }
                // The zip instance is closed before the host file is disposed, because it may
                // still be writing to that file's stream.
                _sharpZipFile?.Close();
                _sharpZipFile = null;

                // Call base class cleanup
                base.Dispose();
                _zipFile?.Dispose();
                _isClosed = true;
            }
            CleanupTempDir(); // Delete the scaffolding directory
        }

        /// <summary>
        /// Helper method to open a zip library instance from a file path, with fallback for
        /// locked or in-use files, and create if needed.
        /// </summary>
        private ZipFile? OpenZipFile(string path)
        {
            // Memory, zipped and stream files are opened on their writable stream; the path is
            // used only for files on disk.
            if (string.IsNullOrWhiteSpace(path)) throw new ArgumentException(nameof(path));
            try
            {
                if (_zipFile is MemoryFile memoryFile) return new ZipFile(memoryFile.OpenWrite());
                if (_zipFile is ZippedFile zippedFile) return new ZipFile(zippedFile.OpenWrite());
                if (_zipFile is StreamFile s) return new ZipFile(s.OpenWrite());

                // A missing or empty file is no zip yet: an empty archive is written first.
                if (!System.IO.File.Exists(path) || new System.IO.FileInfo(path).Length == 0)
                {
                    using (var newZip = ICSharpCode.SharpZipLib.Zip.ZipFile.Create(path))
                    {
                        newZip.BeginUpdate();
                        newZip.CommitUpdate();
                    }
                }

                // Attempt read-write, allowing Delete|Read|Write sharing so that
                // external processes can also attempt to access, but may still fail.
                var stream = new FileStream(
                    path,
                    FileMode.OpenOrCreate,
                    FileAccess.ReadWrite,
                    FileShare.Delete | FileShare.Read | FileShare.Write
                );
                return new ZipFile(stream);
            }
            catch (IOException ex)
            {
                // Possibly locked by another process or thread
                Console.WriteLine(
                    $"[WARN] Could not open '{path}' for write. " +
                    $"Locked by another process. Exception: {ex.Message}"
                );

                // Attempt read-only with shared delete|read|write
                try
                {
                    var roStream = new FileStream(
                        path,
                        FileMode.Open,
                        FileAccess.Read,
                        FileShare.Delete | FileShare.Read | FileShare.Write
                    );
                    // Read-only fallback: reading works, but committing an update on this instance
                    // will fail.
                    return new ZipFile(roStream);
                }
                catch (IOException ioEx)
                {
                    // As a last resort an empty archive is written at path, unless a file with
                    // content already exists there.
                    Console.WriteLine($"[WARN] Read-only also failed: {ioEx.Message}");
                    var existing = new FileInfo(path);
                    if (existing.Exists && existing.Length > 0)
                        throw;

                    // Last resort: create a new empty archive, then reopen it read-write
                    using (var tmpZip = ICSharpCode.SharpZipLib.Zip.ZipFile.Create(path))
                    {
                        tmpZip.BeginUpdate();
                        tmpZip.CommitUpdate();
                    }
                    var rwStream = new FileStream(
                        path,
                        FileMode.OpenOrCreate,
                        FileAccess.ReadWrite,
                        FileShare.Delete | FileShare.Read | FileShare.Write
                    );
                    return new ZipFile(rwStream);
                }
            }
        }

        /// <summary>
        /// A missing file is created fresh, and an existing file that cannot be read is replaced by
        /// an empty archive.
        /// </summary>
        private static ZipFile? OpenZipFile(AbstractFile file)
        {
            if (file is null) throw new ArgumentNullException(nameof(file));

            // Some strategy: open if it exists, or create fresh if not.
            string path = file.FullName;

            try
            {
                // If the file exists, "ZipFile(...)" can open it
                return file.Exists ? new ZipFile(path) : ICSharpCode.SharpZipLib.Zip.ZipFile.Create(path);
            }
            catch
            {
                // If there's an error reading an existing zip, fallback: create new file
                using (var tmpZip = ICSharpCode.SharpZipLib.Zip.ZipFile.Create(path))
                {
                    tmpZip.BeginUpdate();
                    tmpZip.CommitUpdate();
                }
                return new ZipFile(path);
            }
        }

        /// <summary>
        /// If we are not in a batch update and the underlying Zip is open
        /// without updates, close automatically to flush everything to disk/stream.
        /// </summary>
        internal void HandleZipClosing()
        {
            // If we are forced to keep the ZIP open (e.g., partial updates, streaming, 
            // large operations pending), do nothing until we explicitly unlock
            if (SkipClosing)
                return;

            // Errors while closing are ignored, and _sharpZipFile then stays set to the old
            // instance.
            try
            {
                // If something is currently open, not in batch update mode
                // and no streams are active, close it.
                if (_sharpZipFile is not null
                    && _sharpZipFile.IsUpdating == false
                    && ActiveStreams == 0)
                {
                    _sharpZipFile?.Close();
                    _sharpZipFile = null;
                }
            }
            catch (Exception)
            {
                // Non-fatal error, do nothing
            }
        }
        #endregion closing the zip
    }
}
