using System;
using System.IO;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Written from its caller (the event watcher's interface change detection, in no part): a stream that writes
    /// through to another and keeps a CRC32 of the bytes written, given as a string.
    /// </summary>
    internal class ChecksummedStream : Stream
    {
        private readonly Stream _inner;
        private readonly CRC32 _crc = new CRC32();

        internal ChecksummedStream(Stream inner)
        {
            _inner = inner;
        }

        /// <summary>The checksum of all bytes written so far (eight hex digits).</summary>
        internal string WriteChecksumAsString
        {
            get { return _crc.Finish().ToString("X8"); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] written = buffer;
            if (offset != 0)
            {
                written = new byte[count];
                Array.Copy(buffer, offset, written, 0, count);
            }
            _crc.Update(written, count);
            _inner.Write(buffer, offset, count);
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { return _inner.Length; } }
        public override long Position { get { return _inner.Position; } set { throw new NotSupportedException(); } }
        public override void Flush() { _inner.Flush(); }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
