/*
 * Exposes the single item stored in a GZIP archive as an AbstractFile. Each instance holds a
 * GZipStorageHandler obtained for the archive file, plus an item name kept with a leading
 * directory separator. Each item property or operation asks the handler for a token by that name
 * inside a using block, reads or changes the item handler through it, and disposes the token.
 * Failures pass through PrepareException, which ties file-system exceptions to an item and wraps
 * other exceptions. Of the attribute and date properties, only LastWriteDateTime is supported; the
 * others report absence and throw on set.
 */
using System;
using System.IO;
using Xceed.FileSystem;
using Xceed.Utils.Exceptions;

namespace Xceed.GZip
{
  public sealed class GZippedFile : AbstractFile
  {
    private GZipStorageHandler m_handler;
    private string m_fullName = string.Empty;

    /// <summary>
    /// Opens an existing archive and takes the item name from the first item the handler reports,
    /// so construction fails if no first item token can be obtained.
    /// </summary>
    public GZippedFile( AbstractFile gzipFile )
    {
      Licenser.VerifyLicense();

      if( gzipFile == null )
        throw new ArgumentNullException( "gzipFile" );

      try
      {
        m_handler = GZipStorageHandler.GetStorageHandler( null, gzipFile );
      }
      catch( Exception except )
      {
        // The two-argument overload tags the exception with the archive file, since this instance
        // has no handler yet.
        throw this.PrepareException( except, gzipFile );
      }

      // Ensure that the file exists. An exception is thrown otherwise.
      using( GZipStorageItemHandlerToken token =
        m_handler.GetFirstItemToken( true ) )
      {
        if( token == null )
        {
          throw new FileSystemInternalException(
            "Could not create nor access first item in the archive.", gzipFile );
        }

        m_fullName = token.ItemHandler.FullName;
      }
    }

    /// <summary>
    /// Same as the single-argument constructor, except that the handler receives an events session
    /// created for this instance with the caller's user data.
    /// </summary>
    public GZippedFile( FileSystemEvents events, object userData, AbstractFile gzipFile )
    {
      Licenser.VerifyLicense();

      if( events == null )
        throw new ArgumentNullException( "events" );

      if( gzipFile == null )
        throw new ArgumentNullException( "gzipFile" );

      FileSystemEventsSession session = events.CreateSession( this, userData );

      try
      {
        m_handler = GZipStorageHandler.GetStorageHandler( session, gzipFile );
      }
      catch( Exception except )
      {
        throw this.PrepareException( except, gzipFile );
      }

      // Ensure that the file exists. An exception is thrown otherwise.
      using( GZipStorageItemHandlerToken token =
        m_handler.GetFirstItemToken( true ) )
      {
        if( token == null )
        {
          throw new FileSystemInternalException(
            "Could not create nor access first item in the archive.", gzipFile );
        }

        m_fullName = token.ItemHandler.FullName;
      }
    }

    /// <summary>
    /// Names an item without checking that it exists, so DoExists may later return false and
    /// DoCreate can make it.
    /// </summary>
    public GZippedFile( AbstractFile gzipFile, string fullName )
    {
      Licenser.VerifyLicense();

      if( gzipFile == null )
        throw new ArgumentNullException( "gzipFile" );

      if( fullName == null )
        throw new ArgumentNullException( "fullName" );

      if( fullName.Length == 0 )
        throw new ArgumentException( "The fullName cannot be empty.", "fullName" );

      // Normalizes the name. On Windows, "/data.txt" becomes "\data.txt" and then "data.txt",
      // while "/" alone trims to empty and is rejected below.
      fullName = fullName.Replace( Path.AltDirectorySeparatorChar,
        Path.DirectorySeparatorChar ).TrimStart( Path.DirectorySeparatorChar );

      if( fullName.Length == 0 )
        throw new ArgumentException( "The fullName must contain a filename.", "fullName" );

      // After trimming, any remaining separator means a folder path such as "a\b.txt", which a
      // GZIP archive cannot hold.
      if( fullName.IndexOf( Path.DirectorySeparatorChar ) != -1 )
      {
        throw new ArgumentException(
          "A GZIP archive does not support subfolders. The fullName cannot " +
          "contain a path.", "fullName" );
      }

      try
      {
        m_handler = GZipStorageHandler.GetStorageHandler( null, gzipFile );
        // The separator is put back in front so that m_fullName is always rooted; DoName and
        // IsPathRooted rely on that first character.
        m_fullName = Path.DirectorySeparatorChar.ToString() + fullName;
      }
      catch( Exception except )
      {
        throw this.PrepareException( except, gzipFile );
      }
    }

