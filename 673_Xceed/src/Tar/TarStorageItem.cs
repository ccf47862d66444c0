/*
 * Models one tar archive entry and converts it to and from a fixed header whose field widths,
 * listed at the end of the class, total 512 bytes. ReadHeader decodes one header block into
 * fields, turns the tar name into a local path with FixFilename, and checks the type and magic;
 * SkipData then seeks past the entry's data blocks. WriteHeader works in reverse: UnfixFilename
 * and the split index cached by the FullName setter divide the path between the name and prefix
 * fields. Fields are padded by FormatString and FormatOctal, and the checksum is patched in last.
 * User, group and device numbers are kept as octal text.
 */
using System;
using System.IO;
using System.Text;


using Xceed.Compression.Formats;
using Xceed.FileSystem;
using Xceed.Utils.Exceptions;
using Xceed.Utils.Storage;

namespace Xceed.Tar
{
  internal class TarStorageItem : StorageItem
  {
    public TarStorageItem( TarStorage storage, string fullName )
      : base( storage )
    {
      if( fullName == null )
        throw new ArgumentNullException( "fullName" );

      if( fullName.Length == 0 )
        throw new ArgumentException( "The full name cannot be empty.", "fullName" );

      this.FullName = fullName;
      // A trailing directory separator marks a folder; anything else starts as a plain file. The
      // FullName setter has already rejected names too long to split into name and prefix.
      this.HeaderType = ( fullName.EndsWith( Path.DirectorySeparatorChar.ToString() ) ) ? HeaderType.Directory : HeaderType.File;
      Initialize();
    }

    /// <summary>
    /// Builds an item that is not attached to any storage; the base leaves its state Unassigned.
    /// </summary>
    public TarStorageItem( string fullName )
    {
      if( fullName == null )
        throw new ArgumentNullException( "fullName" );

      if( fullName.Length == 0 )
        throw new ArgumentException( "The full name cannot be empty.", "fullName" );

      this.FullName = fullName;
      this.HeaderType = ( fullName.EndsWith( Path.DirectorySeparatorChar.ToString() ) ) ? HeaderType.Directory : HeaderType.File;
      Initialize();
    }

    public TarStorageItem()
    {
      Initialize();
    }

    /// <summary>
    /// Identifiers and device numbers are stored as octal text, so a default of "0" is written by
    /// WriteHeader as a zero-filled octal field.
    /// </summary>
    private void Initialize()
    {
      m_userID = "0";
      m_groupID = "0";
      m_deviceMajorNumber = "0";
      m_deviceMinorNumber = "0";
    }

    public override long CurrentHeaderSize
    {
      get
      {
        // Tar headers are always the same size.
        return TarStorageHandler.BlockSize;
      }
    }

    public override bool RequiresUpdateOnMove
    {
      get
      {
        return false;
      }
    }

    #region Public properties

    /// <summary>
    /// Round-up division. For example, with a block size of 512, a Size of 1000 gives (1000 + 511)
    /// / 512 = 2 blocks. Entry types that carry no data occupy no blocks, whatever Size says.
    /// </summary>
    public int DataBlockCount
    {
      get
      {
        if( this.IsHeaderWithoutData )
          return 0;

        long number = ( this.Size + ( TarStorageHandler.BlockSize - 1 ) ) / TarStorageHandler.BlockSize;
        int count = ( int )number;

        return count;
      }
    }

    public int DeviceMajorNumber
    {
      get
      {
        int deviceMajorNumber;

        // A malformed stored value makes the getter return 0 rather than throw, because the
        // boolean overload reports failure instead of raising it.
        ConvertOctalToInt( m_deviceMajorNumber, out deviceMajorNumber );
        return deviceMajorNumber;
      }
      set
      {
        // 2,097,151 is 7777777 in octal, the most digits an 8-byte field can hold while keeping
        // one byte for the NUL that FormatOctal appends; the same bound applies to the other ID
        // and device setters.
        if( value < 0 || value > 2097151 )
        {
          throw new ArgumentOutOfRangeException( "DeviceMajorNumber", value,
            "The value must be between 0 and 2,097,151." );
        }

        m_deviceMajorNumber = Utils.Convert.ToOctal( value );
      }
    }

