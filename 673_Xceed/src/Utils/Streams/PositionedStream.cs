/*
 * Gives a non-seekable stream a Position that counts the bytes read and written through it,
 * starting from a value the caller supplies. Reads and writes go straight to the inner stream and
 * add their byte counts to that tally. Seeking, setting the length and setting Position throw
 * NotSupportedException. The constructors reject seekable inner streams other than Stream.Null,
 * and Transient decides whether disposal closes the inner stream.
 */
namespace Xceed.Utils.Streams
{
  using System;
  using System.IO;

  internal class PositionedStream : Stream, IPassThroughStream, ITransientStream
  {
    #region Constructors

    public PositionedStream( Stream stream, long position )
      : this( stream, position, false )
    {
    }

    public PositionedStream( Stream stream, long position, bool transient )
    {
      if( stream == null )
        throw new ArgumentNullException( "stream" );
      if( position < 0 )
        throw new ArgumentOutOfRangeException( "position", position, "The starting position cannot be less than zero." );
      // Stream.Null reports CanSeek as true, so it is let through explicitly; any other seekable
      // stream is refused.
      if( stream.CanSeek && ( stream.Equals( Stream.Null ) == false ) )
        throw new ArgumentException( "The inner stream cannot be seekable.", "stream" );

      m_innerStream = stream;
      // Position starts here: a wrapper created with 100 reports 120 after reading 20 bytes.
      m_position = position;
      m_transient = transient;
    }

    public PositionedStream( Stream stream )
      : this( stream, 0, false )
    {
    }

    public PositionedStream( Stream stream, bool transient )
      : this( stream, 0, transient )
    {
    }

    #endregion Constructors

    #region ITransientStream Members

    public bool Transient
    {
      get
      {
        return m_transient;
      }
      set
      {
        m_transient = value;
      }
    }

    #endregion ITransientStream Members

    #region Public Members

    public override bool CanSeek
    {
      get
      {
        return false;
      }
    }

    public override bool CanRead
    {
      get
      {
        return m_innerStream.CanRead;
      }
    }

    public override bool CanWrite
    {
      get
      {
        return m_innerStream.CanWrite;
      }
    }

    public Stream InnerStream
    {
      get
      {
        return m_innerStream;
      }
    }

    public override long Length
    {
      get
      {
        throw new NotSupportedException( "Cannot get the length of a non-seekable stream." );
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
        throw new NotSupportedException( "Cannot change the position of a non-seekable stream." );
      }
    }

    public override void Flush()
    {
      m_innerStream.Flush();
    }

    public override int Read( byte[] buffer, int offset, int count )
    {
      int _bytes_read = 0;
      try
      {
        _bytes_read = m_innerStream.Read( buffer, offset, count );
        return _bytes_read;
      }
      finally
      {
        // The finally adds only what Read returned. If the inner Read throws, _bytes_read is still
        // 0 and Position is unchanged.
        m_position += _bytes_read;
      }
    }

    public override int ReadByte()
    {
      int _byte = m_innerStream.ReadByte();

      // -1 marks end of stream, so only a byte actually read advances Position.
      if( _byte != -1 )
        m_position++;

      return _byte;
    }

    public override long Seek( long offset, SeekOrigin origin )
    {
      throw new NotSupportedException( "Cannot change the position of a non-seekable stream." );
    }

    public override void SetLength( long value )
    {
      throw new NotSupportedException( "Cannot set the length of this stream." );
    }

    public override void Write( byte[] buffer, int offset, int count )
    {
      m_innerStream.Write( buffer, offset, count );
      // Position advances by count only after the inner Write returns, so a Write that throws
      // leaves it as it was.
      m_position += count;
    }

    public override void WriteByte( byte value )
    {
      m_innerStream.WriteByte( value );
      m_position++;
    }

    #endregion Public Members

    #region Protected & Private Members

    protected override void Dispose( bool disposing )
    {
      if( m_disposed == false )
      {
        // Only explicit disposal closes the inner stream, and only when it is not transient. This
        // class has no finalizer, so an undisposed wrapper never closes it.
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

    private void CheckIfDisposed()
    {
      if( m_disposed == true )
        throw new ObjectDisposedException( "PositionedStream", "Cannot access a stream once it has been closed." );
    }

    private bool m_disposed;
    private Stream m_innerStream;
    private long m_position;
    private bool m_transient;

    #endregion Protected & Private Members
  }
}
