/*
 * Maps one file entry of a SharpZipLib archive onto the AbstractFile interface. Each query looks
 * the entry up again by its normalized path. A read copies the entry into a temporary file that
 * deletes itself on close. A write goes to such a copy through EntryWriteStream, which puts the
 * bytes back with WriteEntry when it is disposed. Every access to the archive's ProtectedZip
 * raises the archive's SkipClosing flag for its duration and lowers it only if it was not already
 * raised. Changes go through UpdateZip, which joins a batch update already in progress instead of
 * committing it itself.
 */
using System;
using System.IO;
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using ICSharpCode.SharpZipLib.Zip;
using ZipException = Lanrovel.Engineering.Compression.Zip.Exceptions.ZipException;

namespace Lanrovel.Engineering.Compression.Zip
{
    /// <summary>
    /// Exposes a file entry inside a zip archive as an AbstractFile. The entry path is held in zip
    /// form, with '/' separators and no leading slash. Streams work on a copy of the entry in the
    /// archive's temp folder; a write stream puts its content back into the entry when it closes.
    /// </summary>
    public class ZippedFile : AbstractFile
    {
        /// <summary>
        /// Example: a path of "\\docs\\a.txt" is stored as "docs/a.txt", the form used for every
        /// GetEntry, Add and Delete on the zip.
        /// </summary>
        private readonly string _entryPath;
        protected readonly string TempDirPath;
        protected ZipArchive ZipArchive { get; set; }

        public ZippedFile(ZipArchive zipArchive, string path, string tempDirPath)
            : base(path)
        {
            this.ZipArchive = zipArchive ?? throw new ArgumentNullException("zipArchive");
            // A null path becomes the empty entry path rather than throwing, unlike the two other
            // arguments.
            _entryPath = (path ?? string.Empty).Replace('\\', '/').TrimStart('/');
            TempDirPath = tempDirPath ?? throw new ArgumentNullException("tempDirPath");
        }

        protected override AbstractFolder DoRootFolder => this.ZipArchive;

        public override string GetTempDirPath() => TempDirPath;

        /// <summary>
        /// A directory entry with the same path counts as not existing, so Create and OpenRead
        /// treat that path as having no file.
        /// </summary>
        public override bool Exists
        {
            get
            {
                ZipEntry entry = GetEntry();
                return entry != null && !entry.IsDirectory;
            }
        }

        /// <summary>
        /// The zip keeps one timestamp per entry, so creation and last-write times are the same
        /// value; DateTime.MinValue means the entry is absent.
        /// </summary>
        public override DateTime CreationDateTime => GetEntry()?.DateTime ?? DateTime.MinValue;

        public override DateTime LastWriteDateTime => GetEntry()?.DateTime ?? DateTime.MinValue;

        public override long Size => GetEntry()?.Size ?? 0L;

        public override AbstractFolder ParentFolder
        {
            get
            {
                // The parent keeps its trailing separator. For "docs/sub/a.txt" it is "docs/sub/",
                // rewritten with the platform separator. An entry at the top level gives the empty
                // path.
                int lastSlash = _entryPath.LastIndexOf('/');
                string parentEntryPath = lastSlash >= 0 ? _entryPath.Substring(0, lastSlash + 1) : string.Empty;
                return new ZippedFolder(this.ZipArchive, parentEntryPath.Replace('/', Path.DirectorySeparatorChar), TempDirPath);
            }
        }

        public override void Create()
        {
            // An existing file keeps its content; only an absent entry is created, with zero
            // bytes.
            if (!Exists)
            {
                WriteEntry(Array.Empty<byte>());
            }
        }

        public override Stream OpenRead()
        {
            ZipEntry entry = GetEntry();
            if (entry == null || entry.IsDirectory)
            {
                throw new FileNotFoundException("File does not exist in zip.", _entryPath);
            }
            // The caller reads a private temporary copy. Later changes to the archive do not
            // affect an open read stream, and the copy is deleted when that stream is closed.
            FileStream copy = CreateTempStream(FileOptions.DeleteOnClose);
            CopyEntryTo(entry, copy);
            // CopyEntryTo leaves the copy positioned at its end, so it is rewound before being
            // handed out.
            copy.Position = 0;
            return copy;
        }

        /// <summary>
        /// The share mode is ignored, since the temporary copy is opened with FileShare.None and
        /// belongs to this one stream.
        /// </summary>
        public override Stream OpenRead(FileShare share) => OpenRead();

        public override Stream OpenWrite() => OpenWrite(false);

