namespace Xceed.Utils.Streams
{
	using System;
	using System.IO;

	/// <summary>
	/// Searches a stream for a byte sequence. On success the stream is left positioned right after
	/// the match. Values are converted with BitConverter, so their bytes follow the machine's byte
	/// order.
	/// </summary>
	internal class StreamSearcher
	{
		protected const int DefaultBufferSize = 0x8000;	//32768 bytes
		protected Stream m_stream;
		private int m_bufferSize = StreamSearcher.DefaultBufferSize;

		public StreamSearcher( Stream stream ) 
			: this( stream, 0 )
		{
		}
		
		/// <summary>
		/// A bufferSize of 0 picks the default. On a non-seekable stream, only 0 or 1 are allowed.
		/// </summary>
		public StreamSearcher( Stream stream, int bufferSize )
		{			
			if( stream == null )
				throw new ArgumentNullException( "stream" );

			m_stream = stream;
			this.BufferSize = bufferSize;
		}

		public int BufferSize
		{
			get
			{
				return m_bufferSize;
			}
			set
			{
				// Seekable streams accept any positive size, and zero or a negative value falls
				// back to 32768. Non-seekable streams are held to a single byte and throw for any
				// other value.
				if ( m_stream.CanSeek )
				{
					// The Find* method expect that the stream passed at construction is a seekable stream.
					m_bufferSize = ( value > 0 ) ? value : StreamSearcher.DefaultBufferSize;
				}
				else
				{
					// The FallbackStreamSearcher expects a non-seekable stream.
					if( value == 0 || value == 1 )
					{
						m_bufferSize = 1;
					}
					else
					{
						throw new ArgumentOutOfRangeException( "The buffer size cannot be greater than one for a non-seekable stream." );
					}
				}
			}
		}

		public bool Find( bool value )
		{
			return this.InternalFind( BitConverter.GetBytes( value ) );
		}

		public bool Find( char value )
		{
			return this.InternalFind( BitConverter.GetBytes( value ) );
		}

		public bool Find( double value )
		{
			return this.InternalFind( BitConverter.GetBytes( value ) );
		}

		public bool Find( short value )
		{
			return this.InternalFind( BitConverter.GetBytes( value ) );
		}

		public bool Find( int value )
		{
			return this.InternalFind( BitConverter.GetBytes( value ) );
		}

		public bool Find( long value )
		{
			return this.InternalFind( BitConverter.GetBytes( value ) );
		}

		public bool Find( float value )
		{
			return this.InternalFind( BitConverter.GetBytes( value ) );
		}

		public bool Find( ushort value )
		{
			return this.InternalFind( BitConverter.GetBytes( value ) );
		}

		public bool Find( uint value )
		{
			return this.InternalFind( BitConverter.GetBytes( value ) );
		}

		public bool Find( ulong value )
		{
			return this.InternalFind( BitConverter.GetBytes( value ) );
		}

		public bool Find( byte[] value )
		{
			if( value == null )
				throw new ArgumentNullException( "value" );

			return this.InternalFind( value );
		}

		public bool ReverseFind( bool value )
		{
			return this.InternalReverseFind( BitConverter.GetBytes( value ) );
		}

		public bool ReverseFind( char value )
		{
			return this.InternalReverseFind( BitConverter.GetBytes( value ) );
		}

		public bool ReverseFind( double value )
		{
			return this.InternalReverseFind( BitConverter.GetBytes( value ) );
		}

		public bool ReverseFind( short value )
		{
			return this.InternalReverseFind( BitConverter.GetBytes( value ) );
		}

		public bool ReverseFind( int value )
		{
			return this.InternalReverseFind( BitConverter.GetBytes( value ) );
		}

		public bool ReverseFind( long value )
		{
			return this.InternalReverseFind( BitConverter.GetBytes( value ) );
		}

		public bool ReverseFind( float value )
		{
			return this.InternalReverseFind( BitConverter.GetBytes( value ) );
		}

		public bool ReverseFind( ushort value )
		{
			return this.InternalReverseFind( BitConverter.GetBytes( value ) );
		}

    public bool ReverseFind( uint value )
    {
      return this.InternalReverseFind( BitConverter.GetBytes( value ) );
    }
    public bool ReverseFind( uint value, bool withinRange )
    {
      return this.InternalReverseFind( BitConverter.GetBytes( value ), withinRange );
    }

		public bool ReverseFind( ulong value )
		{
			return this.InternalReverseFind( BitConverter.GetBytes( value ) );
		}

		public bool ReverseFind( byte[] value )
		{
			if( value == null )
				throw new ArgumentNullException( "value" );	

			return this.InternalReverseFind( value );
		}

		protected StreamSearcher()
		{
		}

