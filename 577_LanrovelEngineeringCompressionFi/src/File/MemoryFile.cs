/*
 * Keeps file content in memory in a ChunkedMemoryStream and shares it per path through
 * MemoryStorage. Each constructor builds a path and a parent folder, then InitFromStorage either
 * adopts the stream and metadata of the instance already registered for that path, or registers
 * this instance with a fresh stream. Writers get a WrappedMemoryStream that forwards to whatever
 * stream the file currently holds and bumps the last-write time. OpenRead hands back that same
 * stream rewound to zero. Delete keeps the path registered as an empty, non-existing entry,
 * whereas Dispose of the registered instance drops the path.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering.Compression.FileSystem.Exceptions;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.FileSystem.Storage;

namespace Lanrovel.Engineering.Compression.FileSystem.File
{
    /// <summary>
    /// Represents an in-memory file in the file system abstraction.
    /// </summary>
    public class MemoryFile : AbstractFile, IDisposable
    {
        /// <summary>
        /// Parent folder, set once in the constructor; the root lookup walks upward from it.
        /// </summary>
        private readonly AbstractFolder _parent;
        /// <summary>
        /// Content store. It is null only after Dispose, which makes Exists false and OpenRead
        /// throw.
        /// </summary>
        private ChunkedMemoryStream _memoryStream;
        private DateTime _creationDateTime;
        private DateTime _lastWriteDateTime;
        /// <summary>
        /// Existence flag, kept separate from the content. Delete clears it but leaves an empty
        /// stream, and opening a writer or calling Create sets it again.
        /// </summary>
        private bool _exists;

        #region Ctor

        /// <summary>
        /// Uses a random name under the temp directory, so each instance normally starts with its
        /// own unregistered path and a fresh stream.
        /// </summary>
        public MemoryFile()
            : base(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()))
        {
            _parent = new MemoryFolder(Path.GetTempPath());
            InitFromStorage(FilePath);
        }

        /// <summary>
        /// The directory part of name becomes the parent. A bare name such as "a.txt" has no
        /// directory part and gets a folder named "MemoryRoot" instead.
        /// </summary>
        public MemoryFile(string name)
            : base(name)
        {
            var dir = Path.GetDirectoryName(name);
            _parent = !string.IsNullOrEmpty(dir) ? new MemoryFolder(dir) : new MemoryFolder("MemoryRoot");
            InitFromStorage(FilePath);
        }

        /// <summary>
        /// fullName is combined under rootName, and rootName alone becomes the parent even when
        /// fullName has subfolders; for example ("r", "x/y.txt") gives the parent "r".
        /// </summary>
        public MemoryFile(string rootName, string fullName)
            : base(Path.Combine(rootName, fullName))
        {
            _parent = new MemoryFolder(rootName);
            InitFromStorage(FilePath);
        }

        /// <summary>
        /// parent.FullName is read in the base call before this body runs, so parent must be
        /// non-null.
        /// </summary>
        public MemoryFile(AbstractFolder parent, string name)
            : base(Path.Combine(parent.FullName, name))
        {
            _parent = parent == null ? null : parent;
            InitFromStorage(FilePath);
        }
        
        /// <summary>
        /// Uses the same path handling as the single-name constructor. The exists value only takes
        /// effect when no instance is registered yet for the path.
        /// </summary>
        public MemoryFile(string name, bool exists)
            : base(name)
        {
            var dir = Path.GetDirectoryName(name);
            _parent = !string.IsNullOrEmpty(dir) ? new MemoryFolder(dir) : new MemoryFolder("MemoryRoot");
            this.InitFromStorage(this.FilePath, new bool?(exists));
        }


        /// <summary>
        /// The exists value applies only to a newly registered path; an already registered file
        /// keeps its own flag.
        /// </summary>
        public MemoryFile(AbstractFolder parent, string name, bool exists)
            : base(Path.Combine(parent.FullName, name))
        {
            this._parent = parent;
            this.InitFromStorage(this.FilePath, new bool?(exists));
        }
        

        /// <summary>
        /// Looking files up by path makes every instance for one path share state. When one is
        /// registered, this instance copies its stream reference, so both read and write the same
        /// bytes, and also copies its flag and timestamps. Otherwise a new stream with 1 MB chunks
        /// is created, exists defaults to true, both timestamps start at the current time, and this
        /// instance becomes the registered one.
        /// </summary>
        private void InitFromStorage(string filePath, bool? exists = null)
        {
            var existing = MemoryStorage.TryGetFile(filePath);
            if (existing != null)
            {
                _memoryStream = existing._memoryStream;
                _exists = existing._exists;
                _creationDateTime = existing._creationDateTime;
                _lastWriteDateTime = existing._lastWriteDateTime;
            }
            else
            {
                _memoryStream = new ChunkedMemoryStream(1048576);
                _exists = exists ?? true;
                _creationDateTime = DateTime.UtcNow;
                _lastWriteDateTime = _creationDateTime;
                MemoryStorage.RegisterFile(filePath, this);
            }
        }

        #endregion

        #region IFileSystemComponent

        public override AbstractFolder ParentFolder => _parent;

        public override DateTime CreationDateTime => _creationDateTime;

        public override DateTime LastWriteDateTime => _lastWriteDateTime;

        /// <summary>
        /// Both conditions matter: a deleted file has a stream but a false flag, while a disposed
        /// file has the flag but no stream.
        /// </summary>
        public override bool Exists => _exists && _memoryStream != null;

        /// <summary>
        /// Reports the stream's logical length, or 0 after Dispose.
        /// </summary>
        public override long Size => _memoryStream?.Length ?? 0L;

        #endregion

        #region AbstractFolder members

        /// <summary>
        /// Returns the root file system item for a given path.
        /// </summary>
        protected override AbstractFolder DoRootFolder
        {
            get
            {
                // Climbs ParentFolder links from the parent until a folder reports no parent, and
                // returns that folder. A new "MemoryRoot" folder is the fallback only when the
                // parent itself is null.
                var folder = this._parent;
                while (folder?.ParentFolder != null)
                    folder = folder.ParentFolder;
                return folder ?? new MemoryFolder("MemoryRoot");
            }
        }

        /// <summary>
        /// Keeps the last-write time strictly increasing. If the clock has not moved past the
        /// stored value, for example for two writes within the same tick, the new value is the
        /// stored one plus one tick, so each write registers as a change.
        /// </summary>
        internal void UpdateLastWrite()
        {
            var now = DateTime.UtcNow;
            if (now <= _lastWriteDateTime)
            {
                now = _lastWriteDateTime.AddTicks(1);
            }

            _lastWriteDateTime = now;
        }

        public override Stream OpenRead()
        {
            if (_memoryStream == null)
            {
                throw new ItemDoesNotExistException(this);
            }

            // Returns the shared content stream itself rather than a copy. Any other reader or
            // writer of this file moves the same position.
            _memoryStream.Position = 0;
            return _memoryStream;
        }

        /// <summary>
        /// The share mode has no effect on an in-memory stream.
        /// </summary>
        public override Stream OpenRead(FileShare fileShare) => OpenRead();

        /// <summary>
        /// The writer marks the file as existing and writes at the current position of the shared
        /// stream, without truncating.
        /// </summary>
        public override Stream OpenWrite()
        {
            return new WrappedMemoryStream(this);
        }

        /// <summary>
        /// With overwrite true, the content is cleared and the position reset before the writer is
        /// returned.
        /// </summary>
        public override Stream OpenWrite(bool overwrite)
        {
            return new WrappedMemoryStream(this, overwrite);
        }


        /// <summary>
        /// Only the logical length drops to 0; allocated chunks are kept, and later writes
        /// overwrite them.
        /// </summary>
        public void ClearContent()
        {
            _memoryStream.SetLength(0);
            _memoryStream.Position = 0;
            UpdateLastWrite();
        }

        public override Stream CreateWrite()
        {
            // Replaces the stream with a new empty one instead of truncating the old one.
            _memoryStream = new ChunkedMemoryStream(1048576); // Clear existing content on create/overwrite
            _exists = true;
            UpdateLastWrite(); // Update LastWrite
            return new WrappedMemoryStream(this);
        }

        /// <summary>
        /// Leaves the content alone, so a deleted file comes back with its empty stream. The
        /// creation time is kept unless it is still the default value.
        /// </summary>
        public override void Create()
        {
            _exists = true;
            UpdateLastWrite();
            if (_creationDateTime == default)
                _creationDateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Rewinds the shared stream and copies it into a file on disk, which File.Create creates
        /// or truncates. Only IOException is wrapped; other errors, such as access denial, pass
        /// through unchanged.
        /// </summary>
        public override void CopyTo(string destinationPath)
        {
            if (!Exists)
            {
                throw new ItemDoesNotExistException(this);
            }

            try
            {
                using (var fs = System.IO.File.Create(destinationPath))
                {
                    _memoryStream.Position = 0;
                    CopyStreamBuffered(_memoryStream, fs);
                }
            }
            catch (IOException ex)
            {
                throw new FileSystemIOException("Failed to copy memory file to destination path.", ex);
            }
        }

        /// <summary>
        /// Creates the destination folder if needed, then refuses to replace an existing file
        /// unless replaceExistingFiles is set. An existing file is deleted and reused; otherwise
        /// CreateFile makes one. CreateWrite starts it empty before the bytes are copied, and a
        /// MemoryFile destination gets one more last-write bump after the copy.
        /// </summary>
        public override FileSystemItem CopyTo(AbstractFolder destinationFolder, bool replaceExistingFiles)
        {
            if (!Exists)
            {
                throw new ItemDoesNotExistException(this);
            }

            if (destinationFolder is null)
            {
                throw new ArgumentNullException(nameof(destinationFolder));
            }

            if (!destinationFolder.Exists)
            {
                destinationFolder.Create();
            }

            // The null-conditional checks let a null result be treated like a missing file, which
            // then falls back to CreateFile.
            var existing = destinationFolder.GetFile(Name);
            if (existing?.Exists == true && !replaceExistingFiles)
            {
                throw new ItemAlreadyExistsException("Destination file exists and overwrite not specified.");
            }

            try
            {
                if (existing?.Exists == true)
                {
                    existing.Delete();
                }

                var newFile = existing ?? destinationFolder.CreateFile(Name);
                using (var src = OpenRead())
                using (var dest = newFile.CreateWrite())
                {
                    CopyStreamBuffered(src, dest);
                }

                if (newFile is MemoryFile mf)
                {
                    mf.UpdateLastWrite();
                }

                return newFile;
            }
            catch (IOException ex)
            {
                throw new FileSystemIOException("Failed to copy memory file to destination folder.", ex);
            }
        }
        
        private static void CopyStreamBuffered(Stream src, Stream dst)
        {
            const int BufferSize = 65536; // 64 KB
            // ArrayPool may hand back a larger array, so each read is capped at BufferSize. The
            // finally block returns the buffer to the pool even when a read or write throws.
            var buffer = ArrayPool<byte>.Shared.Rent(BufferSize);
            try
            {
                int bytesRead;
                while ((bytesRead = src.Read(buffer, 0, BufferSize)) > 0)
                {
                    dst.Write(buffer, 0, bytesRead);
                }
            }
            finally
            {
                ArrayPool<byte>.Shared.Return(buffer);
            }
        }

        /// <summary>
        /// Deletes the file and its contents.
        /// </summary>
        public override void Delete()
        {
            // After disposing and unregistering, this instance is registered again with a fresh
            // empty stream and a false flag. A later MemoryFile for the same path therefore adopts
            // the deleted state instead of starting as existing.
            _memoryStream?.Dispose();
            _exists = false;
            MemoryStorage.RemoveFile(FilePath);
            _memoryStream = new ChunkedMemoryStream(1048576);
            MemoryStorage.RegisterFile(FilePath, this);
            UpdateLastWrite();
        }

        #endregion

        #region IDispose members

        public override void Dispose()
        {
            _memoryStream?.Dispose();
            _memoryStream = null;
            // Unlike Delete, Dispose of the registered instance leaves the path unregistered, so a
            // later MemoryFile for this path starts empty.
            if (ReferenceEquals(MemoryStorage.TryGetFile(FilePath), this))
                MemoryStorage.RemoveFile(FilePath);
            GC.SuppressFinalize(this);
        }

        ~MemoryFile()
        {
            // Runs the same cleanup as Dispose when an instance is finalized without having been
            // disposed.
            Dispose();
        }

        #endregion

        #region Nested Class

        /// <summary>
        /// A write handle that looks up the file's current stream on every call, so it follows a
        /// stream swapped in by CreateWrite or Delete. Disposing it does not dispose that stream,
        /// because Stream's base dispose does nothing here.
        /// </summary>
        private class WrappedMemoryStream : Stream
        {
            private readonly MemoryFile _file;

            /// <summary>
            /// Marks the file as existing as soon as the handle is opened, before any byte is
            /// written.
            /// </summary>
            public WrappedMemoryStream(MemoryFile file, bool clearExisting = false)
            {
                _file = file;
                _file._exists = true;
                if (clearExisting)
                {
                    _file.ClearContent();
                }
            }

            public override bool CanRead => _file._memoryStream.CanRead;
            public override bool CanSeek => _file._memoryStream.CanSeek;
            public override bool CanWrite => _file._memoryStream.CanWrite;
            public override long Length => _file._memoryStream.Length;

            public override long Position
            {
                get => _file._memoryStream.Position;
                set => _file._memoryStream.Position = value;
            }

            public override void Flush() => _file._memoryStream.Flush();
            public override int Read(byte[] buffer, int offset, int count) => _file._memoryStream.Read(buffer, offset, count);
            public override long Seek(long offset, SeekOrigin origin) => _file._memoryStream.Seek(offset, origin);

            /// <summary>
            /// Content changes bump the last-write time; Read and Seek do not.
            /// </summary>
            public override void SetLength(long value)
            {
                _file._memoryStream.SetLength(value);
                _file.UpdateLastWrite();
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                _file._memoryStream.Write(buffer, offset, count);
                _file.UpdateLastWrite(); // Update LastWrite
            }
        }
        
        /// <summary>
        /// Holds content in a list of fixed-size byte arrays that are added on demand as writes
        /// reach them, so growing never copies earlier bytes. _length is the logical end, which may
        /// fall below or beyond the allocated chunks.
        /// </summary>
        public class ChunkedMemoryStream : Stream
        {
            private readonly int _chunkSize;
            private readonly List<byte[]> _chunks = new List<byte[]>();
            private long _length;
            private long _position;

            public ChunkedMemoryStream(int chunkSize = 1048576) // 1MB default
            {
                _chunkSize = chunkSize;
            }

            /// <summary>
            /// Splits each write at chunk boundaries. With 1048576-byte chunks, position 1048000
            /// and count 1000 put 576 bytes at the end of chunk 0 and 424 at the start of chunk 1,
            /// which is added first. Every missing chunk up to the target index is allocated, and
            /// the length becomes the largest position reached.
            /// </summary>
            public override void Write(byte[] buffer, int offset, int count)
            {
                while (count > 0)
                {
                    int chunkIndex = (int)(_position / _chunkSize);
                    int chunkOffset = (int)(_position % _chunkSize);
                    while (chunkIndex >= _chunks.Count)
                        _chunks.Add(new byte[_chunkSize]);

                    int toCopy = Math.Min(count, _chunkSize - chunkOffset);
                    Buffer.BlockCopy(buffer, offset, _chunks[chunkIndex], chunkOffset, toCopy);
                    _position += toCopy;
                    offset += toCopy;
                    count -= toCopy;
                    _length = Math.Max(_length, _position);
                }
            }

            /// <summary>
            /// Reads up to count bytes but never past _length, splitting across chunks like Write;
            /// for example, 10 bytes stored with position 8 and count 100 returns 2. Where _length
            /// extends past the allocated chunks, such as after SetLength grew it, zeros are
            /// returned for that range.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                if (_position >= _length)
                {
                    return 0;
                }

                int totalRead = 0;
                while (count > 0 && _position < _length)
                {
                    int chunkIndex = (int)(_position / _chunkSize);
                    int chunkOffset = (int)(_position % _chunkSize);
                    int toRead = (int)Math.Min(count, _length - _position);
                    int bytesToCopy = Math.Min(toRead, _chunkSize - chunkOffset);
                    if (chunkIndex >= _chunks.Count)
                        Array.Clear(buffer, offset, bytesToCopy);
                    else
                        Buffer.BlockCopy(_chunks[chunkIndex], chunkOffset, buffer, offset, bytesToCopy);
                    _position += bytesToCopy;
                    offset += bytesToCopy;
                    count -= bytesToCopy;
                    totalRead += bytesToCopy;
                }

                return totalRead;
            }

            public override long Length => _length;

            public override long Position
            {
                get => _position;
                set => _position = value;
            }

            public override bool CanRead => true;
            public override bool CanSeek => true;
            public override bool CanWrite => true;
            public override void Flush() { /* in-memory, nothing to do */ }

            /// <summary>
            /// Moves the position without bounds checks. A position past the end makes Read return
            /// 0, and a later Write extends the length to that point.
            /// </summary>
            public override long Seek(long offset, SeekOrigin origin)
            {
                switch (origin)
                {
                    case SeekOrigin.Begin: _position = offset; break;
                    case SeekOrigin.Current: _position += offset; break;
                    case SeekOrigin.End: _position = _length + offset; break;
                }

                return _position;
            }

            /// <summary>
            /// Changes only the logical length; chunks are neither freed nor allocated.
            /// </summary>
            public override void SetLength(long value) => _length = value;
        }

        #endregion
    }
}
