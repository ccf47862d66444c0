/*
 * Wraps another stream so that reads and writes pass straight through to it while subscribers are
 * told about the bytes involved. Read forwards to the inner stream and then raises
 * ReadingFromStream over the bytes actually returned. Write checks its arguments, raises
 * WritingToStream over the bytes about to go out, then forwards them. One DataNotifyStreamArgs
 * object, built at construction around the caller's user data, is reused for every event; its
 * buffer fields are set only while handlers run. Disposal closes the inner stream unless Transient
 * is set, then raises ClosingStream.
 */
namespace Xceed.Utils.Streams
{
  using System;
  using System.IO;

  #region NotifyStream

  internal class NotifyStream : Stream, IPassThroughStream, ITransientStream
  {
    #region Private Members

    /// <summary>
    /// PreventRead and PreventWrite set these flags and nothing clears them, so from then on
    /// CanRead or CanWrite reports false even when the inner stream supports the operation, and
    /// Read or Write throws NotSupportedException.
    /// </summary>
    private bool m_preventRead;
    private bool m_preventWrite;
    private Stream m_innerStream;
    /// <summary>
    /// All three events of this stream share this object, so handlers should not keep Buffer after
    /// their call returns: it is reset to null right after.
    /// </summary>
    private DataNotifyStreamArgs m_notifyStreamArgs;
    /// <summary>
    /// When true, disposal leaves the inner stream open so its owner can go on using it.
    /// </summary>
    private bool m_transient;
    private bool m_disposed;

    #endregion Private Members

    #region Constructor

    public NotifyStream( Stream inner, object userData )
    {
      if( inner == null )
        throw new ArgumentNullException( "inner" );

      m_innerStream = inner;
      m_notifyStreamArgs = new DataNotifyStreamArgs( userData );
    }

    #endregion Constructor

    #region MakeStreamWrapper Members

    public void PreventRead()
    {
      m_preventRead = true;
    }