    public int DeviceMinorNumber
    {
      get
      {
        int deviceMinorNumber;

        ConvertOctalToInt( m_deviceMinorNumber, out deviceMinorNumber );
        return deviceMinorNumber;
      }
      set
      {
        if( value < 0 || value > 2097151 )
        {
          throw new ArgumentOutOfRangeException( "DeviceMinorNumber", value,
            "The value must be between 0 and 2,097,151." );
        }

        m_deviceMinorNumber = Utils.Convert.ToOctal( value );
      }
    }

    /// <summary>
    /// For entries that carry data, WriteHeader puts ExpectedSize in the size field; ReadHeader
    /// sets it equal to Size.
    /// </summary>
    public long ExpectedSize
    {
      get
      {
        return m_expectedSize;
      }
      set
      {
        m_expectedSize = value;
      }
    }

    public override string FullName
    {
      get
      {
        return m_fullName;
      }
      set
      {
        if( value == null )
          throw new ArgumentNullException( "FullName" );

        if( value.Length == 0 )
          throw new ArgumentException( "The full name cannot be empty.", "value" );

        // The split index is computed and cached here so WriteHeader can divide the path between
        // the name and prefix fields. A path that no split can fit is rejected, so any stored
        // FullName can be written.
        int index = GetFullNameSplitIndex( value );

        if( index == -1 )
          throw new ArgumentException( "The full name could not be stored." );

        m_fullNameSplitIndex = index;
        m_fullName = value;
      }
    }

    public int GroupID
    {
      get
      {
        int groupID;

        ConvertOctalToInt( m_groupID, out groupID );
        return groupID;
      }
      set
      {
        if( value < 0 || value > 2097151 )
        {
          throw new ArgumentOutOfRangeException( "GroupID", value,
            "The value must be between 0 and 2,097,151." );
        }

        m_groupID = Xceed.Utils.Convert.ToOctal( value );
      }
    }

    public string GroupName
    {
      get
      {
        return m_groupName;
      }
      set
      {
        if( value == null )
          value = string.Empty;

        // The 32-byte field keeps one byte for a terminator, so at most 31 characters are allowed;
        // null is stored as empty. UserName follows the same rule.
        if( value.Length > ( TarStorageItem.GroupNameLength - 1 ) )
        {
          throw new ArgumentOutOfRangeException( "GroupName",
            string.Format( "The field length cannot exceed {0} characters.", TarStorageItem.GroupNameLength - 1 ) );
        }

        m_groupName = value;
      }
    }

    public int HeaderChecksum
    {
      get
      {
        return m_headerChecksum;
      }
      set
      {
        m_headerChecksum = value;
      }
    }

    public HeaderType HeaderType
    {
      get
      {
        return m_headerType;
      }
      set
      {
        m_headerType = value;
      }
    }

    public bool IsEmpty
    {
      get
      {
        return m_emptyHeader;
      }
    }

    public bool IsFolder
    {
      get
      {
        return ( this.HeaderType == HeaderType.Directory );
      }
    }

    /// <summary>
    /// These types write only a header. DataBlockCount and SkipData treat them as having no
    /// payload, and WriteHeader writes Size rather than ExpectedSize for them.
    /// </summary>
    public bool IsHeaderWithoutData
    {
      get
      {
        switch( this.HeaderType )
        {
          case HeaderType.LinkFile:
          case HeaderType.SymbolicLink:
          case HeaderType.CharacterSpecialDevice:
          case HeaderType.BlockSpecialDevice:
          case HeaderType.Directory:
          case HeaderType.FIFOSpecialFile:
            return true;
          default:
            return false;
        }
      }
    }

    public DateTime LastModifiedDateTime
    {
      get
      {
        return m_modifyTime;
      }
      set
      {
        m_modifyTime = value;
      }
    }

    public string LinkName
    {
      get
      {
        return m_linkName;
      }
      set
      {
        if( value == null )
          value = String.Empty;

        // Unlike the user and group names, the link name may fill all 100 bytes with no
        // terminator.
        if( value.Length > LinkNameLength )
        {
          throw new ArgumentOutOfRangeException( "LinkName",
            string.Format( "The field length cannot exceed {0} characters.", TarStorageItem.LinkNameLength ) );
        }

        m_linkName = value;
      }
    }

    public Permission Permissions
    {
      get
      {
        return m_permissions;
      }
      set
      {
        m_permissions = value;
      }
    }

