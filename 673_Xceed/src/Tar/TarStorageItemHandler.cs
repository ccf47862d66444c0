/*
 * Adapts the generic storage item handler to tar entries, keeping the tar header fields on the
 * TarStorageItem held as the base Item. Setters that change a header field call RequiresUpdate
 * only when the value actually changes. A write runs through OpenWrite, OnPreparingWriteStream and
 * OnClosingWriteStream: the size is reset, data is written, then the size is derived from the
 * storage stream position and the data is padded to a whole block. Reads are cut to the item's
 * Size by a WindowStream.
 */
using System;
using System.IO;
using Xceed.FileSystem;
using Xceed.Utils.Storage;
using Xceed.Utils.Streams;
using Xceed.Utils.Exceptions;
using Xceed.Utils;
using Xceed.Utils.Environment;

namespace Xceed.Tar
{
  /// <summary>
  /// Tar storage item handler.
  /// </summary>
  internal sealed class TarStorageItemHandler : StorageItemHandler
  {
    #region private fields

    /// <summary>
    /// Set only by the root-folder constructor and returned by IsRootFolder.
    /// </summary>
    private bool m_rootFolder; // default value = false

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes an instance of TarStorageItemHandler.
    /// </summary>
    /// <param name="handler"></param>
    /// <param name="item"></param>
    public TarStorageItemHandler( TarStorageHandler handler, TarStorageItem item )
      : base( handler, item )
    {
    }

    /// <summary>
    /// Builds its own TarStorageItem from fullName, which must be neither null nor empty.
    /// </summary>
    public TarStorageItemHandler( TarStorageHandler handler, string fullName, bool exists )
      : base( handler, exists )
    {
      if( fullName == null )
        throw new ArgumentNullException( "fullName" );
      if( fullName.Length == 0 )
        throw new ArgumentException( "The fullName cannot be empty.", "fullName" );

      m_item = new TarStorageItem( fullName );
    }

    /// <summary>
    /// Root folder: named by the directory separator, marked as existing and UpToDate from the
    /// start.
    /// </summary>
    public TarStorageItemHandler( TarStorageHandler handler )
      : base( handler, true )
    {
      m_item = new TarStorageItem( Path.DirectorySeparatorChar.ToString() );
      m_item.State = StorageItemState.UpToDate;

      m_rootFolder = true;
    }

    #endregion Constructors

    #region Public Properties

    public int Checksum
    {
      get
      {
        return TarItem.HeaderChecksum;
      }
    }

    public int DeviceMajorNumber
    {
      get
      {
        return TarItem.DeviceMajorNumber;
      }
      set
      {
        if( TarItem.DeviceMajorNumber != value )
        {
          TarItem.DeviceMajorNumber = value;
          RequiresUpdate();
        }
      }
    }

    public int DeviceMinorNumber
    {
      get
      {
        return TarItem.DeviceMinorNumber;
      }
      set
      {
        if( TarItem.DeviceMinorNumber != value )
        {
          TarItem.DeviceMinorNumber = value;
          RequiresUpdate();
        }
      }
    }

    public int GroupID
    {
      get
      {
        return TarItem.GroupID;
      }
      set
      {
        if( TarItem.GroupID != value )
        {
          TarItem.GroupID = value;
          RequiresUpdate();
        }
      }
    }

    public string GroupName
    {
      get
      {
        return TarItem.GroupName;
      }
      set
      {
        // Null becomes an empty string, so the stored name is never null and assigning null to an
        // empty name triggers no update.
        if( value == null )
          value = string.Empty;

        if( TarItem.GroupName != value )
        {
          TarItem.GroupName = value;
          RequiresUpdate();
        }
      }
    }

    public HeaderType HeaderType
    {
      get
      {
        return TarItem.HeaderType;
      }
    }

    public override bool IsFolder
    {
      get
      {
        return TarItem.IsFolder;
      }
    }

    public override bool IsRootFolder
    {
      get
      {
        return m_rootFolder;
      }
    }

    public DateTime LastModifiedDateTime
    {
      get
      {
        return TarItem.LastModifiedDateTime;
      }
      set
      {
        if( TarItem.LastModifiedDateTime != value )
        {
          TarItem.LastModifiedDateTime = value;
          RequiresUpdate();
        }
      }
    }

    public string LinkName
    {
      get
      {
        return TarItem.LinkName;
      }
      set
      {
        if( value == null )
          value = string.Empty;

        if( TarItem.LinkName != value )
        {
          TarItem.LinkName = value;
          RequiresUpdate();
        }
      }
    }

    public Permission Permissions
    {
      get
      {
        return TarItem.Permissions;
      }
      set
      {
        if( TarItem.Permissions != value )
        {
          TarItem.Permissions = value;
          RequiresUpdate();
        }
      }
    }

