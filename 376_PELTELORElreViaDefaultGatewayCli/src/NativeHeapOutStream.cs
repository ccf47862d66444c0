/*
 * Allocates a fixed-size native block with AllocHGlobal and fills it through a write-only,
 * forward-only stream. Buffer exposes the address of the block so native code can consume the
 * written bytes. The stream keeps ownership and frees the block on Close or in the finalizer,
 * after which Buffer returns IntPtr.Zero. The capacity set at construction never grows.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	internal class NativeHeapOutStream : Stream
	{
		private IntPtr _pHeap = IntPtr.Zero;
		private bool _bDisposed = false;

		private int _nLength;
		private int _nPos;

		public override bool CanRead
		{
			get
			{
				return false;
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
				return true;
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
			throw new NotSupportedException();
		}

		public override int ReadByte()
		{
			throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (_bDisposed) throw new ObjectDisposedException(this.GetType().FullName);
			// Writes that would run past the fixed capacity fail before any byte is copied: with
			// length 8 and position 6, writing 3 bytes throws and the position stays 6.
			if (count > (_nLength - _nPos)) throw new IOException("Writing beyond the end of the stream");
			Marshal.Copy(buffer, offset, (System.IntPtr)((Int64)_pHeap + _nPos), count);
			_nPos += count;
		}

		public override void WriteByte(byte value)
		{
			if (_bDisposed) throw new ObjectDisposedException(this.GetType().FullName);
			if (1 > (_nLength - _nPos)) throw new IOException("Writing beyond the end of the stream");
			Marshal.WriteByte((System.IntPtr)((Int64)_pHeap + _nPos), value);
			_nPos++;
		}

		public override void Close()
		{
			DoDispose(true);
			base.Close();
			GC.SuppressFinalize(this);
		}

		#region Constructor & destructor
		/// <summary>
		/// Length is the capacity, not the number of bytes written; Position tracks how much has
		/// been filled.
		/// </summary>
		internal NativeHeapOutStream(int nLength)
		{
			_pHeap = Marshal.AllocHGlobal(nLength);
			_nLength = nLength;
			_nPos = 0;
		}

		~NativeHeapOutStream()
		{
			DoDispose(false);
		}

		protected void DoDispose(bool bDisposing)
		{
			if (!_bDisposed)
			{
				_bDisposed = true;
				if (!_pHeap.Equals(System.IntPtr.Zero))
				{
					Marshal.FreeHGlobal(_pHeap);
				}
				_pHeap = System.IntPtr.Zero;
			}
		}
		#endregion

		#region Properites

		/// <summary>
		/// Valid only until Close or finalization, so the native call using it must finish before
		/// the stream is closed.
		/// </summary>
		internal IntPtr Buffer
		{
			get
			{
				return _pHeap;
			}
		}
		#endregion

	}
}
