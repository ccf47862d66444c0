/*
 * Describes where an entry sits in a storage that may span several disks: the disk number, the
 * offset on that disk and the sizes of header, data and footer, plus a reference to the owning
 * Storage. Each offset and size setter rejects negative values through ThrowException. The < and >
 * operators use StorageKeyComparer in non-adding mode, which orders keys by disk and then offset.
 */
using System;

using Xceed.FileSystem;
using Xceed.GZip.Format;
using Xceed.Utils.Collections;
using Xceed.Utils.Exceptions;

namespace Xceed.Utils.Storage
{
  internal class StorageKey
  {
    public StorageKey()
    {
    }

    public Storage Storage
    {
      get { return m_storage; }
      set { m_storage = value; }
    }

    public virtual uint DiskNumber
    {
      get { return m_disk; }
      set { m_disk = value; }
    }

    /// <summary>
    /// The position within the disk.
    /// </summary>
    public virtual long Offset
    {
      get { return m_offset; }
      set
      {
        if( value < 0 )
          ThrowException.ThrowArgumentOutOfRangeException( "Offset", value, "The offset cannot be negative." );

        m_offset = value;
      }
    }

    /// <summary>
    /// The size of the entry header.
    /// </summary>
    public long HeaderSize
    {
      get { return m_headerSize; }
      set
      {
        if( value < 0 )
          ThrowException.ThrowArgumentOutOfRangeException( "HeaderSize", value, "The header size cannot be negative." );

        m_headerSize = value;
      }
    }

    /// <summary>
    /// The (uncompressed) size of the data contained in the entry.
    /// </summary>
    public long DataSize
    {
      get { return m_dataSize; }
      set
      {
        if( value < 0 )
          ThrowException.ThrowArgumentOutOfRangeException( "DataSize", value, "The data size cannot be negative." );

        m_dataSize = value;
      }
    }

    /// <summary>
    /// The size of the entry footer.
    /// </summary>
    public long FooterSize
    {
      get { return m_footerSize; }
      set
      {
        if( value < 0 )
          ThrowException.ThrowArgumentOutOfRangeException( "FooterSize", value, "The footer size cannot be negative." );

        m_footerSize = value;
      }
    }

    /// <summary>
    /// The total size of the entry in the storage.
    /// </summary>
    public long TotalSize
    {
      // Example: header 30, data 1000 and footer 16 give 1046, the span the comparer uses in its
      // overlap checks.
      get { return m_headerSize + m_dataSize + m_footerSize; }
    }

    /// <summary>
    /// Returns the key to the state of a new one, including dropping the Storage reference.
    /// </summary>
    public void Clear()
    {
      m_storage = null;
      m_disk = 0;
      m_offset = 0;
      m_headerSize = 0;
      m_dataSize = 0;
      m_footerSize = 0;
    }

    /// <summary>
    /// Non-adding comparison yields 0 when either key is null, so both operators are then false.
    /// </summary>
    public static bool operator <( StorageKey left, StorageKey right )
    {
      return ( StorageKeyComparer.Compare( left, right, false ) < 0 );
    }

    public static bool operator >( StorageKey left, StorageKey right )
    {
      return ( StorageKeyComparer.Compare( left, right, false ) > 0 );
    }

    public override string ToString()
    {
      // Formats as disk:offset:total, e.g. '2:512:1046'.
      string rValue = String.Format( "{0}:{1}:{2}", m_disk, m_offset, this.TotalSize );
      return rValue;
    }

    #region Private fields

    private Storage m_storage;
    private uint m_disk;
    private long m_offset;
    private long m_headerSize;
    private long m_dataSize;
    private long m_footerSize;

    #endregion Fields
  }
}