    public long Size
    {
      get
      {
        return TarItem.Size;
      }
    }

    /// <summary>
    /// All tar properties go through this cast of the base Item, which yields null if Item is not a
    /// TarStorageItem.
    /// </summary>
    public TarStorageItem TarItem
    {
      get
      {
        return Item as TarStorageItem;
      }
    }

    public int UserID
    {
      get
      {
        return TarItem.UserID;
      }
      set
      {
        if( TarItem.UserID != value )
        {
          TarItem.UserID = value;
          RequiresUpdate();
        }
      }
    }

    public string UserName
    {
      get
      {
        return TarItem.UserName;
      }
      set
      {
        if( value == null )
          value = string.Empty;

        if( TarItem.UserName != value )
        {
          TarItem.UserName = value;
          RequiresUpdate();
        }
      }
    }

    #endregion Public Properties

    /// Used for re-SaveAs existing files.
    public DateTime ExpectedLastWriteDateTime
    {
      get { return m_expectedLastWriteDateTime; }
      set { m_expectedLastWriteDateTime = value; }
    }

    /// <summary>
    /// DateTime.MinValue means no date has been set; OpenWrite then uses the current time.
    /// </summary>
    private DateTime m_expectedLastWriteDateTime = DateTime.MinValue;

    #region Public Methods

    public override Stream OpenWrite( FileSystemEventsSession session )
    {
      TarStorageItem item = TarItem;
      // Items whose header carries no data are rejected before any state is touched.
      if( item.IsHeaderWithoutData )
      {
        throw new FileSystemNotSupportedException( "This is a header-only type of item. OpenWrite is not allowed.", null );
      }

      DateTime expectedDateTime = ExpectedLastWriteDateTime;
      // Reset before use, so the value applies to this one write only.
      ExpectedLastWriteDateTime = DateTime.MinValue;
      if( expectedDateTime == DateTime.MinValue )
        expectedDateTime = DateTime.Now;

      TarItem.LastModifiedDateTime = expectedDateTime;

      return base.OpenWrite( session );
    }

    #endregion Public Methods

    #region Protected Methods

    protected override bool FullNameTooLong( string path, string name )
    {
      return TarItem.FullNameTooLong( path, name );
    }

    protected override void OnCreated()
    {
      if( TarItem.LastModifiedDateTime == DateTime.MinValue )
        TarItem.LastModifiedDateTime = DateTime.Now;

      base.OnCreated();
    }

    protected override void OnDeleted()
    {
      TarItem.Size = 0;
      TarItem.ExpectedSize = 0;

      base.OnDeleted();
    }

    protected override Stream OnPreparingReadStream( FileSystemEventsSession session, FileShare share, Stream stream, object context )
    {
      // Passes on a WindowStream over the source stream from 0 to the item's Size.
      WindowStream stm = new WindowStream( stream, 0, TarItem.Size );

      return base.OnPreparingReadStream( session, share, stm, context );
    }

    protected override Stream OnPreparingWriteStream( FileSystemEventsSession session, Stream stream )
    {
      // Size is cleared before writing; OnClosingWriteStream sets it again from the bytes actually
      // written.
      TarItem.Size = 0;

      WindowStream stm = new WindowStream( stream, -1 );

      return base.OnPreparingWriteStream( session, stm );
    }

    protected override void OnClosingWriteStream( NotifyStream stream, Stream storageStream )
    {
      // Data length is the bytes written past this item's header, e.g. position 2048, offset 512
      // and header size 512 give 1024. This must run before the filler is written, or the padding
      // would be counted.
      TarItem.Size = storageStream.Position - Item.Location.Offset - Item.Location.HeaderSize;

      // Pads the data to a multiple of BlockSize. With a BlockSize of 512 and Size 1000: 1000 %
      // 512 = 488 and 512 - 488 = 24 zero bytes. With Size 1024 the outer modulo turns 512 into 0,
      // so nothing is written.
      int fillerNeeded = ( TarStorageHandler.BlockSize - (int)( TarItem.Size % TarStorageHandler.BlockSize ) ) % TarStorageHandler.BlockSize;
      if( fillerNeeded > 0 )
      {
        Byte[] filler = new Byte[fillerNeeded];
        storageStream.Write( filler, 0, fillerNeeded );
      }

      // When the written size differs from the expected size, the expected size is updated and the
      // item is marked NeedUpdate.
      if( TarItem.ExpectedSize != TarItem.Size )
      {
        TarItem.ExpectedSize = TarItem.Size;
        Item.State = StorageItemState.NeedUpdate;
      }
      base.OnClosingWriteStream( stream, storageStream );
    }

    #endregion Protected Methods
  }
}
