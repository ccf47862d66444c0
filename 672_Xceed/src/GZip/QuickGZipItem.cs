using System;
using Xceed.FileSystem;
using Xceed.FileSystem.Quick;

namespace Xceed.GZip
{
  /// <summary>Provides public properties for the zip file items.</summary>
  public class QuickGZipItem : AbstractQuickActionItem
  {
    // Constructors

    /// <summary>
    /// Creates a new instance of the QuickGZipItem class.
    /// </summary>
    /// <param name="gzippedFile">A <see cref="GZippedFile"/> object containing the current file it manipulates (used internally).</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="gzippedFile"/> is null.
    /// </exception>
    internal QuickGZipItem( GZippedFile gzippedFile )
      : base( gzippedFile )
    {
      // This check runs after the base constructor has already received the argument.
      if( gzippedFile == null )
        throw new ArgumentNullException( "gzippedFile" );
    }

    #region Public properties
    /// <summary>Gets the comment associated with the gzip file.</summary>
    public string Comment
    {
      get
      {
        // Each property casts the stored file back to GZippedFile, which the constructor
        // guarantees.
        return ( (GZippedFile)m_abstractFile ).Comment;
      }
    }

    /// <summary>Gets the extra header contents of the gzip file.</summary>
    public byte[] ExtraHeader
    {
      get
      {
        return ( (GZippedFile)m_abstractFile ).ExtraHeader;
      }
    }

    /// <summary>Gets value indicating if the file is a text file.</summary>
    public bool IsTextFile
    {
      get
      {
        return ( (GZippedFile)m_abstractFile ).IsTextFile;
      }
    }
    #endregion //Public properties
  }
}
