/*
 * Stands in for a storage item that has been discarded. It keeps only a copy of the original
 * item's location and sizes, reports the Discarded state and has an empty name. Reading or writing
 * its header, data or footer, and setting its name, throw an internal exception, so only its
 * location and sizes remain usable.
 */
using System;
using System.IO;

using Xceed.FileSystem;

namespace Xceed.Utils.Storage
{
  class DiscardedStorageItem : StorageItem
  {
    #region DiscardedStorageKey class

    /// <summary>
    /// Copies disk, offset and the three sizes but not the Storage reference, so the copy's Storage
    /// is null and later changes to the original key do not reach it.
    /// </summary>
    private class DiscardedStorageKey : StorageKey
    {
      public DiscardedStorageKey( StorageKey originalKey )
      {
        if( originalKey == null )
          throw new ArgumentNullException( "originalKey" );

        this.DiskNumber = originalKey.DiskNumber;
        this.Offset = originalKey.Offset;
        this.HeaderSize = originalKey.HeaderSize;
        this.DataSize = originalKey.DataSize;
        this.FooterSize = originalKey.FooterSize;
      }
    }

    #endregion DiscardedStorageKey class

    public DiscardedStorageItem( StorageItem originalItem )
    {
      if( originalItem == null )
        throw new ArgumentNullException( "originalItem" );

      m_discardedLocation = new DiscardedStorageKey( originalItem.Location );
    }

    /// <summary>
    /// Comes from the copied location, so it is the header size at the time of discarding.
    /// </summary>
    public override long CurrentHeaderSize
    {
      get
      {
        return m_discardedLocation.HeaderSize;
      }
    }

    public override string FullName
    {
      get
      {
        return string.Empty;
      }
      set
      {
        throw new FileSystemInternalException();
      }
    }

    /// <summary>
    /// Returns false, so the item is never reported as needing an update when moved.
    /// </summary>
    public override bool RequiresUpdateOnMove
    {
      get
      {
        return false;
      }
    }

    public override StorageKey Location
    {
      get
      {
        return m_discardedLocation;
      }
    }

    public override StorageItemState State
    {
      get
      {
        return StorageItemState.Discarded;
      }
    }

    public override long ReadHeader( ReadItemsSession session, Stream source )
    {
      throw new FileSystemInternalException();
    }

    public override long SkipData( ReadItemsSession session, Stream source )
    {
      throw new FileSystemInternalException();
    }

    public override long ReadFooter( ReadItemsSession session, Stream source )
    {
      throw new FileSystemInternalException();
    }

    public override long WriteHeader( Stream dest )
    {
      throw new FileSystemInternalException();
    }

    public override long WriteFooter( Stream dest )
    {
      throw new FileSystemInternalException();
    }

    private DiscardedStorageKey m_discardedLocation;
  }
}
