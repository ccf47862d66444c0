/*
 * Defines the base for an item kept in a sequential storage format. Subclasses read and write a
 * header, skip their data, and may add footers or empty data, while the base keeps the item's
 * StorageKey location and its StorageItemState. The checked overloads of WriteHeader and
 * WriteFooter call the unchecked ones and throw when the byte count differs from the size an
 * in-place update expects.
 */
using System;
using System.IO;

namespace Xceed.Utils.Storage
{
  /// <summary>
  /// Represents a single item in a disk storage format like tar.
  /// </summary>
  internal abstract class StorageItem
  {


    #region Public properties

    public virtual long CurrentFooterSize
    {
      get
      {
        // Footer size comes from the location key, not from this item.
        return this.Location.FooterSize;
      }
    }

    public abstract long CurrentHeaderSize { get; }

    public abstract string FullName { get; set; }

    public virtual StorageKey Location
    {
      get
      {
        return m_location;
      }
    }

    public virtual StorageItemState State
    {
      get
      {
        return m_state;
      }
      set
      {
        m_state = value;
      }
    }

    public abstract bool RequiresUpdateOnMove { get; }

    public virtual bool AllowsUpdateInPlace
    {
      get { return true; }
    }

    public virtual bool ForcedLocation
    {
      get { return false; }
    }

    public virtual bool IsPrefixItem
    {
      get { return false; }
    }

    public virtual bool IsPersistent
    {
      get { return true; }
    }

    #endregion Public properties

    #region Public methods

    public virtual uint DiskNumber()
    {
      return 0;
    }

    public abstract long ReadHeader( ReadItemsSession readItemsSession, Stream source );

    public virtual long ReadFooter( ReadItemsSession readItemsSession, Stream source )
    {
      return 0; // no footer by default.
    }

    public abstract long SkipData( ReadItemsSession readItemsSession, Stream source );


    public abstract long WriteHeader( Stream dest );

    /// <summary>
    /// Used for in-place updates, where the new header must take exactly size bytes. Any other
    /// count throws FileSystemInternalException after the bytes have already been written to dest.
    /// </summary>
    public virtual void WriteHeader( Stream dest, long size )
    {
      if( this.WriteHeader( dest ) != size )
      {
        throw new Xceed.FileSystem.FileSystemInternalException( "An update in place did not write the expected number of bytes." );
      }
    }

    public virtual long WriteEmptyData( Stream dest )
    {
      return 0; // no empty data by default. 
    }

    public virtual long WriteFooter( Stream dest )
    {
      return 0; // no footer by default.
    }

    public virtual void WriteFooter( Stream dest, long size )
    {
      if( this.WriteFooter( dest ) != size )
      {
        throw new Xceed.FileSystem.FileSystemInternalException( "An update in place did not write the expected number of bytes." );
      }
    }

    #endregion

    #region Private constructors

    protected StorageItem( Storage storage )
      : this( storage, new StorageKey() )
    {
    }

    /// <summary>
    /// Chains first to the location constructor, which rejects a null key, then attaches the
    /// storage to the key and marks the item UpToDate.
    /// </summary>
    protected StorageItem( Storage storage, StorageKey location )
      : this( location )
    {
      if( storage == null )
        throw new ArgumentNullException( "storage" );

      m_location.Storage = storage;
      m_state = StorageItemState.UpToDate;
    }

    /// <summary>
    /// Items built without a storage keep the Unassigned state set by the field initializer.
    /// </summary>
    protected StorageItem()
      : this( new StorageKey() )
    {
    }

    #endregion Private constructors

    #region Private data

    private StorageKey m_location;
    /// <summary>
    /// The initializer runs before any constructor body, so only the storage-taking constructor
    /// overrides it with UpToDate.
    /// </summary>
    private StorageItemState m_state = StorageItemState.Unassigned;

    #endregion Private data

    #region Private constructors

    protected StorageItem( StorageKey location )
    {
      if( location == null )
        throw new ArgumentNullException( "location" );

      m_location = location;
    }

    #endregion
  }
} //namespace Xceed.Utils.Storage
