namespace Xceed.Utils.Streams
{
	using System;
	using System.IO;
  using Xceed.Utils.Exceptions;

	/// <summary>
	/// Copies a fixed number of bytes, or everything up to end of stream, using 8192-byte chunks by
	/// default.
	/// </summary>
	internal class StreamCopy
	{
    public delegate void OnBytesWritten( long bytesWritten );

    internal static long Copy( Stream source, Stream dest, long size )
		{
			return StreamCopy.Copy( source, dest, size, 8192, null );
		}

    internal static long Copy( Stream source, Stream dest, long size, int bufferSize )
    {
      return StreamCopy.Copy( source, dest, size, bufferSize, null );
    }

    internal static long Copy( Stream source, Stream dest, long size, OnBytesWritten onBytesWritten )
    {
      return StreamCopy.Copy( source, dest, size, 8192, onBytesWritten );
    }

    /// <summary>
    /// size must be -1 (copy to end of stream) or at least 1. Zero is rejected. The return value is
    /// the number of bytes copied. For example, copying with size -1 from a 20000-byte source reads
    /// chunks of 8192, 8192 and 3616, then returns 20000.
    /// </summary>
    internal static long Copy( Stream source, Stream dest, long size, int bufferSize, OnBytesWritten onBytesWritten )
    {
      if( source == null )
        throw new ArgumentNullException( "source" );
      if( dest == null )
        throw new ArgumentNullException( "dest" );
      if( size < -1 || size == 0 )
        ThrowException.ThrowArgumentOutOfRangeException( "size", size, "The size can be -1 for up to end-of-stream copy, or a value greater than 0." );

      byte[] _buffer = new byte[ bufferSize ];

      long _totalBytesCopied = 0;

      // When size = -1, try to copy up to the EOS. When the EOS is actually reached, the Read method will 
      // return 0 bytes read, exiting the loop.
      while( ( size == -1 ) || ( _totalBytesCopied < size ) )
      {
        // Each pass reads at most what is still owed. With size 10000, the second read asks for
        // 1808 bytes, not 8192.
        int _bufferSize = _buffer.Length;

        // If we know the amount of data to copy, only read what's left to be copied.
        if( ( size != -1 ) && ( _bufferSize > ( size - _totalBytesCopied ) ) )
          _bufferSize = (int)( size - _totalBytesCopied );

        int _bytesRead = source.Read( _buffer, 0, _bufferSize );
        // A zero-byte read ends the copy. With size -1 it is normal completion. With a fixed size
        // it means the source ran out early, so EndOfStreamException is thrown.
        if( _bytesRead == 0 )
        {
          // End of stream reached.
          if( size == -1 )
          {
            // Since we wanted to copy up to the EOS, continuing to try copying more data is meaningless.
            // Notice that the "size" variable is transformed into the number of bytes actually copied.
            size = _totalBytesCopied;

            // Get out now.
            break;
          }
          else
            throw new System.IO.EndOfStreamException( "Premature end of stream reached." );
        }

        dest.Write( _buffer, 0, _bytesRead );

        // Notifying callback caller that bytes have been written, if requested.
        if( ( onBytesWritten != null ) )
          onBytesWritten( _bytesRead );

        _totalBytesCopied += (long)_bytesRead;
      }

			return size;
		}
	}
}