    public long Size
    {
      get
      {
        return m_size;
      }
      set
      {
        // 8,589,934,591 is 77777777777 in octal, eleven digits, the largest value that fits the
        // 12-byte size field with its terminator.
        if( value < 0 || value > 8589934591 )
        {
          throw new ArgumentOutOfRangeException( "Size", value,
            "The value must be between 0 and 8,589,934,591." );
        }

        m_size = value;
      }
    }

    public int UserID
    {
      get
      {
        int userID;

        ConvertOctalToInt( m_userID, out userID );
        return userID;
      }
      set
      {
        if( value < 0 || value > 2097151 )
        {
          throw new ArgumentOutOfRangeException( "UserID", value,
            "The value must be between 0 and 2,097,151." );
        }

        m_userID = Xceed.Utils.Convert.ToOctal( value );
      }
    }

    public string UserName
    {
      get
      {
        return m_userName;
      }
      set
      {
        if( value == null )
          value = string.Empty;

        if( value.Length > ( TarStorageItem.UserNameLength - 1 ) )
        {
          throw new ArgumentOutOfRangeException( "UserName",
            string.Format( "The field length cannot exceed {0} characters.", TarStorageItem.UserNameLength - 1 ) );
        }

        m_userName = value;
      }
    }

    #endregion Public properties

    #region Public methods

