/*
 * Carries state shared while a streaming tar is read: the event session, the handler doing the
 * reading, and the platform directory separator as a string, alongside the base class's item
 * dictionary.
 */
using System.IO;

using Xceed.FileSystem;
using Xceed.Utils.Storage;

namespace Xceed.Tar.Streaming
{
  internal class StreamingTarReadItemsSession : Xceed.Utils.Storage.ReadItemsSession
  {
    public StreamingTarEventsSession EventsSession;
    public StreamingTarStorageHandler Handler;
    public string DirectorySeparator;

    public StreamingTarReadItemsSession( StreamingTarEventsSession eventsSession, StreamingTarStorageHandler handler )
    {
      this.EventsSession = eventsSession;
      this.Handler = handler;
      this.DirectorySeparator = Path.DirectorySeparatorChar.ToString();
    }
  }
}