    public GZippedFile( FileSystemEvents events, object userData, AbstractFile gzipFile,
      string fullName )
    {
      Licenser.VerifyLicense();

      if( events == null )
        throw new ArgumentNullException( "events" );

      if( gzipFile == null )
        throw new ArgumentNullException( "gzipFile" );

      if( fullName == null )
        throw new ArgumentNullException( "fullName" );

      if( fullName.Length == 0 )
        throw new ArgumentException( "The fullName cannot be empty.", "fullName" );

      fullName = fullName.Replace( Path.AltDirectorySeparatorChar,
        Path.DirectorySeparatorChar ).TrimStart( Path.DirectorySeparatorChar );

      if( fullName.Length == 0 )
        throw new ArgumentException( "The fullName must contain a filename.", "fullName" );

      if( fullName.IndexOf( Path.DirectorySeparatorChar ) != -1 )
      {
        throw new ArgumentException(
          "A GZIP archive does not support subfolders. The fullName cannot " +
          "contain a path.", "fullName" );
      }

      FileSystemEventsSession session = events.CreateSession( this, userData );

      try
      {
        m_handler = GZipStorageHandler.GetStorageHandler( session, gzipFile );
        m_fullName = Path.DirectorySeparatorChar.ToString() + fullName;
      }
      catch( Exception except )
      {
        throw this.PrepareException( except, gzipFile );
      }
    }

    /// <summary>
    /// Shares an existing handler and stores fullName as given, without normalization. Callers must
    /// pass the rooted form, because DoName drops the first character.
    /// </summary>
    internal GZippedFile( GZipStorageHandler handler, string fullName )
    {
      if( handler == null )
        throw new ArgumentNullException( "handler" );

      if( fullName == null )
        throw new ArgumentNullException( "fullName" );

      if( fullName.Length == 0 )
        throw new ArgumentException( "The fullName cannot be empty.", "fullName" );

      try
      {
        // The handler is refreshed before it is kept, so a failing archive is reported against the
        // archive's main file.
        handler.Refresh( null );
      }
      catch( Exception except )
      {
        throw this.PrepareException( except, handler.MainFile );
      }

      m_handler = handler;
      m_fullName = fullName;
    }

    public string Comment
    {
      get
      {
        try
        {
          using( GZipStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            return token.ItemHandler.Comment;
          }
        }
        catch( Exception except )
        {
          throw this.PrepareException( except );
        }
      }
      set
      {
        try
        {
          // A null comment is stored as an empty string.
          if( value == null )
            value = string.Empty;

          using( GZipStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            token.ItemHandler.Comment = value;
          }
        }
        catch( Exception except )
        {
          throw this.PrepareException( except );
        }
      }
    }

    public byte[] ExtraHeader
    {
      get
      {
        try
        {
          using( GZipStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            // An item with no extra header yields an empty array. Otherwise the result is a clone,
            // so changes made by the caller do not reach the handler's array.
            byte[] header = token.ItemHandler.ExtraHeader;
            if( header == null )
              return new byte[ 0 ];

            return ( byte[] )header.Clone();
          }
        }
        catch( Exception except )
        {
          throw this.PrepareException( except );
        }
      }
    }

    /// <summary>
    /// The host is the archive file itself, not a folder.
    /// </summary>
    public override AbstractFile HostFile
    {
      get
      {
        return m_handler.MainFile;
      }
    }