    /// <summary>
    /// Consumes one header block from source and returns the bytes read: 0 at end of stream,
    /// otherwise the block size. The block is copied into a MemoryStream so the fields can be read
    /// in order and the whole block checksummed afterwards.
    /// </summary>
    public override long ReadHeader( ReadItemsSession readItemsSession, Stream source )
    {
      if( source == null )
        throw new ArgumentNullException( "source" );

      BinaryReader reader = new BinaryReader( source );
      MemoryStream stream = new MemoryStream( reader.ReadBytes( TarStorageHandler.BlockSize ) );

      stream.Seek( 0, SeekOrigin.Begin );
      reader = new BinaryReader( stream );

      int checksum;
      string name = string.Empty;
      string prefix = string.Empty;
      byte[] tempBuffer;

      // An empty read means the archive has no further header. A partial block means the stream
      // was truncated.
      if( stream.Length == 0 )
        return 0;

      if( stream.Length != TarStorageHandler.BlockSize )
        throw new FileSystemIOException( "Incomplete tar header. Premature end of stream reached." );

      tempBuffer = reader.ReadBytes( TarStorageItem.NameLength );
      name = ParseHeaderString( tempBuffer );
      // Only the permissions field is converted to a number here; text that is not valid octal
      // falls back to owner read/write plus group and other read. IDs and device numbers are kept
      // as trimmed text and converted only by their getters.
      try
      {
        tempBuffer = reader.ReadBytes( TarStorageItem.PermissionsLength );
        m_permissions = ( Permission )ConvertOctalToInt( ParseHeaderOctal( tempBuffer ) );
      }
      catch( InvalidTarStructureException )
      {
        m_permissions = Permission.ReadByOwner | Permission.WriteByOwner | Permission.ReadByGroup | Permission.ReadByOther;
      }

      try
      {
        tempBuffer = reader.ReadBytes( TarStorageItem.UserIDLength );
        m_userID = ParseHeaderOctal( tempBuffer );
      }
      catch( InvalidTarStructureException )
      {
        m_userID = string.Empty;
      }

      try
      {
        tempBuffer = reader.ReadBytes( TarStorageItem.GroupIDLength );
        m_groupID = ParseHeaderOctal( tempBuffer );
      }
      catch( InvalidTarStructureException )
      {
        m_groupID = string.Empty;
      }

      tempBuffer = reader.ReadBytes( TarStorageItem.SizeLength );
      // Size, time and checksum are converted at once, so invalid octal in any of them throws
      // InvalidTarStructureException out of ReadHeader.
      m_size = ConvertOctalToLong( ParseHeaderOctal( tempBuffer ) );
      m_expectedSize = m_size;

      tempBuffer = reader.ReadBytes( TarStorageItem.LastModifiedDateTimeLength );
      uint modificationTime = ConvertOctalToUInt( ParseHeaderOctal( tempBuffer ) );
      m_modifyTime = DateTime.MinValue;
      // A zero time is treated as unset and leaves DateTime.MinValue, matching WriteHeader, which
      // writes 0 for MinValue.
      if( modificationTime > 0 )
        m_modifyTime = Xceed.Utils.Dates.Dates.FromUnixDateTime( modificationTime );

      tempBuffer = reader.ReadBytes( TarStorageItem.HeaderChecksumLength );
      m_headerChecksum = ConvertOctalToInt( ParseHeaderOctal( tempBuffer ) );

      tempBuffer = reader.ReadBytes( TarStorageItem.HeaderTypeLength );
      // A zero type byte is read as a regular file.
      if( tempBuffer[ 0 ] == 0 )
        m_headerType = HeaderType.File;
      else
        m_headerType = ( HeaderType )tempBuffer[ 0 ];

      tempBuffer = reader.ReadBytes( TarStorageItem.LinkNameLength );
      m_linkName = ParseHeaderString( tempBuffer );

      tempBuffer = reader.ReadBytes( TarStorageItem.MagicFieldLength );
      // The magic is decoded in full, including its NUL and space bytes, so it can be compared
      // exactly with both magic constants.
      m_magicField = this.GetHeaderEncoding().GetString( tempBuffer );

      tempBuffer = reader.ReadBytes( TarStorageItem.UserNameLength );
      m_userName = ParseHeaderString( tempBuffer );

      tempBuffer = reader.ReadBytes( TarStorageItem.GroupNameLength );
      m_groupName = ParseHeaderString( tempBuffer );

      try
      {
        tempBuffer = reader.ReadBytes( TarStorageItem.DeviceMajorNumberLength );
        m_deviceMajorNumber = ParseHeaderOctal( tempBuffer );
      }
      catch( InvalidTarStructureException )
      {
        m_deviceMajorNumber = string.Empty;
      }

      try
      {
        tempBuffer = reader.ReadBytes( TarStorageItem.DeviceMinorNumberLength );
        m_deviceMinorNumber = ParseHeaderOctal( tempBuffer );
      }
      catch( InvalidTarStructureException )
      {
        m_deviceMinorNumber = string.Empty;
      }

      tempBuffer = reader.ReadBytes( TarStorageItem.PrefixLength );
      // Only the USTar magic enables the 155-byte prefix; for the GNU magic those bytes are read
      // past and ignored.
      if( m_magicField == TarStorageItem.USTarMagic )
        prefix = ParseHeaderString( tempBuffer );

      // The sum is computed over the block just read and compared with the stored value. A
      // mismatch is recorded in m_checksumValid and does not stop the read.
      checksum = ComputeChecksum( stream );
      m_checksumValid = ( checksum == m_headerChecksum );

      string out_name = string.Empty;
      // Prefix and name are joined with a separator. For example, prefix "docs" and name "a.txt"
      // give docs, separator, a.txt, before FixFilename converts slashes and adds the leading
      // separator.
      if( prefix.Length > 0 )
        out_name = FixFilename( prefix + Path.DirectorySeparatorChar + name );
      else
        out_name = FixFilename( name );

      // A file-typed entry whose name ends with a separator is promoted to a directory. The type
      // byte had to be parsed before FixFilename, because FixFilename uses IsFolder to append the
      // trailing separator.
      if( ( out_name.EndsWith( Path.DirectorySeparatorChar.ToString() ) ) && ( this.m_headerType == HeaderType.File ) )
        this.m_headerType = HeaderType.Directory;

      // Assigning through the property recomputes the split index and throws if the joined path is
      // too long.
      this.FullName = out_name;

      // A header with neither name nor prefix, such as an end-of-archive block of zeros, is
      // flagged empty and skips the type and magic checks below.
      this.m_emptyHeader = name.Length == 0 && prefix.Length == 0;

      if( !this.m_emptyHeader )
      {
        // IsDefined rejects type bytes that are not members of HeaderType. The magic must then
        // match one of the two constants exactly.
        if( !System.Enum.IsDefined( typeof( HeaderType ), this.m_headerType ) )
          throw new FileSystemNotSupportedException( "An unknown header type was encountered.", null );

        if( ( this.m_magicField != USTarMagic ) && ( this.m_magicField != GNUTarMagic ) )
          throw new FileSystemNotSupportedException( "An unknown tar format was encountered.", null );
      }

      stream.Close();

      State = StorageItemState.UpToDate;
      return TarStorageHandler.BlockSize;
    }

