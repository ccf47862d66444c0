/*
 * Walks a chain of wrapping streams through IPassThroughStream.InnerStream and returns the first
 * one, outermost first, that is a T, or null.
 */
using System.IO;

namespace Xceed.Utils.Streams
{
  internal class PassThroughStream
  {
    public static T Find<T>( Stream stream ) where T : class
    {
      T found = default( T );
      while( stream != null && ( found = stream as T ) == null )
      {
        IPassThroughStream mss = stream as IPassThroughStream;
        if( mss != null )
          stream = mss.InnerStream;
        else
          stream = null;
      }

      return found;
    }
  }
}
