/*
 * Wraps a service tag reader as a forward-only, read-only Stream so that a BinaryReader can pull a
 * tag's content, and supplies the value readers for 64-bit and 32-bit floating point samples.
 */
using System;
using System.IO;

namespace ELREVIA.TraceOnlineCommunication
{
    internal class TagReaderStream : Stream
    {
        private readonly PELTELOR.ElreVia.Core.Online.IServiceTagReader m_tr;

        public TagReaderStream(PELTELOR.ElreVia.Core.Online.IServiceTagReader tr)
        {
            m_tr = tr ?? throw new ArgumentNullException("tr");
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void Flush()
        {
            //without effect with read
        }

        public override long Length
        {
            get { return m_tr.ContentSize; }
        }

        public override long Position
        {
            // Position is worked out from how much content is still unread, so it moves only
            // through Read. For example, with ContentSize 20 and 12 unread bytes it reports 8.
            get { return (m_tr.ContentSize - m_tr.UnreadContentSize); }
            set { throw new NotSupportedException("Seeking not supported"); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // The tag reader decides how many bytes come back, which can be fewer than count near
            // the end of content. The return value is that actual length, not count, and the bytes
            // are copied into buffer starting at offset.
            byte[] a = m_tr.ReadBytes(count);
            a.CopyTo(buffer, offset);
            return a.Length;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException("Seeking not supported");
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException("Seeking not supported");
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException("Writing not supported");
        }
    }

    internal class DoubleReader : IValReader
    {
        public object Read(BinaryReader binReader)
        {
            return binReader.ReadDouble();
        }
    }

    internal class FloatReader : IValReader
    {
        public object Read(BinaryReader binReader)
        {
            return binReader.ReadSingle();
        }
    }
}