    /// <summary>
    /// Seeks past DataBlockCount whole blocks, so the source must support seeking. Casting to long
    /// before multiplying keeps large entries from overflowing int arithmetic. Returns the bytes
    /// skipped, which is 0 for entries without data.
    /// </summary>
    public override long SkipData( ReadItemsSession readItemsSession, Stream source )
    {
      long skippedBytes = ( long )TarStorageHandler.BlockSize * this.DataBlockCount;

      if( skippedBytes > 0 )
        source.Seek( skippedBytes, System.IO.SeekOrigin.Current );

      return skippedBytes;
    }

    #region Output methods

    /// <summary>
    /// Builds the header in a MemoryStream, copies it to dest and returns its length. Field order
    /// and widths must match ReadHeader, since together they fill one 512-byte block.
    /// </summary>
    public override long WriteHeader( Stream dest )
    {
      MemoryStream stream = new MemoryStream( TarStorageHandler.BlockSize );
      BinaryWriter writer = new BinaryWriter( stream );

      try
      {
        // The stored name is first turned back into tar form: the leading separator is dropped,
        // separators become '/', and a trailing '/' is removed.
        string destFilename = this.UnfixFilename( this.FullName );

        m_name = string.Empty;
        m_prefix = string.Empty;

        // The split index was computed on the stored name, which starts with a separator; once
        // UnfixFilename drops it, the index points just past the separator in destFilename. For
        // example, a 150-character folder and a 50-character file give index 151: name is the 50
        // characters from 151 on, and prefix is the 150 characters before the '/'.
        if( ( m_fullNameSplitIndex - 1 ) > -1 )
        {
          if( m_fullNameSplitIndex <= destFilename.Length )
            m_name = destFilename.Substring( m_fullNameSplitIndex, destFilename.Length - m_fullNameSplitIndex );

          m_prefix = destFilename.Substring( 0, m_fullNameSplitIndex - 1 );
        }
        else
        {
          // When the index is 0 or still unset, a path of at most 100 characters goes into the
          // name field and a longer one goes wholly into the prefix.
          if( destFilename.Length > NameLength )
            m_prefix = destFilename;
          else
            m_name = destFilename;
        }

        Encoding headerEncoding = this.GetHeaderEncoding();

        string headerData = string.Empty;

        headerData = this.FormatString( m_name, NameLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );

        headerData = Utils.Convert.ToOctal( ( int )this.Permissions );
        headerData = this.FormatOctal( headerData, PermissionsLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );

        headerData = this.FormatOctal( m_userID, UserIDLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );

        headerData = this.FormatOctal( m_groupID, GroupIDLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );

        // Entries with data declare ExpectedSize; header-only types write Size instead.
        headerData = Utils.Convert.ToOctal( this.ExpectedSize );

        if( this.IsHeaderWithoutData )
          headerData = Utils.Convert.ToOctal( this.Size );

        headerData = this.FormatOctal( headerData, SizeLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );

        uint modificationTime = 0;
        if( this.LastModifiedDateTime > DateTime.MinValue )
          modificationTime = Utils.Dates.Dates.ToUnixDateTime( this.LastModifiedDateTime );

        headerData = Utils.Convert.ToOctal( modificationTime );
        headerData = this.FormatOctal( headerData, LastModifiedDateTimeLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );

        // The checksum field is first written as zero octal. ComputeChecksum counts that range as
        // spaces anyway, and the real value is patched in once every other byte is known.
        headerData = this.FormatOctal( "", HeaderChecksumLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );

        // The type is one raw byte at offset 156, not an octal field.
        writer.Write( ( byte )this.HeaderType );

        headerData = this.FormatString( this.LinkName, LinkNameLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );

        // New headers always carry the USTar magic, so ReadHeader honours the prefix field they
        // write.
        headerData = this.FormatString( USTarMagic, MagicFieldLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );

        headerData = this.FormatString( this.UserName, UserNameLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );
        headerData = this.FormatString( this.GroupName, GroupNameLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );

        headerData = this.FormatOctal( m_deviceMajorNumber, DeviceMajorNumberLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );

        headerData = this.FormatOctal( m_deviceMinorNumber, DeviceMinorNumberLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );

        headerData = this.FormatString( m_prefix, PrefixLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );

        // Twelve bytes of NUL padding bring the header to 512 bytes.
        headerData = this.FormatString( string.Empty, HeaderFillingLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );

        this.HeaderChecksum = this.ComputeChecksum( stream );

        // Seeks back to offset 148, the sum of the first six field widths (100 + 8 + 8 + 8 + 12 +
        // 12), and overwrites the checksum field.
        writer.Seek( HeaderChecksumOffset, SeekOrigin.Begin );
        headerData = Utils.Convert.ToOctal( this.HeaderChecksum );
        headerData = this.FormatOctal( headerData, HeaderChecksumLength );
        writer.Write( headerEncoding.GetBytes( headerData ) );
      }
      finally
      {
        // Closing the writer also closes the MemoryStream, but ToArray still returns the contents
        // after the stream is closed.
        writer.Close();
      }

      byte[] buffer = stream.ToArray();
      dest.Write( buffer, 0, buffer.Length );

      State = StorageItemState.UpToDate;

      return buffer.Length;
    }