		/// <summary>
		/// Scans forward from the current position. When the last byte of the value matches, the
		/// stream is rewound by the unread part of the buffer. This leaves it positioned just after
		/// the match.
		/// </summary>
		protected virtual bool FindImpl( byte[] value )
		{
			int _bytesRead = 0;
			byte[] _buffer = new byte[ this.BufferSize ];
			int _bufferIndex = 0;
			int _comparisonOffset = 0;

			while( ( _bytesRead = m_stream.Read( _buffer, 0, _buffer.Length ) ) > 0 )
			{
				for( _bufferIndex = 0; _bufferIndex < _bytesRead; )
				{
					// Do we have a match? (in which case we advance our buffer).
					if( _buffer[ _bufferIndex ] == value[ _comparisonOffset ] )
					{
						_comparisonOffset++;
					}
					else if( _comparisonOffset > 0 )
					{		
						// No, but a sequence match has just been broken, so start over!
						_bufferIndex -= _comparisonOffset;
					
						// A broken match that began in an earlier read is read again from the byte after its start.
						if( ( _bufferIndex < 0 ) && m_stream.CanSeek )
						{
							m_stream.Seek( _bufferIndex + 1 - _bytesRead, SeekOrigin.Current );
							_comparisonOffset = 0;
							break;
						}

						// ..But we still need to validate the current byte, so rewind the buffer as well.
						if( _bufferIndex < 0 )
							_bufferIndex = -1;

						// Arrrg. Start over!
						_comparisonOffset = 0;
					}

					_bufferIndex++;

					// Validate if we found the sequence.
					if( _comparisonOffset >= value.Length  )
					{
						// Rewind to the beginning of the sequence.
						if( _bytesRead - _bufferIndex > 0 )
							m_stream.Seek( -( _bytesRead - _bufferIndex ), SeekOrigin.Current );
					
						//The stream is now back at the value you are looking for
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Scans backward from the current position in 1024-byte blocks. After the first block, the
		/// result is false when withinRange is true. Otherwise the search goes on with 32768-byte
		/// blocks.
		/// </summary>
		protected virtual bool ReverseFindImpl( byte[] value, bool withinRange )
		{
			int _bytesread = 0;
			long _length =  m_stream.Position;
			byte[] _buffer = new byte[1024];
			int _bufferIndex = 0;
			// _offset counts down through the value from its last byte, because the bytes are
			// compared from last to first.
			int _offset = value.Length;
      bool isLengthSmallerAlternative = false;

			while( _length > 0)
			{
        //Moving the pointer back to the start of the block that ends where the scan stands
        m_stream.Seek( Math.Max( 0, _length - _buffer.Length ), SeekOrigin.Begin );
				if((_bytesread = m_stream.Read( _buffer, 0,_length < _buffer.Length ? (int)_length:_buffer.Length)) > 0)
				{
					//Read the buffer byte by byte to find the value
					_bufferIndex = _bytesread;

					while( _bufferIndex > 0)
					{
						byte _lastByte = _buffer[--_bufferIndex];

						// Does the byte match?
						if( _lastByte == value[--_offset] )
                        {
							if(_offset == 0)
							{
								// When a match is found, the position is worked out from the end
								// of the stream so that it lands right after the last byte of the
								// match.
								m_stream.Seek(-(m_stream.Length-_length + _bytesread - _bufferIndex - value.Length), SeekOrigin.End);	
								return true;							
							}
						}
						else
						{
							// On a mismatch, the buffer index steps forward by the number of bytes
							// already matched. This lets the scan restart one byte earlier than
							// where the partial match began.
							_bufferIndex += value.Length - _offset - 1;
							_offset = value.Length;

							// When that byte lies in the block read before, the scan goes on from it in a new
							// read: after the subtraction below, the next block ends right above that byte.
							if( _bufferIndex > _bytesread )
							{
								_length += _bufferIndex;
								break;
							}
						}
		
					}
					_length -= _bytesread;
				}
				//To Force the limit to the bufferlength.
        if(_length > _buffer.Length)
        {
          m_stream.Seek(-_buffer.Length, SeekOrigin.Current);
        }

        if(isLengthSmallerAlternative == false)
        {
          if(withinRange == true)
          {
            return false;
          }
          _buffer = new byte[StreamSearcher.DefaultBufferSize];
          isLengthSmallerAlternative = true;
        }
			}
			
			return false;
		}

		/// <summary>
		/// An empty value counts as found at once, and the stream does not move.
		/// </summary>
		private bool InternalFind( byte[] value )
		{
			if( value.Length == 0 )
				return true;

			return this.FindImpl( value );
		}
		
		private bool InternalReverseFind( byte[] value )
		{
			if( value.Length == 0 )
				return true;
			
			return this.ReverseFindImpl( value, false );
		}

    private bool InternalReverseFind( byte[] value, bool withinRange )
    {
      if( value.Length == 0 )
        return true;
      
      return this.ReverseFindImpl( value , withinRange );
    }
	}
}
