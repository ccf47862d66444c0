/*
 * Reads GZip items through the base storage reader; unless multiple files are allowed, the first
 * item read ends the storage, and its data size is either measured or derived.
 */
using Xceed.FileSystem;
using Xceed.Utils.Storage;

namespace Xceed.GZip
{
  internal class GZipStorage : Storage
  {
    public GZipStorage( GZipStorageHandler handler, AbstractFile storageFile )
      : base(handler, storageFile, 0)
    {
    }

    protected override StorageItem CreateItem()
    {
      return (new GZipStorageItem());
    }

    protected override StorageItem ReadItem( FileSystemEventsSession session, ReadItemsSession readItemsSession, System.IO.Stream source, ISpannedStream spannedStream, ref bool endOfStorage )
    {
      StorageItem item = base.ReadItem(session, readItemsSession, source, spannedStream, ref endOfStorage);

      // A main file size of -1 means the size is unknown, so the data is skipped to measure it;
      // otherwise it is the file size minus the header, e.g. 1000 - 10 = 990.
      if (item != null && GZipStorageHandler.AllowMultipleFiles == false)
      {
        // GZip files are expected to contain only one file.
        if (Handler.MainFile.Size == -1)
          item.Location.DataSize = item.SkipData(readItemsSession, source);
        else
          item.Location.DataSize = Handler.MainFile.Size - item.Location.HeaderSize;

        endOfStorage = true;
      }

      return (item);
    }
  }
}
