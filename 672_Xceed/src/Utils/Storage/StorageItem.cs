/*
 * Serves as the base for an entry in a storage: it holds the entry's location key and state, and
 * declares how its header, data and footer are read, skipped and written. Items built with a
 * storage start UpToDate and are tied to that storage through their location, while others start
 * Unassigned. Subclasses supply the name, header sizes, header reading and writing and data
 * skipping, and the footer and empty-data steps default to zero bytes.
 */
using System;
using System.IO;
using Xceed.FileSystem;

namespace Xceed.Utils.Storage
{
  internal abstract class StorageItem
  {
    protected StorageItem( Storage storage )
      : this(storage, new StorageKey())
    {
    }
    /// <summary>
    /// The key constructor rejects a null key first, and only then is the key bound to the storage.
    /// </summary>
    protected StorageItem( Storage storage, StorageKey location )
      : this(location)
    {
      if (storage == null)
        throw new ArgumentNullException("storage");

      m_location.Storage = storage;
      m_state = StorageItemState.UpToDate;
    }
    protected StorageItem()
      : this(new StorageKey())
    {
    }
    protected StorageItem( StorageKey location )
    {
      if (location == null)
        throw new ArgumentNullException("location");

      m_location = location;
    }
    public virtual long CurrentFooterSize
    {
      get
      {
        return (Location.FooterSize);
      }
    }
    public virtual StorageKey Location
    {
      get
      {
        return (m_location);
      }
    }
    public virtual StorageItemState State
    {
      get
      {
        return (m_state);
      }
      set
      {
        m_state = value;
      }
    }
    public abstract long CurrentHeaderSize
    {
      get;
    }
    public abstract string FullName
    {
      get;
      set;
    }

    public virtual bool AllowsUpdateInPlace
    {
      get
      {
        return (true);
      }
    }
    public virtual bool ForcedLocation
    {
      get
      {
        return (false);
      }
    }
    public virtual bool IsPrefixItem
    {
      get
      {
        return (false);
      }
    }
    public virtual bool IsPersistent
    {
      get
      {
        return (true);
      }
    }
    // Indicates whether the item must be rewritten when it is moved in the archive.
    public abstract bool RequiresUpdateOnMove
    {
      get;
    }
    public virtual uint DiskNumber()
    {
      return (0);
    }

    /// <summary>
    /// Read and skip methods return byte counts; GZipStorage stores the SkipData result as the
    /// item's data size.
    /// </summary>
    public abstract long ReadHeader( ReadItemsSession readItemsSession, Stream source );
    public virtual long ReadFooter( ReadItemsSession readItemsSession, Stream source )
    {
      return (0);
    }
    public abstract long SkipData( ReadItemsSession readItemsSession, Stream source );

    public abstract long WriteHeader( Stream dest );
    /// <summary>
    /// Update in place needs exactly the byte count the old header or footer took, e.g. a 30-byte
    /// header rewritten as 31 bytes throws.
    /// </summary>
    public virtual void WriteHeader( Stream dest, long size )
    {
      if (WriteHeader(dest) != size)
        throw new FileSystemInternalException("An update in place did not write the expected number of bytes.");
    }
    public virtual long WriteEmptyData( Stream dest )
    {
      return (0);
    }
    public virtual void WriteFooter( Stream dest, long size )
    {
      if (WriteFooter(dest) != size)
        throw new FileSystemInternalException("An update in place did not write the expected number of bytes.");
    }
    public virtual long WriteFooter( Stream dest )
    {
      return (0);
    }

    private StorageKey m_location;
    private StorageItemState m_state = StorageItemState.Unassigned;
  }
}
