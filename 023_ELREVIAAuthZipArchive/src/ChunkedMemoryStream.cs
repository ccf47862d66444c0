/*
 * In-memory read/write Stream that holds data in one byte array or, once the capacity it allocates
 * exceeds 65536 bytes, in 65536-byte chunks. Positions and lengths are kept as absolute ints into
 * the storage, and _origin is subtracted in the public Length, Position and Capacity. Writes past
 * the end grow storage through EnsureCapacity, which goes through the Capacity setter to
 * SetCapacity; that method picks flat or chunked storage and copies the existing data across. Gaps
 * left by seeking past the end are zero-filled on the next write. Streams built over a caller's
 * array cannot grow.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
namespace ELREVIA.AuthZipArchive
{ 
    /// <summary>
    /// Fixed English texts for the argument exceptions thrown by ChunkedMemoryStream.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal static class ExceptionMessages
    {
        public static readonly string
            ArgumentOutOfRange_NeedNonNegNum = "Non-negative number required",
            ArgumentOutOfRange_SmallCapacity = ArgumentOutOfRange_NeedNonNegNum,
            ArgumentOutOfRange_Index = "Index was out of range. Must be non-negative and less than the size of the collection.",
            Argument_InvalidOffLen = "Offset and length were out of bounds for the array or count is greater than the number of elements from index to the end of the source collection.",
            Arg_BogusIComparer = "Arg_BogusIComparer",
                  InvalidOperation_IComparerFailed = "InvalidOperation_IComparerFailed",
                  ArgumentOutOfRange_IndexLength = "Index and length must refer to a location within the string.";
    }

    [ExcludeFromCodeCoverage]
	public class ChunkedMemoryStream : Stream
	{
		#region Local Props
		/// <summary>
		/// Index i lives in chunk i &gt;&gt; 16 at offset i &amp; 65535; for example, position
		/// 70000 is chunk 1, offset 4464.
		/// </summary>
		private static readonly int CHUNK_SHIFT = 16;
		private static readonly int CHUNK_MASK = 65535;

		/// <summary>
		/// At most one of these is non-null; SetCapacity uses the flat array for capacities up to
		/// 65536 and chunks beyond that, and both are null after capacity is set to zero.
		/// </summary>
		private byte[] _buffer1;	//byte array
		private byte[][] _buffer2;	//Jagged Array
		private int _capacity;
		/// <summary>
		/// Start of the stream within the storage; nonzero only for the index/count constructor.
		/// </summary>
		private readonly int _origin;
		/// <summary>
		/// Absolute index; may exceed _length after seeking past the end.
		/// </summary>
		private int _position;
		private int _length;
		private bool _isOpen; //Is it Disposed
		/// <summary>
		/// False for streams over a caller's array, so they can never reallocate.
		/// </summary>
		private bool _expandable;
		private bool _writable;
		#endregion Local Props

		/// <summary>
		/// Default Constructor Calls ChunkedMemoryStream(0)
		/// </summary>
		public ChunkedMemoryStream() : this(0) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="ChunkedMemoryStream"/> class.
		/// </summary>
		/// <param name="capacity">The capacity.</param>
		public ChunkedMemoryStream(int capacity)
		{
			// Keeps an empty flat array instead of calling SetCapacity, which would leave both
			// buffers null.
			if (capacity == 0)
			{
				_buffer1 = new byte[0];
				_capacity = 0;
			}
			else
				SetCapacity(capacity);

			_expandable = true;
			_writable = true;
			_origin = 0;
			_isOpen = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ChunkedMemoryStream"/> class.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		[System.Runtime.TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
		public ChunkedMemoryStream(byte[] buffer) : this(buffer, true) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="ChunkedMemoryStream"/> class.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <param name="writable">if set to <c>true</c> [writable].</param>
		public ChunkedMemoryStream(byte[] buffer, bool writable)
		{
			// _expandable stays false, so writing past the array's end throws
			// NotSupportedException from the Capacity setter.
			_buffer1 = buffer ?? throw new ArgumentNullException("buffer");
            _capacity = buffer.Length;
            _length = buffer.Length;
            _writable = writable;
            _origin = 0;
            _isOpen = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ChunkedMemoryStream"/> class.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <param name="index">The index.</param>
		/// <param name="count">The count.</param>
		public ChunkedMemoryStream(byte[] buffer, int index, int count) :
			this(buffer, index, count, true)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="ChunkedMemoryStream"/> class.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <param name="index">The index.</param>
		/// <param name="count">The count.</param>
		/// <param name="writable">if set to <c>true</c> [writable].</param>
		/// <exception cref="ArgumentNullException">If buffer isnull</exception>
		/// <exception cref="ArgumentOutOfRangeException">When index or count &lt;0</exception>
		/// <exception cref="ArgumentException">Length of buffer - Index is &lt;count</exception>
		public ChunkedMemoryStream(byte[] buffer, int index, int count, bool writable)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			if (index < 0)
				throw new ArgumentOutOfRangeException("index", ExceptionMessages.ArgumentOutOfRange_NeedNonNegNum);

			if (count < 0)
				throw new ArgumentOutOfRangeException("count", ExceptionMessages.ArgumentOutOfRange_NeedNonNegNum);

			if (buffer.Length - index < count)
				throw new ArgumentException(ExceptionMessages.Argument_InvalidOffLen);


			// Exposes only buffer[index..index+count): Position 0 maps to index, and capacity ends
			// at index+count.
			_buffer1 = buffer;
			_position = index;
			_origin = index;
			_length = index + count;
			_capacity = index + count;
			_writable = writable;
			_expandable = false;
			_isOpen = true;
		}

		public override bool CanRead { get { return _isOpen; } }
		public override bool CanSeek { get { return _isOpen; } }
		/// <summary>
		/// Only the writable flag matters here; Dispose clears it.
		/// </summary>
		public override bool CanWrite { get { return _writable; } }

		public override void Flush() { }

		/// <summary>
		/// Gets the length.
		/// </summary>
		public override long Length
		{
			[System.Runtime.TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
			get
			{
				if (!_isOpen)
					throw new ObjectDisposedException(null);
				return _length - _origin;
			}
		}

		public override long Position
		{
			[System.Runtime.TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
			get
			{
				if (!_isOpen)
					throw new ObjectDisposedException(null);
				return _position - _origin;
			}
			// Setting beyond Length is allowed; the next write zero-fills the gap.
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(ExceptionMessages.ArgumentOutOfRange_NeedNonNegNum);

				if (!_isOpen)
					throw new ObjectDisposedException(null);

				if (value > Int32.MaxValue)
					throw new ArgumentOutOfRangeException("value");
				_position = _origin + (int)value;
			}
		}


		public override int Read(byte[] buffer, int offset, int count)
		{
			
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			if (offset < 0)
				throw new ArgumentOutOfRangeException("offset", ExceptionMessages.ArgumentOutOfRange_NeedNonNegNum);

			if (count < 0)
				throw new ArgumentOutOfRangeException("count", ExceptionMessages.ArgumentOutOfRange_NeedNonNegNum);

			if (buffer.Length - offset < count)
				throw new ArgumentException(ExceptionMessages.Argument_InvalidOffLen);


			if (!_isOpen)
				throw new ObjectDisposedException(null);

			// Clamps to the bytes left; a position at or past the end returns 0.
			int n = _length - _position;
			if (n > count)
				n = count;
			if (n <= 0)
				return 0;

			if (_buffer1 != null) //Special case for byte array
			{
				// Copies of eight bytes or fewer use a plain loop instead of Buffer.BlockCopy.
				if (n <= 8)
				{
					int offsetTemp = n;
					while (--offsetTemp >= 0)
						buffer[offset + offsetTemp] = _buffer1[_position + offsetTemp];
				}
				else
					Buffer.BlockCopy(_buffer1, _position, buffer, offset, n);
			}
			else if (_buffer2 != null) //Special case for byte jagged array
				JaggedArray.Copy<byte>(_buffer2, _position, buffer, offset, n, CHUNK_SHIFT, CHUNK_MASK);

			_position += n;
			return n;
		}


		/// <summary>
		/// Reads a byte from the current stream and advances by one
		/// </summary>
		/// <returns>An int representing the byte</returns>
		public override int ReadByte()
		{
			if (!_isOpen)
				throw new ObjectDisposedException(null);

			if (_position >= _length)
				return -1;

			if (_buffer1 != null)
				return _buffer1[_position++];

			if (_buffer2 != null)
			{
				// Chunked lookup through the shift and mask.
				byte temp = _buffer2[_position >> CHUNK_SHIFT][_position & CHUNK_MASK];
				_position++;
				return temp;
			}
			return -1;
		}


		/// <summary>
		/// Each branch computes the target with unchecked int arithmetic and throws IOException for
		/// results before _origin, including wrapped ones, while seeking past the end is allowed;
		/// e.g. length 100 with Seek(-4, End) gives 96. The return value is _position, which equals
		/// Position whenever _origin is 0.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{   
			if (!_isOpen)
				throw new ObjectDisposedException(null);


			if (offset > Int32.MaxValue)
				throw new ArgumentOutOfRangeException("offset");

			switch (origin)
			{
				case SeekOrigin.Begin:
					{
						int tempPosition = unchecked(_origin + (int)offset);
						if (offset < 0 || tempPosition < _origin)
							throw new IOException();
						_position = tempPosition;
						break;
					}
				case SeekOrigin.Current:
					{
						int tempPosition = unchecked(_position + (int)offset);
						if (unchecked(_position + offset) < _origin || tempPosition < _origin)
							throw new IOException();
						_position = tempPosition;
						break;
					}
				case SeekOrigin.End:
					{
						int tempPosition = unchecked(_length + (int)offset);
						if (unchecked(_length + offset) < _origin || tempPosition < _origin)
							throw new IOException();
						_position = tempPosition;
						break;
					}
				// Any other SeekOrigin value is rejected.
				default:
					throw new ArgumentException("origin");
			}

			return _position;
		}


		/// <summary>
		/// Growing without reallocation zero-fills the newly exposed bytes, which may still hold
		/// data from before an earlier shrink; a fresh allocation is already zero. Position is
		/// clamped to the new length.
		/// </summary>
		public override void SetLength(long value)
		{
			if (value < 0 || value > int.MaxValue)
				throw new ArgumentOutOfRangeException("value");

			if (!CanWrite)
				throw new NotSupportedException();

			if (value > (Int32.MaxValue - _origin))
				throw new ArgumentOutOfRangeException("value");

			int newLength = _origin + (int)value;
			bool allocated = EnsureCapacity(newLength);
			if (!allocated && newLength > _length)
			{
				//Clear memory
				if (_buffer1 != null)
					Array.Clear(_buffer1, _length, newLength - _length);
				else if (_buffer2 != null)
					JaggedArray.Clear<byte>(_buffer2, _length, newLength - _length, CHUNK_SHIFT, CHUNK_MASK);
			}
			_length = newLength;
			if (_position > newLength)
				_position = newLength;
		}


		public override void Write(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			
			if (offset < 0)
				throw new ArgumentOutOfRangeException("offset", ExceptionMessages.ArgumentOutOfRange_NeedNonNegNum);

			
			if (count < 0)
				throw new ArgumentOutOfRangeException("count", ExceptionMessages.ArgumentOutOfRange_NeedNonNegNum);
			
			if (buffer.Length - offset < count)
				throw new ArgumentException(ExceptionMessages.Argument_InvalidOffLen);

			if (!_isOpen)
				throw new ObjectDisposedException(null);

			if (!CanWrite)
				throw new NotSupportedException();

			// Absolute end of the write; a negative value means the int addition overflowed.
			int offCount = unchecked(_position + count);
			// check for overflow
			if (offCount < 0)
				throw new IOException();

			if (offCount > _length)
			{
				// A gap between the old length and the position must be zeroed, unless
				// EnsureCapacity has just allocated fresh zeroed storage.
				bool fClearMemory = false;
				if (_position > _length)
					fClearMemory = true;
			
				if (offCount > _capacity)
				{
					bool allocated = EnsureCapacity(offCount); //Reallocate new array if needed
					if (allocated)
						fClearMemory = false;
				}
				
				if (fClearMemory)
				{
					//Clear memory
					if (_buffer1 != null)
						Array.Clear(_buffer1, _length, offCount - _length);
					else if (_buffer2 != null)
						JaggedArray.Clear<byte>(_buffer2, _length, offCount - _length, CHUNK_SHIFT, CHUNK_MASK);
				}
				_length = offCount;
			}

			if (_buffer1 != null)
			{
				// Writes whose source is the stream's own array always take Buffer.BlockCopy;
				// chunked storage is filled byte by byte through the shift and mask.
				if ((count <= 8) 
					&& !(buffer == _buffer1))
				{
					int byteCount = count;
					while (--byteCount >= 0)
						_buffer1[_position + byteCount] = buffer[offset + byteCount];
				}
				else
					Buffer.BlockCopy(buffer, offset, _buffer1, _position, count);

			}
			else if (_buffer2 != null)
				for (int i = 0; i < count; ++i)
					_buffer2[(_position + i) >> CHUNK_SHIFT][(_position + i) & CHUNK_MASK] = buffer[offset + i];
			_position = offCount;         
		}

		public override void WriteByte(byte value)
		{
			if (!_isOpen)
				throw new ObjectDisposedException(null);

			if (!CanWrite)
				throw new NotSupportedException();
			
			// Same extension logic as Write for a single byte; e.g. position 10 on length 5 zeroes
			// indices 5 to 9 first.
			if (_position >= _length)
			{
				int newLength = _position + 1;
				bool fClearMemory = false;
				if (_position > _length)
					fClearMemory = true;
			
				if (newLength > _capacity)
				{
					bool allocated = EnsureCapacity(newLength);
					if (allocated)
						fClearMemory = false;
				}
				
				if (fClearMemory)
				{
					//Clear memory
					if (_buffer1 != null)
						Array.Clear(_buffer1, _length, _position - _length);
					else if (_buffer2 != null)
						JaggedArray.Clear(_buffer2, _length, _position - _length, CHUNK_SHIFT, CHUNK_MASK);
				}
				_length = newLength;
			}

			if (_buffer1 != null)
				_buffer1[_position] = value;
			else if (_buffer2 != null)
				_buffer2[_position >> CHUNK_SHIFT][_position & CHUNK_MASK] = value;
			_position++;
		}

		#region Save data to array and stream
		/// <summary>
		/// Gets or sets the capacity.
		/// </summary>
		/// <value>The capacity.</value>
		public virtual int Capacity
		{
			// Reported relative to _origin.
			get
			{
				if (!_isOpen)
					throw new ObjectDisposedException(null);
				return _capacity - _origin;
			}
			// Non-expandable streams only accept their current capacity.
			set
			{
				if (!_isOpen)
					throw new ObjectDisposedException(null);

				if (!_expandable && (value != Capacity))
					throw new NotSupportedException();

				if (_expandable && value != _capacity)
				{     
					SetCapacity(value);
				}
			}
		}


		/// <summary>
		/// Sets the capacity.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <exception cref="ArgumentOutOfRangeException">If value&lt; (length - origin)</exception>
		private void SetCapacity(int value)
		{
			// Shrinking below the stored data is rejected.
			if (value < _length-_origin)
				throw new ArgumentOutOfRangeException(ExceptionMessages.ArgumentOutOfRange_SmallCapacity);

			// chunk is the number of 65536-byte blocks needed, rounded up: 65536 gives 1 and takes
			// the flat branch, 65537 gives 2 with a last chunk of 1 byte.
			if (value > 0)
			{
				//Calculate chunk
				int chunk = (int)((((uint)(value - 1)) >> CHUNK_SHIFT) + 1);

				//Normal Operation case
				if (chunk <= 1)
				{
					byte[] tempBuffer = new byte[value];
					
					// Existing bytes are copied from whichever layout is current.
					if (_length > 0)
					{
						if (_buffer1 != null)
							Buffer.BlockCopy(_buffer1, 0, tempBuffer, 0, _length);
						else if (_buffer2 != null)
							for (int i = 0; i < _length; i++)
								tempBuffer[i] = _buffer2[i >> CHUNK_SHIFT][i & CHUNK_MASK];
					}

					_buffer1 = tempBuffer;
					_buffer2 = null;

				}
				else //Large Size case
				{
					byte[][] temp = new byte[chunk][];
					for (int i = 0; i < (chunk - 1); i++)
						temp[i] = new byte[1 << CHUNK_SHIFT];

					// The last chunk is sized to the remainder, so the chunk lengths add up to
					// exactly value.
					temp[(chunk - 1)] = new byte[((value - 1) & CHUNK_MASK) + 1];

					if (_length > 0)
					{
						if (_buffer1 != null)
						{
							for (int i = 0; i < _length; i++)
								temp[1 >> CHUNK_SHIFT][i & CHUNK_MASK] = _buffer1[i];
						}
						else
							JaggedArray.Copy<byte>(_buffer2, 0, temp, 0, _length, CHUNK_SHIFT, CHUNK_MASK);
					}
					_buffer1 = null;
					_buffer2 = temp;
				}
			}
			else  //Zeo Case
			{
					
				// Zero capacity drops both layouts, after which ReadByte returns -1.
				_buffer1 = null;
				_buffer2 = null;
			}
			_capacity = value;

		}

		public virtual byte[] ToArray()
		{
			// Returns a new array of the bytes from origin to length, unaffected by later writes.
			byte[] outputArray = new byte[_length - _origin];
			
			if (_buffer1 != null)
				Buffer.BlockCopy(_buffer1, _origin, outputArray, 0, _length - _origin);
			else if (_buffer2 != null)
				JaggedArray.Copy<byte>(_buffer2, _origin, outputArray, 0, _length - _origin, CHUNK_SHIFT, CHUNK_MASK);
			return outputArray;
		}

		/// <summary>
		/// Writes whole chunks while data remains, then the remainder from the last chunk; e.g.
		/// 70000 bytes in two chunks go out as 65536 and then 4464.
		/// </summary>
		public virtual void WriteTo(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			if (!_isOpen)
				throw new ObjectDisposedException(null);

			if (_buffer1 != null)
				stream.Write(_buffer1, _origin, _length - _origin);
			else if (_buffer2 != null)
			{
				int remaining = _length - _origin;
				
				for (int i = 0; i < _buffer2.Length - 1; ++i)
				{
					int count = Math.Min(remaining, _buffer2[i].Length);
					stream.Write(_buffer2[i], 0, count);
					remaining -= count;
				}
				stream.Write(_buffer2[_buffer2.Length - 1], 0, remaining);
			}
		}
		#endregion Save data to array and stream

		#region Dispose

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the
		/// <see cref="ChunkedMemoryStream"/> is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Only marks the stream closed and read-only; the buffers are kept, and ToArray does
			// not check the open flag.
			try
			{
				if (disposing)
				{
					_isOpen = false;
					_writable = false;
					_expandable = false;
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
		#endregion Dispose

		/// <summary>
		/// Ensures the capacity.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>If the array was allocated</returns>
		/// <exception cref="IOException">If value&lt;0</exception>
		/// <remarks>If the new value is greater than the current capacity, 
		/// the capacity is changed to at least the new value.
		/// This method has the same trend as List.EnsureCapacity()</remarks>
		private bool EnsureCapacity(int value)
		{
			//Check for Over flow
			if (value < 0)
				throw new IOException();

			// Grows to at least 256, doubles while the result stays within 65536, then steps by
			// 30%, and never goes below value; e.g. 256 needing 300 becomes 512, 65536 needing
			// 65537 becomes 85196, and 0 needing 300 gets 300 because doubling 0 falls short.
			if (value > _capacity)
			{
				int newCapacity;

				if(value < 256)
					newCapacity = 256;
				else if ((2 * _capacity) <=  (1 <<CHUNK_SHIFT))
					newCapacity = 2 * _capacity;
				else
					newCapacity = (int) (130L * _capacity / 100);

				// Allocation
				if (newCapacity < value)
					newCapacity = value;
				
				// Goes through the Capacity setter, so non-expandable streams throw
				// NotSupportedException here; true tells callers the new storage is already zero
				// past the old length.
				Capacity = newCapacity;
				return true; 
			}
			return false; 
		} 
	}
}
