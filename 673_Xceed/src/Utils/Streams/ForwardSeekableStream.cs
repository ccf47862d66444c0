/*
 * Wraps a non-seekable stream and counts the bytes that pass through it, so callers can read
 * Position and seek forward. Reads and writes go to the inner stream and advance the counter,
 * which may start at a given offset, and Length reports the same counter. A forward seek on a
 * readable stream reads and drops bytes; backward seeks, end-relative seeks and nonzero seeks on a
 * write-only stream are refused. Disposing closes the inner stream unless Transient is set.
 */
using System;
using System.IO;

namespace Xceed.Utils.Streams
{
  class ForwardSeekableStream : Stream, IPassThroughStream, ITransientStream
  {
    #region Public methods

    public ForwardSeekableStream( Stream innerStream )
    {
      if( innerStream == null )
        throw new ArgumentNullException( "innerStream" );
      if( innerStream.CanSeek )
        throw new ArgumentException( "Cannot create a ForwardSeekableStream around an already seekable stream.", "innerStream" );

      m_innerStream = innerStream;
    }

    /// <summary>
    /// offset seeds the position counter; with offset 1000, Seek(1500, Begin) skips 500 bytes of
    /// the inner stream.
    /// </summary>
    public ForwardSeekableStream( Stream innerStream, long offset )
      : this( innerStream )
    {
      m_position = offset;
    }

    public Stream InnerStream
    {
      get
      {
        return m_innerStream;
      }
    }

    // ITransientStream members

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

    #endregion Public methods

    #region Protected methods

    // Stream members

    public override bool CanRead
    {
      get
      {
        return m_innerStream.CanRead;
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
        return m_innerStream.CanWrite;
      }
    }

    public override long Length
    {
      get
      {
        return m_position;
      }
    }

    public override long Position
    {
      get
      {
        return m_position;
      }
      set
      {
        this.Seek( value, SeekOrigin.Begin );
      }
    }

    public override void Flush()
    {
      m_innerStream.Flush();
    }

    public override int Read( byte[] buffer, int offset, int count )
    {
      // The finally adds only the bytes actually read; if the inner Read throws, read is still 0
      // and the position does not change.
      int read = 0;
      try
      {
        read = m_innerStream.Read( buffer, offset, count );
        return read;
      }
      finally
      {
        m_position += read;
      }
    }

    public override int ReadByte()
    {
      int value = m_innerStream.ReadByte();
      if( value != -1 )
        m_position++;
      return value;
    }

    public override long Seek( long offset, SeekOrigin origin )
    {
      if( !Enum.IsDefined( typeof( SeekOrigin ), origin ) )
        throw new ArgumentException( "Invalid enumeration value.", "origin" );

      if( origin == SeekOrigin.End )
        throw new NotSupportedException( "Cannot seek from the end of the stream." );

      long forward = 0;
      if( origin == SeekOrigin.Current )
      {
        if( offset < 0 )
          throw new NotSupportedException( "Cannot seek backward." );

        forward = offset;
      }
      else
      {
        // Example: at position 100, Seek(4000, Begin) moves forward 3900 bytes.
        if( offset < m_position )
          throw new NotSupportedException( "Cannot seek backward." );

        forward = offset - m_position;
      }

      if( m_innerStream.CanRead )
      {
        // The scratch buffer is capped at 0x8000 bytes, so a long skip is read in chunks. Reading
        // through this.Read advances m_position, and an early end of stream stops the loop, so the
        // returned position can fall short of the target.
        byte[] buffer = new byte[ forward < 0x8000 ? forward : 0x8000 ];
        while( forward != 0 )
        {
          int read = this.Read( buffer, 0, (int)( forward < buffer.Length ? forward : buffer.Length ) );
          if( read == 0 )
            break; // Stream is ending

          forward -= read;
        }
      }
      else
      {
        // A write-only stream cannot skip bytes, so only a zero-distance seek succeeds.
        if( forward != 0 )
          throw new NotSupportedException( "Cannot seek a non-seekable write-only stream." );
      }

      return m_position;
    }

    public override void SetLength( long value )
    {
      throw new NotSupportedException( "Cannot set the length of this stream." );
    }

    public override void Write( byte[] buffer, int offset, int count )
    {
      m_innerStream.Write( buffer, offset, count );
      // Adds the full count, since Stream.Write either writes all bytes or throws.
      m_position += count;
    }

    public override void WriteByte( byte value )
    {
      m_innerStream.WriteByte( value );
      m_position++;
    }

    protected override void Dispose( bool disposing )
    {
      if( !m_disposed )
      {
        // With Transient set, the inner stream stays open; in both cases the reference is dropped
        // and later calls see the stream as disposed.
        if( disposing && !m_transient )
        {
          m_innerStream.Close();
        }

        m_innerStream = null;
        m_disposed = true;
      }
    }

    /// <summary>
    /// The Transient setter is the only member that calls this check.
    /// </summary>
    private void CheckIfDisposed()
    {
      if( m_disposed )
        throw new ObjectDisposedException( "ForwardSeekableStream", "Cannot access a stream once it has been closed." );
    }

    #endregion Protected methods

    // Fields

    private bool m_disposed;
    private Stream m_innerStream;
    private long m_position;
    private bool m_transient = false;
  }
}