    #endregion Output methods

    #region Security validation methods

    /// <summary>
    /// Reports whether path plus name would be rejected by the FullName setter, meaning no split
    /// into prefix and name fields exists.
    /// </summary>
    public bool FullNameTooLong( string path, string name )
    {
      int index = GetFullNameSplitIndex( path + name );

      if( index == -1 )
        return true;
      else
        return false;
    }

    #endregion // Security validation methods

    #endregion Public methods

    #region Private methods

    /// <summary>
    /// Sums every header byte as an unsigned value, counting the eight checksum bytes as spaces (8
    /// × 32 = 256) whatever they hold. The result is therefore the same before and after the
    /// checksum is written.
    /// </summary>
    private int ComputeChecksum( MemoryStream headerStream )
    {
      if( headerStream == null )
        throw new ArgumentNullException( "headerStream" );

      byte[] buffer = headerStream.ToArray();

      int checksum = 0;

      for( int i = 0; i < buffer.Length; i++ )
      {
        if( ( i >= TarStorageItem.HeaderChecksumOffset ) && ( i < TarStorageItem.HeaderChecksumOffset + TarStorageItem.HeaderChecksumLength ) )
          checksum += System.Convert.ToByte( ' ' );
        else
          checksum += buffer[ i ];
      }

      return checksum;
    }

    /// <summary>
    /// Throwing wrapper over the overload below; it is used where an invalid field must abort
    /// ReadHeader.
    /// </summary>
    private int ConvertOctalToInt( string octal )
    {
      int result;

      if( !ConvertOctalToInt( octal, out result ) )
        throw new InvalidTarStructureException( "Cannot convert value." );

      return result;
    }

    /// <summary>
    /// Null or empty text yields 0 and success. Text with non-octal digits, or a value out of range
    /// for Int32, makes Convert throw; that is caught and reported as false with result left at 0.
    /// </summary>
    private bool ConvertOctalToInt( string octal, out int result )
    {
      bool success = true;
      result = 0;

      try
      {
        if( !string.IsNullOrEmpty( octal ) )
          result = System.Convert.ToInt32( octal, 8 );
      }
      catch
      {
        success = false;
      }

      return success;
    }

    /// <summary>
    /// Same pattern for unsigned values, used for the modification time.
    /// </summary>
    private uint ConvertOctalToUInt( string octal )
    {
      uint result;

      if( !ConvertOctalToUInt( octal, out result ) )
        throw new InvalidTarStructureException( "Cannot convert value." );

      return result;
    }

    private bool ConvertOctalToUInt( string octal, out uint result )
    {
      bool success = true;
      result = 0;

      try
      {
        if( !string.IsNullOrEmpty( octal ) )
          result = System.Convert.ToUInt32( octal, 8 );
      }
      catch
      {
        success = false;
      }

      return success;
    }

    /// <summary>
    /// Same pattern for 64-bit values, used for the size field, whose 11 octal digits can exceed
    /// Int32.
    /// </summary>
    private long ConvertOctalToLong( string octal )
    {
      long result;

      if( !ConvertOctalToLong( octal, out result ) )
        throw new InvalidTarStructureException( "Cannot convert value." );

      return result;
    }

