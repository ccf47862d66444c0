/*
 * Adapts the generic storage item handler to one gzip member. It keeps the member's comment, text
 * flag, last write time, uncompressed size and CRC32, and marks the item for update when one of
 * the settable values changes. Writing wraps the storage stream so the caller's bytes are
 * checksummed, deflated and counted, and closing appends the CRC32 and size trailer. Reading
 * decompresses the data and passes the stored CRC32 to a checksum stream. The only folder is the
 * root, which the one-argument constructor builds.
 */
using System;
using System.IO;
using Xceed.Compression;
using Xceed.FileSystem;
using Xceed.Utils.Dates;
using Xceed.Utils.Streams;
using Xceed.Utils.Storage;

namespace Xceed.GZip
{
  internal sealed class GZipStorageItemHandler : StorageItemHandler
  {
    // Constructors / Destructor

    public GZipStorageItemHandler( GZipStorageHandler handler, GZipStorageItem item ) :
      base( (StorageHandler)handler, (StorageItem) item )
    {
    }

    /// <summary>
    /// Null or empty names are rejected before the item is created, so every handler built here has
    /// a named GZipStorageItem.
    /// </summary>
    public GZipStorageItemHandler( GZipStorageHandler handler, string fullName, bool exists ) :
      base( (StorageHandler) handler, exists )
    {
      if( fullName == null )
        throw new ArgumentNullException( "fullName" );

      if( fullName.Length == 0 )
        throw new ArgumentException( "The full name cannot be empty.", "fullName" );

      m_item = new GZipStorageItem( fullName );
    }


    public GZipStorageItemHandler( GZipStorageHandler handler ) :
      base( (StorageHandler) handler, true )
    {
      // The root is named by the platform separator alone and starts up to date, so it does not
      // need rewriting.
      m_item = new GZipStorageItem( Path.DirectorySeparatorChar.ToString() );
      m_item.State = StorageItemState.UpToDate;
      m_rootFolder = true;
    }

    // Properties

    // All these properties are in this class and not in GZipStorageItem, because they may
    // require to adjust the item's size and update its state.

    public string Comment
    {
      get
      {
        return this.GZipItem.Comment;
      }
      set
      {
        // Null is stored as empty, so setting null on an empty comment is not a change and flags
        // no update.
        if( value == null )
          value = string.Empty;

        if( this.GZipItem.Comment != value )
        {
          this.GZipItem.Comment = value;
          this.RequiresUpdate();
        }
      }
    }

    public byte[] ExtraHeader
    {
      get
      {
        return this.GZipItem.ExtraHeader;
      }
    }

    public GZipStorageItem GZipItem
    {
      get
      {
        return Item as GZipStorageItem;
      }
    }

    public override bool IsFolder
    {
      get
      {
        return this.IsRootFolder;
      }
    }

    public override bool IsRootFolder
    {
      get
      {
        return m_rootFolder;
      }
    }

    public DateTime LastWriteDateTime
    {
      get
      {
        return this.GZipItem.LastWriteDateTime;
      }
      set
      {
        DateTime lastWrite = this.GZipItem.LastWriteDateTime;
        this.GZipItem.LastWriteDateTime = value;

        // The value the item holds after assignment is compared with the old one, so an update is
        // flagged only when the stored time really differs.
        if( this.GZipItem.LastWriteDateTime != lastWrite )
          this.RequiresUpdate();
      }
    }

    public bool IsTextFile
    {
      get
      {
        return this.GZipItem.IsTextFile;
      }
      set
      {
        if( value != this.GZipItem.IsTextFile )
        {
          this.GZipItem.IsTextFile = value;
          this.RequiresUpdate();
        }
      }
    }

    public long Size
    {
      get
      {
        return this.GZipItem.Size;
      }
    }

    // Methods

    protected override bool FullNameTooLong( string path, string name )
    {
      // A combined length of 2048 or more counts as too long: 2000 + 48 = 2048 is rejected, while
      // 2000 + 47 passes.
      return ( path.Length + name.Length ) >= 2048;
    }

    protected override void OnCreated()
    {
      // When multiple files are not allowed, an existing first item blocks the creation of a
      // second one.
      if( !GZipStorageHandler.AllowMultipleFiles && this.Handler.GetFirstItem() != null )
        throw new FileSystemNotSupportedException( "Cannot create more than one GZippedFile in a GZipArchive when GZipArchive.AllowMultipleFiles is false.", null );

      // An unset time (MinValue) becomes the creation moment, while a time set before creation is
      // kept.
      if( this.GZipItem.LastWriteDateTime == DateTime.MinValue )
        this.GZipItem.LastWriteDateTime = DateTime.Now;

      this.GZipItem.Size = 0;

      base.OnCreated();
    }

    protected override void OnDeleted()
    {
      this.GZipItem.Size = 0;

      base.OnDeleted();
    }

    protected override Stream OnPreparingReadStream( FileSystemEventsSession session, FileShare share, Stream stream, object context )
    {
      CompressedStream compressionStream = new CompressedStream( stream );

      // The checksum stream sits above the decompressor and is given the item's stored CRC32 as
      // its expected value.
      ChecksumStream checksumStream = new ChecksumStream( compressionStream, ChecksumType.CRC32, ( int )this.GZipItem.Crc32 );

      return base.OnPreparingReadStream( session, share, checksumStream, context );
    }

    protected override Stream OnPreparingWriteStream( FileSystemEventsSession session, Stream stream )
    {
      // Size and CRC32 restart at zero because the new data replaces the old; OnWritingToStream
      // then adds up the uncompressed byte counts.
      this.GZipItem.Size = 0;
      this.GZipItem.Crc32 = 0;

      // Write-mode compression stream.
      CompressedStream writeStream = new CompressedStream( stream, CompressionMethod.Deflated, CompressionLevel.Normal );
      writeStream.Transient = true;

      PositionedStream positionStream = new PositionedStream( writeStream );

      // The chain runs caller, checksum (CRC32 of the uncompressed bytes), position, deflate,
      // storage stream.
      ChecksumStream checksumStream = new ChecksumStream( positionStream, ChecksumType.CRC32 );

      return base.OnPreparingWriteStream( session, checksumStream );
    }

    protected override void OnWritingToStream( NotifyStream stream, DataNotifyStreamArgs args )
    {
      this.GZipItem.Size += args.Count;

      base.OnWritingToStream( stream, args );
    }

    protected override void OnClosingWriteStream( NotifyStream stream, Stream storageStream )
    {
      // This is the checksum stream created in OnPreparingWriteStream, reached as the notify
      // stream's inner stream.
      ChecksumStream crc32 = stream.InnerStream as ChecksumStream;

      // Empty data is written through WriteEmptyData instead of the CRC and size trailer.
      if( this.GZipItem.Size == 0 )
      {
        this.GZipItem.WriteEmptyData( storageStream );
      }
      else
      {
        this.GZipItem.Crc32 = ( uint )crc32.Checksum;

        byte[] data = BitConverter.GetBytes( this.GZipItem.Crc32 );
        storageStream.Write( data, 0, data.Length );

        // Only the low 32 bits of the size are written, in BitConverter's byte order:
        // 5,368,709,120 bytes is stored as 1,073,741,824.
        data = BitConverter.GetBytes( ( uint )( this.GZipItem.Size & 0xFFFFFFFF ) );
        storageStream.Write( data, 0, data.Length );
      }

      base.OnClosingWriteStream( stream, storageStream );
    }


    // Fields

    private bool m_rootFolder;
  }
}