        public override Stream OpenWrite(bool overwrite)
        {
            FileStream copy = CreateTempStream(FileOptions.DeleteOnClose);
            ZipEntry entry = GetEntry();
            // Without overwrite, existing content is preloaded so that writes modify it in place.
            if (!overwrite && entry != null && !entry.IsDirectory)
            {
                CopyEntryTo(entry, copy);
                copy.Position = 0;
            }
            // The stream starts as changed when overwriting or when there is no entry. So
            // OpenWrite(true) closed without any write still replaces the entry with zero bytes,
            // and a new entry is created even if nothing is written.
            return new EntryWriteStream(this, copy, overwrite || entry == null);
        }

        public override Stream CreateWrite() => OpenWrite(true);

        public override void CopyTo(string destinationPath)
        {
            using (Stream src = OpenRead())
            using (Stream dst = System.IO.File.Create(destinationPath))
            {
                src.CopyTo(dst);
            }
        }

        public override FileSystemItem CopyTo(AbstractFolder destinationFolder, bool replaceExistingFiles)
        {
            if (destinationFolder == null) throw new ArgumentNullException("destinationFolder");
            if (!Exists) throw new FileNotFoundException("Source file does not exist.", FullName);
            // A missing destination folder is created before the file is looked up in it.
            if (!destinationFolder.Exists)
            {
                destinationFolder.Create();
            }
            AbstractFile dest = destinationFolder.GetFile(Name);
            // An existing destination is deleted first when replacing is allowed; otherwise the
            // copy stops with an IOException before anything is written.
            if (dest.Exists && !replaceExistingFiles) throw new IOException("Destination file '" + dest.FullName + "' already exists and overwrite is false.");
            if (dest.Exists) dest.Delete();
            using (Stream src = OpenRead())
            using (Stream dst = dest.CreateWrite())
            {
                src.CopyTo(dst);
            }
            return dest;
        }

        public override void Delete()
        {
            // Deleting an absent entry does nothing instead of failing inside the zip update.
            if (GetEntry() == null) return;
            UpdateZip(zip => zip.Delete(_entryPath), "Failed to delete file entry from zip.");
        }

        /// <summary>
        /// Nothing is held between calls: each stream owns its own temporary file and disposes it
        /// itself.
        /// </summary>
        public override void Dispose()
        {
        }

        private ZipEntry GetEntry()
        {
            // The flag is remembered so that a call nested inside another flagged access (for
            // example from UpdateZip) does not lower it for the outer caller.
            bool alreadySkipped = this.ZipArchive.SkipClosing;
            try
            {
                this.ZipArchive.SkipClosing = true;
                // SharpZipLib returns null for a name it does not find; Exists, Size and Delete
                // rely on that null.
                return this.ZipArchive.ProtectedZip.GetEntry(_entryPath);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as the package's ZipException carrying the entry path,
                // with the original as its inner exception.
                throw new ZipException("Failed to read file entry in zip.", _entryPath, ex);
            }
            finally
            {
                if (!alreadySkipped) this.ZipArchive.SkipClosing = false;
            }
        }

        private FileStream CreateTempStream(FileOptions options)
        {
            Directory.CreateDirectory(TempDirPath);
            // A 32-hex-digit GUID name with FileMode.CreateNew never reuses or overwrites another
            // temporary file.
            string tempPath = Path.Combine(TempDirPath, Guid.NewGuid().ToString("N"));
            return new FileStream(tempPath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None, 4096, options);
        }

        private void CopyEntryTo(ZipEntry entry, Stream destination)
        {
            // Same flag pattern as GetEntry; the input stream is disposed before the flag is
            // restored.
            bool alreadySkipped = this.ZipArchive.SkipClosing;
            try
            {
                this.ZipArchive.SkipClosing = true;
                using (Stream src = this.ZipArchive.ProtectedZip.GetInputStream(entry))
                {
                    src.CopyTo(destination);
                }
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to read file entry from zip.", _entryPath, ex);
            }
            finally
            {
                if (!alreadySkipped) this.ZipArchive.SkipClosing = false;
            }
        }

        /// <summary>
        /// Replaces the entry's content; inside a batch update the change is committed by EndUpdate.
        /// </summary>
        private void WriteEntry(byte[] content)
        {
            // CompressionLevel.None stores the bytes uncompressed; every other level uses Deflate.
            CompressionMethod method = this.ZipArchive.DefaultCompressionLevel == CompressionLevel.None
                ? CompressionMethod.Stored
                : CompressionMethod.Deflated;
            UpdateZip(zip => zip.Add(new BytesDataSource(content), _entryPath, method), "Failed to write file entry into zip.");
        }