    public bool IsTextFile
    {
      get
      {
        try
        {
          using( GZipStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
            return token.ItemHandler.IsTextFile;
        }
        catch( Exception except )
        {
          throw this.PrepareException( except );
        }
      }
      set
      {
        try
        {
          using( GZipStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
            token.ItemHandler.IsTextFile = value;
        }
        catch( Exception except )
        {
          throw this.PrepareException( except );
        }
      }
    }

    /// <summary>
    /// Attributes are not supported: the getter reports Normal and the setter throws.
    /// </summary>
    protected override bool DoHasAttributes
    {
      get
      {
        return false;
      }
    }

    protected override FileAttributes DoAttributes
    {
      get
      {
        return FileAttributes.Normal;
      }
      set
      {
        throw new FileSystemNotSupportedException(
          "A GZippedFile does not support attributes.", this );
      }
    }

    /// <summary>
    /// Last write time is the only date this class reads from and writes to the item handler.
    /// </summary>
    protected override bool DoHasLastWriteDateTime
    {
      get
      {
        return true;
      }
    }

    protected override DateTime DoLastWriteDateTime
    {
      get
      {
        try
        {
          using( GZipStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
            return token.ItemHandler.LastWriteDateTime;
        }
        catch( Exception except )
        {
          throw this.PrepareException( except );
        }
      }
      set
      {
        try
        {
          using( GZipStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
            token.ItemHandler.LastWriteDateTime = value;
        }
        catch( Exception except )
        {
          throw this.PrepareException( except );
        }
      }
    }

    protected override bool DoHasLastAccessDateTime
    {
      get
      {
        return false;
      }
    }

    protected override DateTime DoLastAccessDateTime
    {
      get
      {
        return DateTime.MinValue;
      }
      set
      {
        throw new FileSystemNotSupportedException(
          "A GZippedFile does not support a LastAccessDateTime.", this );
      }
    }

    protected override bool DoHasCreationDateTime
    {
      get
      {
        return false;
      }
    }

    protected override DateTime DoCreationDateTime
    {
      get
      {
        return DateTime.MinValue;
      }
      set
      {
        throw new FileSystemNotSupportedException(
          "A GZippedFile does not support a CreationDateTime.", this );
      }
    }

    /// <summary>
    /// Existence is asked of the item handler on each read, because a name given to a constructor
    /// may not exist yet.
    /// </summary>
    protected override bool DoExists
    {
      get
      {
        try
        {
          using( GZipStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
            return token.ItemHandler.Exists;
        }
        catch( Exception except )
        {
          throw this.PrepareException( except );
        }
      }
    }

    protected override string DoFullName
    {
      get
      {
        return m_fullName;
      }
    }

    protected override string DoName
    {
      get
      {
        // Drops the leading separator, so "\data.txt" yields "data.txt".
        return m_fullName.Substring( 1 );
      }
      set
      {
        // The new name is the item's parent name followed by value, and it is not validated here.
        // m_fullName changes only after RenameTo returns, so a failed rename leaves this object
        // pointing at the old name.
        try
        {
          using( GZipStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            string newFullName = token.ItemHandler.ParentFullName + value;
            token.ItemHandler.RenameTo( newFullName );
            m_fullName = newFullName;
          }
        }
        catch( Exception except )
        {
          throw this.PrepareException( except );
        }
      }
    }

    protected override long DoSize
    {
      get
      {
        try
        {
          using( GZipStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
            return token.ItemHandler.Size;
        }
        catch( Exception except )
        {
          throw this.PrepareException( except );
        }
      }
    }

    /// <summary>
    /// An archive has no subfolders, so the parent is always the root.
    /// </summary>
    protected override AbstractFolder DoParentFolder
    {
      get
      {
        return this.RootFolder;
      }
    }

    protected override AbstractFolder DoRootFolder
    {
      get
      {
        // Each read builds a new GZipArchive around the same handler.
        return new GZipArchive( m_handler );
      }
    }

    protected override Stream DoOpenRead( FileSystemEventsSession session, FileShare share )
    {
      try
      {
        using( GZipStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          return token.ItemHandler.OpenRead( session, share );
      }
      catch( Exception except )
      {
        throw this.PrepareException( except );
      }
    }

    /// <summary>
    /// Writing always replaces the whole item and requires exclusive access; appending or any
    /// sharing mode is refused before the handler is touched.
    /// </summary>
    protected override Stream DoOpenWrite( FileSystemEventsSession session, bool overwrite,
      FileShare share )
    {
      if( !overwrite )
      {
        throw new FileSystemNotSupportedException(
          "Cannot open a GZippedFile for appending.", this );
      }

      if( share != FileShare.None )
      {
        throw new FileSystemNotSupportedException(
          "Cannot open a GZippedFile for writing with sharing.", this );
      }

      try
      {
        using( GZipStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          return token.ItemHandler.OpenWrite( session );
      }
      catch( Exception except )
      {
        throw this.PrepareException( except );
      }
    }

    /// <summary>
    /// Refresh goes to the shared handler, so it affects every object built on that handler.
    /// </summary>
    protected override void DoRefresh( FileSystemEventsSession session )
    {
      try
      {
        m_handler.Refresh( session );
      }
      catch( Exception except )
      {
        throw this.PrepareException( except );
      }
    }

    protected override void DoCreate( FileSystemEventsSession session )
    {
      try
      {
        using( GZipStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
        {
          // The existence check runs inside the try, so an ItemAlreadyExistsException thrown here
          // also passes through PrepareException.
          if( token.ItemHandler.Exists )
            throw new ItemAlreadyExistsException( "The file already exists.", this );

          token.ItemHandler.Create();
        }
      }
      catch( Exception except )
      {
        throw this.PrepareException( except );
      }
    }

    protected override void DoDelete( FileSystemEventsSession session )
    {
      try
      {
        using( GZipStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
        {
          // Deleting a missing item is an error rather than a silent no-op.
          if( !token.ItemHandler.Exists )
            throw new ItemDoesNotExistException( "The file does not exist.", this );

          token.ItemHandler.Delete();
        }
      }
      catch( Exception except )
      {
        throw this.PrepareException( except );
      }
    }

    protected override void DoApplyPropertiesFrom( FileSystemEventsSession session,
      FileSystemItem sourceItem )
    {
      // Apply only LastWriteDateTime. Other properties are not supported.

      if( sourceItem.HasLastWriteDateTime &&
        sourceItem.LastWriteDateTime != DateTime.MinValue )
      {
        try
        {
          this.LastWriteDateTime = sourceItem.LastWriteDateTime;
        }
        catch( FileSystemNotSupportedException )
        {
        }
      }
    }

    protected override void DoApplyPropertiesTo( FileSystemEventsSession session,
      FileSystemItem targetItem )
    {
      // Nothing to do. Properties are not supported.
    }

    /// <summary>
    /// Two files match only when they share the same handler instance (reference equality) and have
    /// equal full names under an ordinal, case-sensitive string comparison.
    /// </summary>
    public override bool IsSameAs( FileSystemItem target )
    {
      GZippedFile targetFile = target as GZippedFile;
      return targetFile != null &&
        targetFile.m_handler == m_handler && targetFile.FullName == this.FullName;
    }

    /// <summary>
    /// Paths are rooted when they begin with the directory separator, matching the form of
    /// m_fullName.
    /// </summary>
    protected override bool IsPathRooted( string path )
    {
      return path.StartsWith( Path.DirectorySeparatorChar.ToString() );
    }

    /// <summary>
    /// The order matters. A file-system exception keeps its own item and only gets the archive file
    /// when it has none. A NotSupportedException is wrapped as a not-supported file-system
    /// exception. Exceptions that ExceptionFilter reports as public pass through unchanged, and
    /// everything else is wrapped as internal.
    /// </summary>
    private Exception PrepareException( Exception except, AbstractFile gzipFile )
    {
      FileSystemException fsException = except as FileSystemException;
      if( fsException != null )
      {
        if( fsException.Item == null )
          fsException.Item = gzipFile;

        return fsException;
      }

      if( except is NotSupportedException )
        return new FileSystemNotSupportedException( gzipFile, except );

      if( ExceptionFilter.IsPublicException( except ) )
        return except;

      return new FileSystemInternalException( gzipFile, except );
    }

    /// <summary>
    /// Same mapping as the overload above, but this file is used as the item, for failures after
    /// construction.
    /// </summary>
    private Exception PrepareException( Exception except )
    {
      FileSystemException fsException = except as FileSystemException;
      if( fsException != null )
      {
        if( fsException.Item == null )
          fsException.Item = this;

        return fsException;
      }

      if( except is NotSupportedException )
        return new FileSystemNotSupportedException( this, except );

      if( ExceptionFilter.IsPublicException( except ) )
        return except;

      return new FileSystemInternalException( this, except );
    }
  }
}
