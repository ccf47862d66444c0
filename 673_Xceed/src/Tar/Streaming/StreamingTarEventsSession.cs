/*
 * Event session for streaming extraction that reports item sizes from the storage item being read,
 * so CurrentStorageItem must be set before a size is requested.
 */
using Xceed.FileSystem;

namespace Xceed.Tar.Streaming
{
  internal class StreamingTarEventsSession : FileSystemEventsSession
  {
    public StreamingTarStorageItem CurrentStorageItem;

    public StreamingTarEventsSession( FileSystemEvents events, object sender, object userData )
      : base( events, sender, userData )
    {
    }

    protected override long GetItemSize( FileSystemItem item )
    {
      return this.CurrentStorageItem.Size;
    }
  }
}