        private void UpdateZip(Action<ICSharpCode.SharpZipLib.Zip.ZipFile> update, string errorMessage)
        {
            bool alreadySkipped = this.ZipArchive.SkipClosing;
            ICSharpCode.SharpZipLib.Zip.ZipFile zip = null;
            bool alreadyUpdating = false;
            try
            {
                this.ZipArchive.SkipClosing = true;
                zip = this.ZipArchive.ProtectedZip;
                // If a batch is already open, the change joins it and is committed later by
                // whoever began it, not here.
                alreadyUpdating = zip.IsUpdating;
                if (!alreadyUpdating) zip.BeginUpdate();
                update(zip);
                if (!alreadyUpdating) zip.CommitUpdate();
            }
            catch (Exception ex)
            {
                // Aborts only an update this call began; an outer batch is left for its owner to
                // abort or commit.
                if (zip != null && !alreadyUpdating && zip.IsUpdating) zip.AbortUpdate();
                throw new ZipException(errorMessage, _entryPath, ex);
            }
            finally
            {
                if (!alreadySkipped) this.ZipArchive.SkipClosing = false;
            }
        }

        /// <summary>
        /// Each GetSource call returns a new read-only stream over the same array, so the data can
        /// be read again when the update is committed; the array must not change until then.
        /// </summary>
        private sealed class BytesDataSource : IStaticDataSource
        {
            private readonly byte[] _content;
            public BytesDataSource(byte[] content) { _content = content; }
            public Stream GetSource() => new MemoryStream(_content, writable: false);
        }

        /// <summary>
        /// Counts as an active stream of the archive while open, and writes its content back into
        /// the entry on close when it was written to (or was opened to replace the entry).
        /// </summary>
        private sealed class EntryWriteStream : Stream
        {
            private readonly ZippedFile _file;
            private readonly FileStream _copy;
            /// <summary>
            /// Stays false for a preloaded copy until Write or SetLength runs, so merely opening
            /// and closing does not rewrite the entry.
            /// </summary>
            private bool _changed;
            /// <summary>
            /// Guards Dispose, so the entry is written and the counter lowered at most once even if
            /// the stream is disposed twice.
            /// </summary>
            private bool _closed;

            public EntryWriteStream(ZippedFile file, FileStream copy, bool changed)
            {
                _file = file;
                _copy = copy;
                _changed = changed;
                // Raised here and lowered only in Dispose, so a stream that is never disposed
                // keeps the archive's count of active streams raised.
                _file.ZipArchive.ActiveStreams++;
            }

            public override bool CanRead => _copy.CanRead;
            public override bool CanSeek => _copy.CanSeek;
            public override bool CanWrite => _copy.CanWrite;
            public override long Length => _copy.Length;

            public override long Position
            {
                get => _copy.Position;
                set => _copy.Position = value;
            }

            public override void Flush() => _copy.Flush();
            public override int Read(byte[] buffer, int offset, int count) => _copy.Read(buffer, offset, count);
            public override long Seek(long offset, SeekOrigin origin) => _copy.Seek(offset, origin);

            public override void SetLength(long value)
            {
                _copy.SetLength(value);
                // Truncating or extending counts as a change, even with no bytes written.
                _changed = true;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                _copy.Write(buffer, offset, count);
                _changed = true;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && !_closed)
                {
                    _closed = true;
                    try
                    {
                        if (_changed)
                        {
                            // The whole copy is read into memory. Read may return fewer bytes than
                            // asked, so the loop continues until the array is full or Read returns
                            // 0.
                            byte[] content = new byte[_copy.Length];
                            _copy.Position = 0;
                            int read, total = 0;
                            while (total < content.Length && (read = _copy.Read(content, total, content.Length - total)) > 0)
                            {
                                total += read;
                            }
                            // If WriteEntry throws, the finally block still deletes the copy and
                            // lowers the counter, and the exception reaches the caller of Dispose.
                            _file.WriteEntry(content);
                        }
                    }
                    finally
                    {
                        _copy.Dispose();
                        _file.ZipArchive.ActiveStreams--;
                        // Runs after the counter is lowered, so the archive sees this stream as
                        // already closed.
                        _file.ZipArchive.HandleZipClosing();
                    }
                }
                base.Dispose(disposing);
            }
        }
    }
}
