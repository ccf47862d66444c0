/*
 * Presents a caller-supplied stream as a file with a random temp-path name. The constructor takes
 * ownership of the stream. Writers get a WrappedStream that writes straight into it and updates
 * the last-write time and existence flag, while OpenRead returns a separate in-memory copy.
 * Create, Delete and the overwrite paths change only the flag, the timestamp, and the length and
 * position of that one stream. Dispose disposes the stream, after which the open methods throw
 * ObjectDisposedException.
 */
using System;
using System.IO;
using Lanrovel.Engineering.Compression.FileSystem.Folder;

namespace Lanrovel.Engineering.Compression.FileSystem.File
{
    /// <summary>
    /// A generic, read/write-capable file wrapper around an existing System.IO.Stream.
    /// Note: Writes go to the underlying stream directly; OpenRead returns an independent in-memory snapshot
    /// of the stream's content and requires a seekable stream.
    /// </summary>
    public class StreamFile : AbstractFile
    {
        private Stream _stream;
        private readonly DateTime _creationDateTime;
        private DateTime _lastWriteDateTime;
        private bool _exists;

        /// <summary>
        /// The random temp path is only a name, and nothing is created on disk. The stream is
        /// neither copied nor rewound, and timestamps use local time.
        /// </summary>
        public StreamFile(Stream stream)
            : base(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()))
        {
            if (stream is null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            _stream = stream;
            _creationDateTime = DateTime.Now;
            _lastWriteDateTime = _creationDateTime;
            _exists = true;
        }

        protected override AbstractFolder DoRootFolder
        {
            get
            {
                // No real folder backs the stream, so each call returns a new folder named
                // "StreamRoot".
                return new MemoryFolder("StreamRoot");
            }
        }

        /// <summary>
        /// Only sets the flag and the time; the content is left as it is.
        /// </summary>
        public override void Create()
        {
            _exists = true;
            _lastWriteDateTime = DateTime.Now;
        }

        /// <summary>
        /// Unlike MemoryFile, this reports failures with the standard FileNotFoundException and
        /// IOException. GetFile's result is used directly. After an optional Delete, its
        /// CreateWrite receives a full snapshot from OpenRead, so a non-seekable source fails here
        /// with NotSupportedException.
        /// </summary>
        public override FileSystemItem CopyTo(AbstractFolder destinationFolder, bool replaceExistingFiles)
        {
            if (!Exists)
            {
                throw new FileNotFoundException("Source file does not exist.", FilePath);
            }

            if (destinationFolder is null)
            {
                throw new ArgumentNullException(nameof(destinationFolder));
            }

            if (!destinationFolder.Exists)
            {
                destinationFolder.Create();
            }

            var dest = destinationFolder.GetFile(Name);
            if (dest.Exists && !replaceExistingFiles)
            {
                throw new IOException("The destination file already exists and overwrite is not specified.");
            }

            if (dest.Exists)
            {
                dest.Delete();
            }

            using (Stream src = this.OpenRead())
            using (Stream destStream = dest.CreateWrite())
            {
                src.CopyTo(destStream);
            }

            return dest;
        }

        public override bool Exists => _exists;

        public override DateTime CreationDateTime => _creationDateTime;

        public override DateTime LastWriteDateTime => _lastWriteDateTime;

        /// <summary>
        /// Length is read only when the stream can seek, since non-seekable streams do not support
        /// it; those report 0.
        /// </summary>
        public override long Size => (_stream != null && _stream.CanSeek) ? _stream.Length : 0L;

        public override Stream OpenRead()
        {
            if (_stream == null)
            {
                throw new ObjectDisposedException("StreamFile");
            }

            // If stream can provide bytes without seeking (e.g. MemoryStream), return a new handle by copying when possible.
            if (_stream is MemoryStream ms)
            {
                // Return a read-only memory stream copy, independent of the underlying stream.
                return new MemoryStream(ms.ToArray(), writable: false);
            }

            // If stream is seekable, we can return a read-only snapshot copy (copy everything into memory).
            if (_stream.CanSeek)
            {
                // Copies from offset 0 and then restores the original position, so open writers
                // keep their place in the shared stream.
                long originalPos = _stream.Position;
                _stream.Position = 0;
                var snapshot = new MemoryStream();
                _stream.CopyTo(snapshot);
                snapshot.Position = 0;
                _stream.Position = originalPos;
                return snapshot;
            }

            // If stream is not seekable, no snapshot can be taken.
            throw new NotSupportedException("Underlying stream is not seekable; cannot open a separate read stream safely.");
        }

        public override Stream OpenRead(FileShare share)
        {
            // Delegate to OpenRead() semantics: snapshot copy.
            return OpenRead();
        }

        /// <summary>
        /// Unlike OpenWrite(true), this neither truncates nor rewinds, so writes land at the
        /// stream's current position. The timestamp changes only on the first write, flush or
        /// length change.
        /// </summary>
        public override Stream OpenWrite()
        {
            if (_stream == null)
            {
                throw new ObjectDisposedException("StreamFile");
            }

            if (!_stream.CanWrite)
            {
                throw new NotSupportedException("Underlying stream is not writable.");
            }

            // Mark as existing.
            _exists = true;

            return new WrappedStream(this);
        }

        public override Stream OpenWrite(bool overwrite)
        {
            if (_stream == null)
            {
                throw new ObjectDisposedException("StreamFile");
            }

            if (!_stream.CanWrite)
            {
                throw new NotSupportedException("Underlying stream is not writable.");
            }

            // Truncation needs a seekable stream; without overwrite, a non-seekable stream is
            // accepted.
            if (overwrite)
            {
                if (_stream.CanSeek)
                {
                    _stream.SetLength(0);
                    _stream.Position = 0;
                }
                else
                {
                    // cannot truncate non-seekable stream
                    throw new NotSupportedException("Cannot overwrite non-seekable stream.");
                }
            }

            _exists = true;
            return new WrappedStream(this);
        }

        /// <summary>
        /// A stream-backed file has no parent folder.
        /// </summary>
        public override AbstractFolder ParentFolder => null;


        /// <summary>
        /// Always truncates to empty, so non-seekable streams are rejected outright. The timestamp
        /// is updated even if nothing is written afterwards.
        /// </summary>
        public override Stream CreateWrite()
        {
            if (_stream == null)
            {
                throw new ObjectDisposedException("StreamFile");
            }

            if (!_stream.CanWrite)
            {
                throw new NotSupportedException("Underlying stream is not writable.");
            }

            if (_stream.CanSeek)
            {
                _stream.SetLength(0);
                _stream.Position = 0;
            }
            else
            {
                throw new NotSupportedException("Cannot create/overwrite non-seekable stream.");
            }

            _exists = true;
            _lastWriteDateTime = DateTime.Now;

            return new WrappedStream(this);
        }

        /// <summary>
        /// Creates any missing directories in the destination path, then writes OpenRead's snapshot
        /// with File.Create, which replaces an existing file.
        /// </summary>
        public override void CopyTo(string destinationPath)
        {
            if (!Exists)
            {
                throw new FileNotFoundException("Source file does not exist.", FilePath);
            }

            var destDir = Path.GetDirectoryName(destinationPath);
            if (!String.IsNullOrEmpty(destDir) && !Directory.Exists(destDir))
            {
                Directory.CreateDirectory(destDir);
            }

            using (Stream src = this.OpenRead())
            using (FileStream dest = System.IO.File.Create(destinationPath))
            {
                src.CopyTo(dest);
            }
        }

        public override void Delete()
        {
            // 'Delete' for a stream-backed file truncates / clears the underlying stream when seekable.
            if (_stream == null)
            {
                return;
            }

            // A non-seekable stream keeps its content, and only the flag changes. A seekable one
            // is cut to length 0, and its position is reset only when it can also be written.
            if (_stream.CanSeek)
            {
                _stream.SetLength(0);
                if (_stream.CanWrite)
                {
                    _stream.Position = 0;
                }
            }

            // A later write through an open WrappedStream sets the flag back to true.
            _exists = false;
            _lastWriteDateTime = DateTime.Now;
        }

        public override void Dispose()
        {
            // Disposes the caller's stream as well, since this object owns it, so callers must not
            // use that stream afterwards.
            _stream?.Dispose();
            _stream = null;
        }

        /// <summary>
        /// Forwards every call to the file's current stream, fetched through Inner each time.
        /// Disposing the wrapper leaves that stream open, because Stream's base dispose does not
        /// touch it.
        /// </summary>
        private class WrappedStream : Stream
        {
            private readonly StreamFile _file;

            public WrappedStream(StreamFile file)
            {
                _file = file;
            }

            private Stream Inner => _file._stream;

            public override bool CanRead => Inner.CanRead;
            public override bool CanSeek => Inner.CanSeek;
            public override bool CanWrite => Inner.CanWrite;
            public override long Length => Inner.Length;

            public override long Position
            {
                get => Inner.Position;
                set => Inner.Position = value;
            }

            /// <summary>
            /// Flush, SetLength and Write update the file's last-write time; only Write also
            /// restores the existence flag.
            /// </summary>
            public override void Flush()
            {
                Inner.Flush();
                _file._lastWriteDateTime = DateTime.Now;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return Inner.Read(buffer, offset, count);
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                return Inner.Seek(offset, origin);
            }

            public override void SetLength(long value)
            {
                Inner.SetLength(value);
                _file._lastWriteDateTime = DateTime.Now;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                Inner.Write(buffer, offset, count);
                _file._lastWriteDateTime = DateTime.Now;
                _file._exists = true;
            }
        }
    }
}
