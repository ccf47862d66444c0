/*
 * Exposes a block of native memory as a read-only, forward-only stream. The stream takes ownership
 * of the block: Close or the finalizer frees it with FreeHGlobal, so the pointer passed in must
 * come from AllocHGlobal or an equivalent allocator and must not be freed elsewhere.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	internal class NativeHeapInStream : Stream
	{
		private IntPtr _pHeap;
		private bool _bDisposed = false;

		private int _nLength;
		private int _nPos;

		public override bool CanRead
		{
			get
			{
				return true;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return false;
			}
		}

		public override Int64 Length
		{
			get
			{
				return (Int64)_nLength;
			}
		}

		public override Int64 Position
		{
			get
			{
				if (_bDisposed) throw new ObjectDisposedException(this.GetType().FullName);
				return (Int64)_nPos;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public override void Flush()
		{
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			// Clamps to the bytes left: with length 10, position 8 and count 5, two bytes are
			// copied and 2 is returned; at the end, 0 is returned.
			count = Math.Min(_nLength - _nPos, count);
			Marshal.Copy((System.IntPtr)((Int64)_pHeap + _nPos), buffer, offset, count);
			_nPos += count;
			return count;
		}

		public override int ReadByte()
		{
			// Returns -1 once the position reaches the length, the Stream end-of-data value.
			int nVal = -1;
			if (_nPos < _nLength)
			{
				nVal = Marshal.ReadByte(_pHeap, _nPos);
				_nPos++;
				return nVal;
			}
			else
				return -1;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override void WriteByte(byte value)
		{
			throw new NotSupportedException();
		}

		public override void Close()
		{
			// Frees the block first; finalization is then suppressed because nothing is left to
			// free.
			DoDispose(true);

			base.Close();
			GC.SuppressFinalize(this);
		}

		#region Constructor & destructor

		internal NativeHeapInStream(IntPtr data, int nLength)
		{
			_pHeap = data;
			_nLength = nLength;
			_nPos = 0;
		}

		~NativeHeapInStream()
		{
			DoDispose(false);
		}

		protected void DoDispose(bool bDisposing)
		{
			// The flag makes repeated Close calls, or Close followed by finalization, free the
			// block only once.
			if (!_bDisposed)
			{
				_bDisposed = true;
				if (!_pHeap.Equals(System.IntPtr.Zero))
				{
					Marshal.FreeHGlobal(_pHeap);
				}
				_pHeap = IntPtr.Zero;
			}
		}

		#endregion
	}
}
