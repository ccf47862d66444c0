using System.IO;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// The verified (decrypted) content of a signed library archive, read as a plain stream. The archive it
    /// came from stays open while the stream is in use and is disposed with it.
    /// </summary>
    internal sealed class DecryptedStreamWrapper : Stream
    {
        private AuthZipArchive _zipArchive;
        private readonly Stream _stream;

        internal DecryptedStreamWrapper(AuthZipArchive zipArchive)
        {
            _zipArchive = zipArchive;
            _stream = zipArchive.DecryptedStream;
            _stream.Position = 0;
        }

        public override bool CanRead => _stream.CanRead;
        public override bool CanSeek => _stream.CanSeek;
        public override bool CanWrite => false;
        public override long Length => _stream.Length;

        public override long Position
        {
            get => _stream.Position;
            set => _stream.Position = value;
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count) => _stream.Read(buffer, offset, count);

        public override long Seek(long offset, SeekOrigin origin) => _stream.Seek(offset, origin);

        public override void SetLength(long value) => throw new System.NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count) => throw new System.NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing && _zipArchive != null)
            {
                _zipArchive.Dispose();
                _zipArchive = null;
                _stream.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
