/*
 * Forwards every stream operation unchanged to an inner stream but never closes it: disposing only
 * drops the reference, so the inner stream stays open for its owner. Transient always reports true
 * and refuses to become false. After disposal, every forwarding member throws
 * ObjectDisposedException, while InnerStream returns null.
 */
namespace Xceed.Utils.Streams
{
  using System;
  using System.IO;

  internal class TransientStream : Stream, ITransientStream, IPassThroughStream
  {
    #region Private Members

    private Stream m_innerStream;
    private bool m_disposed;

    #endregion Private Members

    #region Constructors

    public TransientStream( Stream innerStream )
    {
      if( innerStream == null )
        throw new ArgumentNullException( "innerStream" );

      m_innerStream = innerStream;
    }

    #endregion Constructors

    #region ITransientStream Members

    public bool Transient
    {
      get
      {
        return true;
      }
      set
      {
        // Setting true is accepted and does nothing, since the value is fixed.
        if( value == false )
          throw new InvalidOperationException( "The TransientStream class does not allow the Transient property to be set to false." );
      }
    }

    #endregion

    #region Public Members

    public Stream InnerStream
    {
      get
      {
        return m_innerStream;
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

        return m_innerStream.Length;
      }
    }

    public override long Position
    {
      get
      {
        this.CheckIfDisposed();

        return m_innerStream.Position;
      }
      set
      {
        this.CheckIfDisposed();

        m_innerStream.Position = value;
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

      return m_innerStream.Seek( offset, origin );
    }

    public override void SetLength( long value )
    {
      this.CheckIfDisposed();

      m_innerStream.SetLength( value );
    }

    public override int Read( byte[] buffer, int offset, int count )
    {
      this.CheckIfDisposed();

      // Whatever the inner stream returns is passed back as is, including 0 at its end; nothing is
      // counted or altered.
      return m_innerStream.Read( buffer, offset, count );
    }

    public override void Write( byte[] buffer, int offset, int count )
    {
      this.CheckIfDisposed();

      m_innerStream.Write( buffer, offset, count );
    }

    /// <summary>
    /// Overriding this sends single-byte calls to the inner stream's own ReadByte and WriteByte
    /// instead of the base Stream version, which goes through Read or Write with a one-byte array.
    /// </summary>
    public override int ReadByte()
    {
      this.CheckIfDisposed();

      return m_innerStream.ReadByte();
    }

    public override void WriteByte( byte value )
    {
      this.CheckIfDisposed();

      m_innerStream.WriteByte( value );
    }

    #endregion Public Members

    #region Protected Members

    protected override void Dispose( bool disposing )
    {
      if( m_disposed == false )
      {
        // This runs for both explicit disposal and the finalizer, and it never closes the inner
        // stream, whatever the value of disposing.
        m_innerStream = null;

        m_disposed = true;
      }
    }

    #endregion Protected Members

    #region Private Members

    private void CheckIfDisposed()
    {
      if( m_disposed == true )
        throw new ObjectDisposedException( "TransientStream", "Cannot access a stream once it has been closed." );
    }

    /// <summary>
    /// Because this constructor is private, every instance comes through the public constructor,
    /// which refuses a null inner stream.
    /// </summary>
    private TransientStream()
    {
    }

    ~TransientStream()
    {
      this.Dispose( false );
    }

    #endregion Private Members
  }
}
