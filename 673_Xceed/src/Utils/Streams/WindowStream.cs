namespace Xceed.Utils.Streams
{
  using System;
  using System.IO;
  using Xceed.Utils.Exceptions;

  /// <summary>
  /// Maps a range of the inner stream, offset by a base, so that position 0 of this stream is at
  /// that base. A length of -1 leaves the range open-ended.
  /// </summary>
  internal class WindowStream : Stream, ITransientStream, IPassThroughStream
  {
    #region Constructors

    public WindowStream( Stream inner, long offset, long length )
    {
      if( inner == null )
        throw new ArgumentNullException( "inner" );

      m_innerStream = inner;
      m_beginOffset = offset;
      m_length = length;

      // This both records whether the inner stream can seek and tests that fact. Non-seekable
      // streams are not moved here, and are tracked later through m_position.
      if( m_innerSeekable = m_innerStream.CanSeek )
      {
        // Some streams are not yet in position, so make sure the inner
        // stream is not positioned before the beginning offset.
        if( m_innerStream.Position < offset )
        {
          // This moves the inner stream forward into the window. For example, with offset 100 and
          // the inner stream at 40, the inner stream moves to 100.
          m_innerStream.Position = offset;
        }
        // ..nor beyond the end of the range specified.
        else if( ( length != -1 ) && m_innerStream.Position > ( offset + length ) )
        {
          m_innerStream.Position = ( offset + length );
        }
      }

      this.CheckInnerStream();
    }

    public WindowStream( Stream inner, long length )
      : this( inner, inner.Position, length )
    {
    }

    /// <summary>
    /// The window runs from the current position to the end. This needs a seekable inner stream,
    /// because Length is read before the window's own constructor runs.
    /// </summary>
    public WindowStream( Stream inner )
      : this( inner, inner.Position, inner.Length - inner.Position )
    {
    }

    #endregion Constructors

    #region Public Members

    public Stream InnerStream
    {
      get
      {
        return m_innerStream;
      }
    }

    public bool Transient
    {
      get
      {
        return m_transient;
      }
      set
      {
        this.CheckIfDisposed();
        m_transient = value;
      }
    }

    public override bool CanRead
    {
      get
      {
        this.CheckIfDisposed();

        return m_innerStream.CanRead;
      }
    }

    public override bool CanSeek
    {
      get
      {
        this.CheckIfDisposed();

        return m_innerStream.CanSeek;
      }
    }

    public override bool CanWrite
    {
      get
      {
        this.CheckIfDisposed();

        return m_innerStream.CanWrite;
      }
    }

    public override long Length
    {
      get
      {
        this.CheckIfDisposed();

        // With an open window, the length follows the inner stream. An inner stream of 500 bytes
        // with a base of 100 gives 400.
        if( m_length == -1 )
        {
          // The window is open, allowing the stream to extend beyond
          // its beginning offset (minus the fact that it cannot be beyond the EOS).
          if( m_innerStream.CanSeek )
            return ( m_innerStream.Length - m_beginOffset );
          else
            throw new NotSupportedException( "Cannot get the length of this non-seekable stream." );
        }
        else
          return m_length; // The length of the view.
      }
    }

    public override long Position
    {
      get
      {
        this.CheckIfDisposed();

        this.CheckInnerStream();

        // This converts an inner position to a window position. An inner position of 150 with a
        // base of 100 reports 50.
        return m_innerStream.Position - m_beginOffset;
      }
      set
      {
        this.CheckIfDisposed();

        if( value < 0 )
        {
          ThrowException.ThrowArgumentOutOfRangeException( "Position", value, "The posision in the stream cannot be set to a negative value." );
        }

        // A bounded window allows Position to equal m_length (its end), but not to go past it.
        if( ( m_length != -1 ) && ( value > this.m_length ) )
        {
          // If the length is bounded, make sure it doesn't try to extend
          // beyond its end offset.
          ThrowException.ThrowArgumentOutOfRangeException( "Position", value, "The position in the stream cannot be set beyond the end of the stream." );
        }

        m_innerStream.Position = value + m_beginOffset;
      }
    }

    public override void Flush()
    {
      this.CheckIfDisposed();

      m_innerStream.Flush();
    }

    public override long Seek( long offset, SeekOrigin origin )
    {
      this.CheckIfDisposed();

      this.CheckInnerStream();

      if( Enum.IsDefined( typeof( SeekOrigin ), origin ) == false )
      {
        ThrowException.ThrowArgumentOutOfRangeException( "origin", origin, "The seek origin is not a valid SeekOrigin member." );
      }

      // For now, resulting offset from seeking.
      long _result = 0;

      switch( origin )
      {
        case SeekOrigin.Begin:
          {
            _result = offset;

            // Make sure the seeking is relative to the beginning of the window stream.
            offset += m_beginOffset;

            break;
          }

        case SeekOrigin.Current:
          {
            _result = ( m_innerStream.Position - m_beginOffset + offset );

            break;
          }

        case SeekOrigin.End:
          {
            // If there's a length defined, we seek relative to it since it's still part of the window stream.
            if( m_length != -1 )
            {
              // End is taken as the end of the window, not the inner end. With an inner length of
              // 1000, a base of 100, a window length of 300 and an offset of -10, _result is 290
              // and the inner offset becomes -610, which is inner position 390.
              _result = ( m_length + offset );

              // Make sure the resulting offset says inside the window and doesn't go earlier.
              offset -= m_innerStream.Length - m_beginOffset - m_length;
            }
            else
            {
              _result = ( m_innerStream.Length - m_beginOffset + offset );
            }

            break;
          }
      }

      // A result before the window start is clamped to window position 0, and one past a bounded
      // end is clamped to m_length. Seeking never throws for being out of range.
      if( _result < 0 )
      {
        // Starting point or offset off its current position is before the
        // beginning of the stream.
        // Shift the offset forward so to respect the lower boundary.
        offset -= _result;
      }
      else if( ( m_length != -1 ) && ( _result > m_length ) )
      {
        // Starting point or offset of its current position is after
        // the end of stream. Shift the offset backward to respect the upper
        // boundary.
        offset -= ( _result - m_length );
      }
      return ( m_innerStream.Seek( offset, origin ) - m_beginOffset );
    }

    public override void SetLength( long value )
    {
      this.CheckIfDisposed();

      this.CheckInnerStream();

      // Inner stream must be extended by the base offset plus the new value.
      m_innerStream.SetLength( m_beginOffset + value );

      // If the length of the window is bounded, update it.
      if( m_length != -1 )
      {
        m_length = value;
      }
    }

    public override int Read( byte[] buffer, int offset, int count )
    {
      this.CheckIfDisposed();

      this.CheckInnerStream();

      if( this.CanRead == false )
        throw new NotSupportedException( "The WindowStream object does not support reading." );

      if( buffer == null )
        throw new ArgumentNullException( "buffer" );

      if( offset < 0 )
        ThrowException.ThrowArgumentOutOfRangeException( "offset", offset, "The offset cannot be less than zero." );
      if( count < 0 )
        ThrowException.ThrowArgumentOutOfRangeException( "count", count, "The count cannot be less than zero." );
      if( ( buffer.Length - offset ) < count )
        ThrowException.ThrowArgumentOutOfRangeException( "count", count, "The count exceeds the buffer's remaining length after offset." );

      // Reads are shortened so they never cross the window end. A non-seekable inner stream uses
      // the self-tracked m_position, which counts from zero and not from the base.
      if( m_length != -1 )
      {
        long _position = ( m_innerSeekable == true ) ? ( m_innerStream.Position - m_beginOffset ) : m_position;

        if( ( _position + count ) > m_length )
          count = (int)( m_length - _position );
      }

      count = m_innerStream.Read( buffer, offset, count );

      // Only non-seekable streams need this count, since seekable ones report their position
      // directly.
      if( m_innerSeekable == false )
        m_position += count;

      return count;
    }

    public override IAsyncResult BeginRead( byte[] buffer, int offset, int count, AsyncCallback callback, object state )
    {
      if( this.CanRead == false )
        throw new NotSupportedException( "This WindowStream object does not support reading." );

      if( buffer == null )
        throw new ArgumentNullException( "buffer", "The buffer parameter cannot be null." );

      if( offset < 0 )
        throw new ArgumentOutOfRangeException( "offset", "The offset parameter cannot be less than zero." );

      if( count < 0 )
        throw new ArgumentOutOfRangeException( "count", "The count parameter cannot be less than zero." );

      if( ( buffer.Length - offset ) < count )
        throw new ArgumentOutOfRangeException( "count", "The count parameter exceeds the buffer's remaining length after offset." );

      // This uses the same clamping as Read. The position for non-seekable streams moves forward
      // in EndRead, once the real count is known.
      if( m_length != -1 )
      {
        long _position = ( m_innerSeekable == true ) ? ( m_innerStream.Position - m_beginOffset ) : m_position;

        if( ( _position + count ) > m_length )
          count = (int)( m_length - _position );
      }

      return m_innerStream.BeginRead( buffer, offset, count, callback, state );
    }

    public override int EndRead( IAsyncResult asyncResult )
    {
      int _count = m_innerStream.EndRead( asyncResult );

      if( m_innerSeekable == false )
        m_position += _count;

      return _count;
    }

    public override void Write( byte[] buffer, int offset, int count )
    {
      this.CheckIfDisposed();

      this.CheckInnerStream();

      if( this.CanWrite == false )
        throw new NotSupportedException( "The WindowStream object does not support writing." );

      if( buffer == null )
        throw new ArgumentNullException( "buffer" );

      if( offset < 0 )
        ThrowException.ThrowArgumentOutOfRangeException( "offset", offset, "The offset cannot be less than zero." );
      if( count < 0 )
        ThrowException.ThrowArgumentOutOfRangeException( "count", count, "The count cannot be less than zero." );
      if( ( buffer.Length - offset ) < count )
        ThrowException.ThrowArgumentOutOfRangeException( "count", count, "The count exceeds the buffer's remaining length after offset." );

      // If length of the WindowStream is bounded (m_length holds the length of the WindowSteam).
      long _previousInnerStreamLength = ( m_length != -1 ) ? m_innerStream.Length : 0;

      m_innerStream.Write( buffer, offset, count );

      if( m_length != -1 )
      {
        // We must adjust the WindowStream length to be sure the we don't go beyond the window limits 
        // when writing in the stream. 
        m_length += m_innerStream.Length - _previousInnerStreamLength;
      }
    }

    public override IAsyncResult BeginWrite( byte[] buffer, int offset, int count, AsyncCallback callback, object state )
    {
      this.CheckIfDisposed();

      this.CheckInnerStream();

      if( this.CanWrite == false )
        throw new NotSupportedException( "This WindowStream object does not support writing." );

      if( buffer == null )
        throw new ArgumentNullException( "buffer" );

      if( offset < 0 )
        ThrowException.ThrowArgumentOutOfRangeException( "offset", offset, "The offset cannot be less than zero." );
      if( count < 0 )
        ThrowException.ThrowArgumentOutOfRangeException( "count", count, "The count cannot be less than zero." );
      if( ( buffer.Length - offset ) < count )
        ThrowException.ThrowArgumentOutOfRangeException( "count", count, "The count exceeds the buffer's remaining length after offset." );

      // Asynchronous writes skip the length adjustment done by Write, so m_length does not grow
      // for them.
      return m_innerStream.BeginWrite( buffer, offset, count, callback, state );
    }

    public override void EndWrite( IAsyncResult asyncResult )
    {
      if( asyncResult == null )
        throw new ArgumentNullException( "buffer" );
      if( asyncResult.IsCompleted == false )
        throw new InvalidOperationException( "The asynchronous operation hasn't been completed yet." );

      m_innerStream.EndWrite( asyncResult );
    }

    #endregion Public Members

    #region Protected Members

    /// <summary>
    /// The inner stream is closed unless Transient is set, and only on an explicit dispose, never
    /// from the finalizer.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( m_disposed == false )
      {
        if( disposing == true )
        {
          // Dispose of managed objects.
          if( m_transient == false )
            m_innerStream.Close();
        }

        // Dispose of unmanaged objects.
        m_innerStream = null;

        m_disposed = true;
      }
    }

    #endregion Protected Members

    #region Private Members

    private void CheckIfDisposed()
    {
      if( m_disposed == true )
        throw new ObjectDisposedException( "WindowStream", "Cannot access a stream once it has been closed." );
    }

    ~WindowStream()
    {
      this.Dispose( false );
    }

    private WindowStream()
    {
    }

    /// <summary>
    /// Throws IOException when a seekable inner stream sits outside the window, meaning something
    /// moved it directly. Non-seekable streams cannot be checked this way.
    /// </summary>
    private void CheckInnerStream()
    {
      // Makes sure the inner stream (basically, the default stream we want to work on) has not 
      // been improperly modified (excepted for non-seekable stream, which we just ignore since
      // the WindowStream can stil work).

      if( m_innerStream.CanSeek == true )
      {
        if( ( m_innerStream.Position < m_beginOffset ) ||
            ( ( m_length != -1 ) &&
              ( m_innerStream.Position > ( m_beginOffset + m_length ) ) ) )
        {
          // Cannot continue since a misbehaving stream probably accessed the inner stream directly
          // while we were performing our operation. The results could be unpredictable. Let's stop
          // it right there.
          throw new IOException( "The inner stream of the WindowStream has been accessed directly, preventing the WindowStream from working properly." );
        }
      }
    }

    private bool m_disposed;
    private Stream m_innerStream; // Stream we want to use instead of reading all the content of the stream.
    private long m_beginOffset; // Position we want to access.
    private long m_length; // Length we want to see.
    private bool m_innerSeekable;
    private long m_position; // Used for streams that are not seekable (considering the inner stream can be one).
    private bool m_transient;

    #endregion Private Members
  }
}
