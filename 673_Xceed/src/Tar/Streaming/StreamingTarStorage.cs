/*
 * Adapts tar storage for streaming reads by creating streaming storage items and a read session
 * built from the streaming events session and handler. Both are cast directly, so any other
 * session or handler type throws InvalidCastException.
 */
using System.IO;

namespace Xceed.Tar.Streaming
{
  internal class StreamingTarStorage : TarStorage
  {
    public StreamingTarStorage( TarStorageHandler handler, Xceed.FileSystem.AbstractFile storageFile )
      : base( handler, storageFile )
    {
    }

    override protected Xceed.Utils.Storage.StorageItem CreateItem()
    {
      return new StreamingTarStorageItem();
    }

    override protected Xceed.Utils.Storage.ReadItemsSession CreateReadItemsSession( Xceed.FileSystem.FileSystemEventsSession session, Stream source )
    {
      StreamingTarEventsSession tarEventSession = ( StreamingTarEventsSession )session;
      StreamingTarStorageHandler tarHandler = ( StreamingTarStorageHandler )this.Handler;
      return new StreamingTarReadItemsSession( tarEventSession, tarHandler );
    }
  }
}
