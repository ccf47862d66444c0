using Xceed.FileSystem;
using Xceed.Utils.Storage;
using System.IO;

namespace Xceed.Tar
{
  internal class TarStorage : Xceed.Utils.Storage.Storage
  {
    public TarStorage( TarStorageHandler handler, Xceed.FileSystem.AbstractFile storageFile )
      : base( handler, storageFile, 0 )
    {
    }

    public TarStorageHandler TarHandler
    {
      get
      {
        return this.Handler as TarStorageHandler;
      }
    }

    protected override bool HasEndingHeader
    {
      get
      {
        return true;
      }
    }

    override protected void Complete( FileSystemEventsSession session, Stream stream )
    {
      // Writes two zero-filled blocks as the end-of-archive marker; readers count empty headers to
      // find this, so both blocks are needed.
      byte[] emptyBlocks = new byte[ TarStorageHandler.BlockSize * 2 ];
      stream.Write( emptyBlocks, 0, emptyBlocks.Length );
    }

    override protected StorageItem CreateItem()
    {
      return new TarStorageItem();
    }

    override protected void DoReadItems( FileSystemEventsSession session, ReadItemsSession readItemsSession, Stream source, ISpannedStream spannedStream )
    {
      TarEventsSession tarEventsSession = session as TarEventsSession;
      if( tarEventsSession != null )
        tarEventsSession.InitializeTotalItems( 0 );

      // Reset per read so empty headers counted in an earlier read cannot end this one early.
      m_emptyHeaderCount = 0;

      base.DoReadItems( session, readItemsSession, source, spannedStream );

      if( tarEventsSession != null )
      {
        // The total is unknown until the end of the stream, so it is set to the processed count
        // after reading.
        tarEventsSession.TarAllItems.Total = tarEventsSession.TarAllItems.Processed;
        tarEventsSession.OnReadingTarItemCompletion();
      }
    }

    override protected StorageItem ReadItem( FileSystemEventsSession session, ReadItemsSession readItemsSession, Stream source, ISpannedStream spannedStream, ref bool endOfStorage )
    {
      TarEventsSession tarEventsSession = session as TarEventsSession;
      if( tarEventsSession != null )
        tarEventsSession.OnReadingTarItemProgression( this.StorageFile );

      TarStorageItem item = base.ReadItem( session, readItemsSession, source, spannedStream, ref endOfStorage ) as TarStorageItem;

      // *****************************************************************************************
      // In a well formed tar file, there are two empty headers following a tar file since there
      // are actually two rows of 5 blocks written at the end of each tar file. However, to read
      // malformed tar files or a series of tar files (a disk image by example), we need to read
      // the entire file to the end.
      if( ( item != null ) && ( item.IsEmpty == true ) )
      {
        // When ending headers are ignored, empty headers are skipped and reading runs to the end
        // of the stream.
        if( TarStorageHandler.IgnoreEndingHeaders == false )
        {
          m_emptyHeaderCount++;
          // Two empty headers in a row end the archive; a single one is skipped.
          if( m_emptyHeaderCount >= 2 )
            endOfStorage = true;
        }

        // Empty headers are never returned as items.
        return null;
      }
      else
      {
        // A real item between empty headers restarts the count, so only consecutive empty headers
        // end the storage.
        m_emptyHeaderCount = 0;
        return item;
      }
    }

    private int m_emptyHeaderCount;
  }
}
