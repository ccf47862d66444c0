// Stand-in additions for the Xceed file system (not served by a registry) that the firmware
// loader's SFTP download (604) calls: a file held in memory, creating a file for writing and
// deleting a file.
using System;
using System.IO;

namespace Xceed.FileSystem
{
    public abstract partial class AbstractFile
    {
        /// <summary>Creates (or empties) the file and opens it for writing.</summary>
        public Stream CreateWrite()
        {
            return OpenWrite(true);
        }

        public virtual void Delete()
        {
            throw new NotSupportedException("The file cannot be deleted.");
        }
    }

    /// <summary>
    /// A file in memory: it exists once written; what was written is read back.
    /// </summary>
    public class MemoryFile : AbstractFile
    {
        private byte[] content;

        public override bool Exists => content != null;

        public override string Name => string.Empty;

        public override Stream OpenRead()
        {
            if (content == null)
            {
                throw new FileSystemIOException("The file does not exist.", null);
            }

            return new MemoryStream(content, false);
        }

        public override Stream OpenWrite(bool overwrite)
        {
            if (!overwrite && Exists)
            {
                throw new FileSystemIOException("The file exists already.", null);
            }

            return new ContentStream(this);
        }

        public override void Delete()
        {
            content = null;
        }

        private class ContentStream : MemoryStream
        {
            private readonly MemoryFile file;

            public ContentStream(MemoryFile file)
            {
                this.file = file;
            }

            protected override void Dispose(bool disposing)
            {
                file.content = ToArray();
                base.Dispose(disposing);
            }
        }
    }
}