    private bool ConvertOctalToLong( string octal, out long result )
    {
      bool success = true;
      result = 0;

      try
      {
        if( !string.IsNullOrEmpty( octal ) )
          result = System.Convert.ToInt64( octal, 8 );
      }
      catch
      {
        success = false;
      }

      return success;
    }

    /// <summary>
    /// Turns a tar name into the stored form: '/' becomes the local separator and a leading
    /// separator is added. For example, "dir/a.txt" becomes "\dir\a.txt" on Windows, while "/etc/x"
    /// becomes "\.\etc\x". Folders also get a trailing separator, so HeaderType must already be
    /// set.
    /// </summary>
    private string FixFilename( string filename )
    {
      string destFilename = filename;

      // Tar uses / as a directory separator, need to convert
      // to OS path directory separator.
      destFilename = filename.Replace( '/', Path.DirectorySeparatorChar );

      // Prefix the name with a directory separator; a name that already starts with one gets a "." inserted before it.
      if( destFilename.StartsWith( Path.DirectorySeparatorChar.ToString() ) )
        destFilename = Path.DirectorySeparatorChar.ToString() + "." + destFilename;
      else
        destFilename = Path.DirectorySeparatorChar.ToString() + destFilename;

      if( this.IsFolder )
      {
        // Ensure that folder ends with a path directory separator.
        if( !destFilename.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
          destFilename += Path.DirectorySeparatorChar;
      }

      return destFilename;
    }

    /// <summary>
    /// Produces an octal field of exactly length characters, zero-filled on the left and ending in
    /// NUL; for example, "755" with length 8 becomes "0000755\0". Null or empty input becomes "0".
    /// Text longer than length - 1 digits is replaced by length sevens, which fill the field with
    /// no terminator.
    /// </summary>
    private string FormatOctal( string octal, int length )
    {
      if( string.IsNullOrEmpty( octal ) )
        octal = "0";

      // A value that does not fit in the field is replaced by sevens
      if( octal.Length > ( length - 1 ) )
        octal = new string( '7', length );

      // ensure that octal is zero filled on the left
      octal = octal.PadLeft( length - 1, '0' );
      octal = octal.PadRight( length, '\0' );

      return octal;
    }

    /// <summary>
    /// Pads with NULs up to length; a string already at or over length is returned unchanged.
    /// </summary>
    private string FormatString( string data, int length )
    {
      return data.PadRight( length, '\0' );
    }

    /// <summary>
    /// Finds the separator at which fullName can be cut so that the part after it fits the 100-byte
    /// name field and the part before it fits the 155-byte prefix. Returns that separator's index,
    /// or -1 if no cut works. Scanning from the left picks the first fit, so the longest possible
    /// tail goes to the name.
    /// </summary>
    private int GetFullNameSplitIndex( string fullName )
    {
      int nameSplitIndex = -1;

      int prefixMinLength = TarStorageItem.PrefixLength + 1;

      bool isFolder = fullName.EndsWith( Path.DirectorySeparatorChar.ToString() );
      // The limits also count the leading separator and, for folders, the trailing one, since
      // UnfixFilename removes both before writing. A file may therefore be at most 156 + 101 = 257
      // characters long, and a folder 258.
      int separatorBonus = ( isFolder ) ? 1 : 0;

      // Need one char for the directory separator
      int firstToken = 1 + TarStorageItem.NameLength + separatorBonus;

      int maximumLength = prefixMinLength + firstToken;

      if( fullName.Length > maximumLength )
        return -1;

      for( int c = -1; ( ( c = ( fullName.IndexOf( Path.DirectorySeparatorChar.ToString(), c + 1 ) ) ) > -1 ); )
      {
        // A separator past position 156 would leave more than 155 characters of prefix, and every
        // later separator only makes it longer.
        if( c > prefixMinLength )
          break;

        // The tail length includes the separator itself, which offsets the leading separator
        // dropped in WriteHeader. For example, c = 0 on "\dir\a.txt" gives 10 ≤ 101, so the index
        // is 0.
        int fileNameSize = fullName.Length - c;

        if( fileNameSize <= firstToken )
        {
          nameSplitIndex = c;
          break;
        }
        else
          continue;
      }

      return nameSplitIndex;
    }

    private Encoding GetHeaderEncoding()
    {
      // Code page 28591 (ISO-8859-1) maps each byte to one character and back, so each field's
      // byte count equals its string length.
      return Encoding.GetEncoding( 28591 );
    }

    /// <summary>
    /// Decodes the whole field and trims NULs and spaces at both ends, keeping inner characters. A
    /// field of only padding yields an empty string, which the converters read as 0.
    /// </summary>
    private string ParseHeaderOctal( byte[] buffer )
    {
      string octal = this.GetHeaderEncoding().GetString( buffer );

      return ( octal.Trim( '\x000', ' ' ) );
    }

    /// <summary>
    /// Reads up to the first NUL, or the whole buffer if there is none, and trims surrounding
    /// whitespace.
    /// </summary>
    private string ParseHeaderString( byte[] buffer )
    {
      for( int c = 0; c < buffer.Length; c++ )
      {
        if( buffer[ c ] == 0 )
          return ( this.GetHeaderEncoding().GetString( buffer, 0, c ).Trim() );
      }

      return ( this.GetHeaderEncoding().GetString( buffer, 0, buffer.Length ).Trim() );
    }

    /// <summary>
    /// Reverse of FixFilename for writing: drops one leading separator, converts separators to '/',
    /// and strips trailing slashes so folders are written without one.
    /// </summary>
    private string UnfixFilename( string filename )
    {
      string dest = filename;

      if( dest.StartsWith( Path.DirectorySeparatorChar.ToString() ) )
        dest = dest.Substring( 1 ).Replace( Path.DirectorySeparatorChar, '/' );
      else
        dest = dest.Replace( Path.DirectorySeparatorChar, '/' );

      if( dest.EndsWith( "/" ) )
        dest = dest.TrimEnd( '/' );

      return dest;
    }
    #endregion // Private methods

    #region Private data

    private string m_deviceMajorNumber;
    private string m_deviceMinorNumber;
    private bool m_emptyHeader;
    private long m_expectedSize;
    private string m_fullName = string.Empty;
    /// <summary>
    /// Stays -1 until FullName is assigned; WriteHeader then treats the path as unsplit.
    /// </summary>
    private int m_fullNameSplitIndex = -1;
    private int m_headerChecksum;
    private DateTime m_modifyTime = DateTime.MinValue;
    private string m_name = string.Empty;
    private Permission m_permissions = Permission.ReadByOwner | Permission.WriteByOwner | Permission.ReadByGroup | Permission.ReadByOther;
    private HeaderType m_headerType = HeaderType.File;
    private string m_linkName = string.Empty;
    /// <summary>
    /// Default magic for new items; ReadHeader replaces it with the raw field.
    /// </summary>
    private string m_magicField = USTarMagic;
    private string m_userName = string.Empty;
    private string m_groupName = string.Empty;
    private string m_prefix = string.Empty;
    private string m_userID;
    private string m_groupID;
    private bool m_checksumValid;
    private long m_size;

    static private readonly int HeaderChecksumOffset = 148;

    /// <summary>
    /// Field widths in header order; they total 512 bytes.
    /// </summary>
    static private readonly int NameLength = 100;
    static private readonly int PermissionsLength = 8;
    static private readonly int UserIDLength = 8;
    static private readonly int GroupIDLength = 8;
    static private readonly int SizeLength = 12;
    static private readonly int LastModifiedDateTimeLength = 12;
    static private readonly int HeaderChecksumLength = 8;
    static private readonly int HeaderTypeLength = 1;
    static private readonly int LinkNameLength = 100;
    static private readonly int MagicFieldLength = 8;
    static private readonly int UserNameLength = 32;
    static private readonly int GroupNameLength = 32;
    static private readonly int DeviceMajorNumberLength = 8;
    static private readonly int DeviceMinorNumberLength = 8;
    static private readonly int PrefixLength = 155;
    static private readonly int HeaderFillingLength = 12;

    /// <summary>
    /// Both magic values span the 8-byte magic field: USTar is "ustar", NUL, "00", and GNU is
    /// "ustar", two spaces, NUL.
    /// </summary>
    static private readonly string USTarMagic = "ustar\0" + "00";
    static private readonly string GNUTarMagic = "ustar" + "  \0";
    #endregion // Private data
  }
} //namespace Xceed.Tar
