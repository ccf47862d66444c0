/*
 * Passes every stream operation through to a wrapped stream but never disposes it: Close and
 * Dispose only flush the wrapped stream and drop the reference. After that, the checked members
 * throw ObjectDisposedException and the Can properties report false. The wrapped stream stays open
 * for its owner, so code that disposes the wrapper leaves the underlying stream usable.
 */
using System;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Lifetime;
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    public class NonDisposingStreamWrapper : Stream
    {
        /// <summary>
        /// Null marks the wrapper as closed; only Close and Dispose set it to null.
        /// </summary>
        Stream _parent;

        public NonDisposingStreamWrapper(Stream streamToWrap)
        {
            if (streamToWrap == null)
                throw new ArgumentNullException("stream");

            _parent = streamToWrap;
        }

        public bool Closed
        {
            get { return _parent == null; }
        }

        /// <summary>
        /// Called by each forwarding member, so use after closing fails with
        /// ObjectDisposedException rather than a null reference error.
        /// </summary>
        protected void EnsureOpen()
        {
            if (Closed)
                throw new ObjectDisposedException("Stream has been closed.");
        }

        public override bool CanRead
        {
            // Closed is checked first, so these properties return false after closing instead of
            // throwing.
            get { return !Closed && _parent.CanRead; }
        }

        public override bool CanSeek
        {
            get { return !Closed && _parent.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return !Closed && _parent.CanWrite; }
        }

        public override void Flush()
        {
            EnsureOpen();
            _parent.Flush();
        }

        public override long Length
        {
            get
            {
                EnsureOpen();
                return _parent.Length;
            }
        }

        public override long Position
        {
            get
            {
                EnsureOpen();
                return _parent.Position;
            }
            set
            {
                EnsureOpen();
                _parent.Position = value;
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            EnsureOpen();
            return _parent.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            EnsureOpen();
            return _parent.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            EnsureOpen();
            _parent.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            EnsureOpen();
            _parent.Write(buffer, offset, count);
        }

        /// <summary>
        /// Flushes the parent but does not dispose it. A second call finds the reference already
        /// null and does nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_parent != null)
                _parent.Flush();
            _parent = null;
        }

        public override void Close()
        {
            if (_parent != null)
                _parent.Flush();
            _parent = null;
        }

        /// <summary>
        /// Remoting is refused for this wrapper, in both CreateObjRef and
        /// InitializeLifetimeService.
        /// </summary>
        public override System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
        {
            throw new NotSupportedException();
        }

        public override object InitializeLifetimeService()
        {
            throw new NotSupportedException();
        }

        public override int ReadByte()
        {
            EnsureOpen();
            return _parent.ReadByte();
        }

        public override void WriteByte(byte value)
        {
            EnsureOpen();
            _parent.WriteByte(value);
        }
    }
}