    public override bool CanRead
    {
      get
      {
        this.CheckIfDisposed();

        return ( m_preventRead == false ) && m_innerStream.CanRead;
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

    public void PreventWrite()
    {
      m_preventWrite = true;
    }

    public override bool CanWrite
    {
      get
      {
        this.CheckIfDisposed();

        return ( m_preventWrite == false ) && m_innerStream.CanWrite;
      }
    }

    #endregion MakeStreamWrapper Members

    #region Public Members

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

    public Stream InnerStream
    {
      get
      {
        // This getter does not call CheckIfDisposed, so after disposal it returns null instead of
        // throwing.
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

      if( this.CanRead == false )
        throw new NotSupportedException( "The NotifyStream object does not support reading." );

      // The event receives _bytesRead, not count. A read that returns 3 bytes for a 10-byte
      // request reports Count 3, and at end of stream handlers still run, with Count 0.
      int _bytesRead = m_innerStream.Read( buffer, offset, count );

      this.OnReadingFromStream( buffer, offset, _bytesRead );

      return _bytesRead;
    }

    public override void Write( byte[] buffer, int offset, int count )
    {
      this.CheckIfDisposed();

      if( this.CanWrite == false )
        throw new NotSupportedException( "The NotifyStream object does not support writing." );

      // We still want the NotifyStream object to validate the input parameters, especially
      // considering the user may sign up for the WritingToStream event...

      if( buffer == null )
        throw new ArgumentNullException( "buffer" );

      if( offset < 0 )
        Exceptions.ThrowException.ThrowArgumentOutOfRangeException( "offset", offset, "The offset cannot be less than zero." );
      if( count < 0 )
        Exceptions.ThrowException.ThrowArgumentOutOfRangeException( "count", count, "The count cannot be less than zero." );
      if( ( buffer.Length - offset ) < count )
        Exceptions.ThrowException.ThrowArgumentOutOfRangeException( "count", count, "The count exceeds the buffer's remaining length after offset." );

      // Handlers see the data before the inner stream does; if a handler throws, nothing is
      // written.
      this.OnWritingToStream( buffer, offset, count );

      m_innerStream.Write( buffer, offset, count );
    }

    public event ReadingFromStreamEventHandler ReadingFromStream;
    public event WritingToStreamEventHandler WritingToStream;
    public event ClosingStreamEventHandler ClosingStream;

    #endregion Public Members

    #region Protected Members

    protected virtual void OnReadingFromStream( byte[] buffer, int offset, int count )
    {
      // The delegate is copied to a local first, so a handler removed on another thread between
      // the null check and the call cannot cause a call through null.
      ReadingFromStreamEventHandler _handler = this.ReadingFromStream;
      if( _handler != null )
      {
        m_notifyStreamArgs.SetBuffer( buffer, offset, count );
        _handler( this, m_notifyStreamArgs );
        // Clearing the fields leaves Buffer null and Offset and Count zero outside the event,
        // which is also what ClosingStream later hands out with the same object.
        m_notifyStreamArgs.ResetBuffer();
      }
    }

    protected virtual void OnWritingToStream( byte[] buffer, int offset, int count )
    {
      WritingToStreamEventHandler _handler = this.WritingToStream;
      if( _handler != null )
      {
        m_notifyStreamArgs.SetBuffer( buffer, offset, count );
        _handler( this, m_notifyStreamArgs );
        m_notifyStreamArgs.ResetBuffer();
      }
    }

    protected virtual void OnClosingStream()
    {
      ClosingStreamEventHandler _handler = this.ClosingStream;

      if( _handler != null )
        _handler( this, m_notifyStreamArgs );
    }

    protected override void Dispose( bool disposing )
    {
      if( m_disposed == false )
      {
        // Only an explicit Dispose or Close takes this branch. The finalizer passes false, so it
        // neither closes the inner stream nor raises ClosingStream.
        if( disposing )
        {
          // Dispose of managed objects.
          if( m_transient == false )
            m_innerStream.Close();

          // Handlers run after the inner stream has already been closed (when not transient), and
          // they get the shared args carrying the user data.
          this.OnClosingStream();
        }

        // Dispose of unmanaged objects.
        m_innerStream = null;

        // After this, members guarded by CheckIfDisposed throw ObjectDisposedException, and a
        // second Dispose does nothing.
        m_disposed = true;
      }
    }

    #endregion Protected Members

    #region Private Members

    private void CheckIfDisposed()
    {
      if( m_disposed == true )
        throw new ObjectDisposedException( "NotifyStream", "Cannot access a stream once it has been closed." );
    }

    ~NotifyStream()
    {
      this.Dispose( false );
    }

    #endregion Private Members
  }

  #endregion NotifyStream

  #region NotifyStreamArgs

  internal class NotifyStreamArgs : EventArgs
  {
    #region Private Members

    private object m_userData;

    #endregion Private Members

    public NotifyStreamArgs( object userData )
    {
      m_userData = userData;
    }

    #region Public Members

    /// <summary>
    /// NotifyStream reuses one args object for all its events, so a value set here by one handler
    /// is seen by later events of the same stream.
    /// </summary>
    public object UserData
    {
      get
      {
        return m_userData;
      }
      set
      {
        m_userData = value;
      }
    }
    #endregion Public Members
  }

  #endregion NotifyStreamArgs

  #region DataNotifyStreamArgs

  internal class DataNotifyStreamArgs : NotifyStreamArgs
  {
    #region Private Members

    private byte[] m_buffer;
    private int m_offset;
    private int m_count;

    #endregion Private Members

    public DataNotifyStreamArgs( object userData )
      : base( userData )
    {
    }

    #region Public Members

    public byte[] Buffer
    {
      get
      {
        return m_buffer;
      }
    }

    public int Offset
    {
      get
      {
        return m_offset;
      }
    }

    public int Count
    {
      get
      {
        return m_count;
      }
    }

    #endregion Public Members

    #region Internal Members

    /// <summary>
    /// The caller's array is stored by reference, so Buffer from Offset for Count bytes is the live
    /// data being read or written.
    /// </summary>
    internal void SetBuffer( byte[] buffer, int offset, int count )
    {
      m_buffer = buffer;
      m_offset = offset;
      m_count = count;
    }

    internal void ResetBuffer()
    {
      m_buffer = null;
      m_offset = 0;
      m_count = 0;
    }

    #endregion Internal Members
  }

  #endregion DataNotifyStreamArgs
}
