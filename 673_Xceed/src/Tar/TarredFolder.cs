/*
 * Represents one folder path inside a tar file. It holds a storage handler tied to that tar file
 * and a normalized full name. Each property or operation gets an item token for that name, works
 * on its ItemHandler, and disposes the token. Child, parent and root items reuse the same handler,
 * so every item reached from one folder shares it. Failures pass through PrepareException so
 * callers receive file system exceptions that name the affected item. Attributes, creation time
 * and last access time are not supported; last write time and the tar owner and permission values
 * map to the item handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Xceed.FileSystem;
using Xceed.Utils.Exceptions;
using Xceed.Utils.Storage;
using Xceed.Utils.Strings;

namespace Xceed.Tar
{
  public class TarredFolder : AbstractFolder
  {
    /// <summary>
    /// Shared with every folder, file and archive object created from this folder; IsSameAs
    /// compares it by reference.
    /// </summary>
    private TarStorageHandler m_handler;

    #region Constructors

    public TarredFolder( AbstractFile tarFile, string folderName )
      : this( FileSystemEvents.Empty, null, tarFile, folderName )
    {
    }

    /// <summary>
    /// Always has a leading and a trailing separator, such as "\docs\img\" on Windows; the root is
    /// the single separator.
    /// </summary>
    private string m_fullName = string.Empty;

    /// <summary>
    /// Validates and normalizes folderName, then looks up the storage handler for tarFile through a
    /// session built from events.
    /// </summary>
    public TarredFolder( FileSystemEvents events, object userData,
      AbstractFile tarFile, string folderName )
    {
      Licenser.VerifyLicense();

      if( events == null )
        throw new ArgumentNullException( "events" );

      if( tarFile == null )
        throw new ArgumentNullException( "tarFile" );

      if( folderName == null )
        throw new ArgumentNullException( "folderName" );

      // Only trailing whitespace is removed, so leading spaces stay part of the name.
      folderName = folderName.TrimEnd();

      if( folderName.Length == 0 )
        throw new ArgumentException(
          "The folder name is empty or contains only whitespace.", "folderName" );

      if( folderName.IndexOfAny( InvalidChars ) != -1 )
        throw new ArgumentException(
          "The folder name contains invalid characters.", "folderName" );

      // Make sure to use only one type of TarDirectorySeparatorChar.
      folderName = folderName.Replace( '/', Path.DirectorySeparatorChar );

      // Example on Windows: "docs/img" becomes "docs\img", then "\docs\img", then "\docs\img\";
      // "/" becomes "\", whose length of 1 marks the root.
      if( !folderName.StartsWith( Path.DirectorySeparatorChar.ToString() ) )
        folderName = Path.DirectorySeparatorChar + folderName;

      if( !folderName.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
        folderName += Path.DirectorySeparatorChar;

      FileSystemEventsSession session = events.CreateSession( this, userData );

      try
      {
        m_handler = TarStorageHandler.GetStorageHandler( session, tarFile );

        m_fullName = folderName;
        m_isRoot = ( folderName.Length == 1 );
      }
      catch( System.Exception ex )
      {
        // Errors are reported against tarFile, because this folder is not yet fully set up.
        throw PrepareException( ex, tarFile );
      }
    }

    /// <summary>
    /// Used for items derived from an existing handler; folderName is taken as given, so callers
    /// must pass it already normalized with leading and trailing separators.
    /// </summary>
    internal TarredFolder( TarStorageHandler handler, string folderName )
    {
      if( handler == null )
        throw new ArgumentNullException( "handler" );

      if( folderName == null )
        throw new ArgumentNullException( "folderName" );

      try
      {
        // Each folder built this way refreshes the shared handler before use, so listing many
        // subfolders refreshes it once per folder.
        handler.Refresh( null );
      }
      catch( Exception ex )
      {
        throw PrepareException( ex, handler.MainFile );
      }

      m_handler = handler;
      m_fullName = folderName;
      m_isRoot = ( folderName.Length == 1 );
    }

    #endregion

    #region Properties

    /// <summary>
    /// Each tar header value is read or written through a fresh item token that is disposed right
    /// after the access; GroupName, Permissions, UserID and UserName follow the same pattern.
    /// </summary>
    public int GroupID
    {
      get
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            return token.ItemHandler.GroupID;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
      set
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            token.ItemHandler.GroupID = value;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
    }

    public string GroupName
    {
      get
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            return token.ItemHandler.GroupName;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
      set
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            token.ItemHandler.GroupName = value;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
    }

    /// <summary>
    /// Read-only, because the header type comes from the stored entry.
    /// </summary>
    public HeaderType HeaderType
    {
      get
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            return token.ItemHandler.HeaderType;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
    }

    public override AbstractFile HostFile
    {
      get
      {
        try
        {
          return m_handler.MainFile;
        }
        catch( Exception ex )
        {
          throw PrepareException( ex );
        }
      }
    }

    public Permission Permissions
    {
      get
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            return token.ItemHandler.Permissions;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
      set
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            token.ItemHandler.Permissions = value;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
    }

    public int UserID
    {
      get
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            return token.ItemHandler.UserID;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
      set
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            token.ItemHandler.UserID = value;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
    }

    public string UserName
    {
      get
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            return token.ItemHandler.UserName;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
      set
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            token.ItemHandler.UserName = value;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
    }

    protected override bool DoHasAttributes
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// The getter always reports Directory, even though DoHasAttributes is false; only setting
    /// attributes throws.
    /// </summary>
    protected override FileAttributes DoAttributes
    {
      get
      {
        return FileAttributes.Directory;
      }
      set
      {
        throw new FileSystemNotSupportedException(
          "A TarredFolder does not support attributes.", this );
      }
    }

    protected override bool DoHasCreationDateTime
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// The getter returns DateTime.MinValue rather than throwing, as the last access time below
    /// also does.
    /// </summary>
    protected override DateTime DoCreationDateTime
    {
      get
      {
        return DateTime.MinValue;
      }
      set
      {
        throw new FileSystemNotSupportedException(
          "A TarredFolder does not support a CreationDateTime.", this );
      }
    }

    protected override bool DoExists
    {
      get
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            return token.ItemHandler.Exists;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
    }

    protected override string DoFullName
    {
      get
      {
        try
        {
          return m_fullName;
        }
        catch( Exception ex )
        {
          throw PrepareException( ex );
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
          "A TarredFolder does not support a LastAccessDateTime.", this );
      }
    }

    /// <summary>
    /// Maps to the item handler's LastModifiedDateTime, which is the only timestamp a tarred folder
    /// keeps.
    /// </summary>
    protected override DateTime DoLastWriteDateTime
    {
      get
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            return token.ItemHandler.LastModifiedDateTime;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
      set
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            token.ItemHandler.LastModifiedDateTime = value;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
    }

    protected override string DoName
    {
      get
      {
        try
        {
          // "\docs\img\" is trimmed to "\docs\img" and yields "img"; for the root, trimming leaves
          // an empty string, and ReplaceNull guards the result against null.
          return StringCheck.ReplaceNull( Path.GetFileName( m_fullName.TrimEnd( Path.DirectorySeparatorChar ) ) );
        }
        catch( Exception ex )
        {
          throw PrepareException( ex );
        }
      }
      set
      {
        try
        {
          using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
          {
            // The new name is placed under the current parent: parent "\docs\" renamed to "pics"
            // gives "\docs\pics\".
            string fullName = token.ItemHandler.ParentFullName +
              value + Path.DirectorySeparatorChar;

            // m_fullName is updated only after RenameTo returns, so a failed rename leaves this
            // object on its old path.
            token.ItemHandler.RenameTo( fullName );

            // Since the last string is the item's name.
            m_fullName = fullName;
          }
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
    }

    protected override AbstractFolder DoParentFolder
    {
      get
      {
        try
        {
          // A parent name of length 1 is the root separator, so the root is returned as a
          // TarArchive over the same handler.
          string parentFullName = StorageItemHandler.GetParentFullName( m_fullName );

          if( parentFullName.Length == 1 )
            return new TarArchive( m_handler );
          else
            return new TarredFolder( m_handler, parentFullName );
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
    }

    protected override AbstractFolder DoRootFolder
    {
      get
      {
        try
        {
          return new TarArchive( m_handler );
        }
        catch( System.Exception ex )
        {
          throw PrepareException( ex );
        }
      }
    }

    #endregion

    /// <summary>
    /// Unlike the public members, this does not pass errors through PrepareException, so they reach
    /// the caller unchanged.
    /// </summary>
    internal long StorageOffset
    {
      get
      {
        using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
        {
          return token.ItemHandler.StorageOffset;
        }
      }
    }

    #region Overriden Protected Methods

    protected override void BuildList( FileSystemEventsSession session,
      FileSystemItem destination, bool forward, bool recursive,
      bool includeFolders, Filter[] filters )
    {
      if( forward )
      {
        // Set the entries comparer before the listing starts.
        session.AssignComparer( TarredItemComparer.DefaultComparer );
      }

      // When forward is false, no comparer is assigned here before the base listing runs.
      base.BuildList( session, destination, forward, recursive, includeFolders, filters );
    }

    /// <summary>
    /// Copies the last write time when the source has a real one. The tar owner and permission
    /// values are copied only from another TarredFolder.
    /// </summary>
    protected override void DoApplyPropertiesFrom(
      FileSystemEventsSession session, FileSystemItem sourceItem )
    {
      // The current timestamp of this folder cannot be set to DateTime.MinValue.
      if( sourceItem.HasLastWriteDateTime && sourceItem.LastWriteDateTime != DateTime.MinValue )
      {
        try
        {
          // A not-supported error on the timestamp is swallowed so the tar-specific values below
          // are still copied.
          LastWriteDateTime = sourceItem.LastWriteDateTime;
        }
        catch( FileSystemNotSupportedException )
        {
        }
      }

      TarredFolder sourceTarFolder = sourceItem as TarredFolder;
      if( sourceTarFolder != null )
      {
        GroupID = sourceTarFolder.GroupID;
        GroupName = sourceTarFolder.GroupName;
        Permissions = sourceTarFolder.Permissions;
        UserID = sourceTarFolder.UserID;
        UserName = sourceTarFolder.UserName;
      }
    }

    /// <summary>
    /// A TarredFolder target gets nothing pushed from here; tar-to-tar copying of owner and
    /// permission values happens in DoApplyPropertiesFrom.
    /// </summary>
    protected override void DoApplyPropertiesTo(
      FileSystemEventsSession session, FileSystemItem targetItem )
    {
      TarredFolder targetTarFolder = targetItem as TarredFolder;
      if( targetTarFolder == null )
        base.DoApplyPropertiesTo( session, targetItem );
    }

    /// <summary>
    /// Refuses to create over an existing entry, then requires the parent to exist, before creating
    /// the entry in the handler.
    /// </summary>
    protected override void DoCreate( FileSystemEventsSession session )
    {
      try
      {
        using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
        {
          if( token.ItemHandler.Exists )
            throw new ItemAlreadyExistsException( this );

          // ParentFolder builds a new folder or archive object over the same handler to answer
          // this check.
          if( !ParentFolder.Exists )
          {
            throw new FileSystemInternalException(
              "An unexpected attempt was made to create an item in a folder that " +
              "does not exist.", this );
          }

          token.ItemHandler.Create();
        }
      }
      catch( System.Exception ex )
      {
        throw PrepareException( ex );
      }
    }

    protected override void DoDelete( FileSystemEventsSession session )
    {
      try
      {
        using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
        {
          if( !token.ItemHandler.Exists )
            throw new ItemDoesNotExistException( this );

          token.ItemHandler.Delete();
        }
      }
      catch( System.Exception ex )
      {
        throw PrepareException( ex );
      }
    }

    /// <summary>
    /// Collects child handlers from the item, then wraps each one as a TarredFolder or TarredFile
    /// over the same handler, keeping the order of the handler list.
    /// </summary>
    protected override FileSystemItem[] DoGetChildItems( FileSystemEventsSession session )
    {
      try
      {
        using( TarStorageItemHandlerToken token = m_handler.GetItemToken( m_fullName ) )
        {
          var handlerList = new List<StorageItemHandler>();

          // Let throw any exception. We're not that resource intensive rigt now.
          token.ItemHandler.GetChildItems( handlerList, true );

          var list = new List<FileSystemItem>( handlerList.Count );

          foreach( TarStorageItemHandler child in handlerList )
          {
            if( child.IsFolder )
              list.Add( new TarredFolder( m_handler, child.FullName ) );
            else
              list.Add( new TarredFile( m_handler, child.FullName ) );
          }

          return list.ToArray();
        }
      }
      catch( System.Exception ex )
      {
        throw PrepareException( ex );
      }
    }

    protected override AbstractFile DoGetFile( FileSystemEventsSession session, string fileName )
    {
      try
      {
        // m_fullName already ends with a separator, so "\docs\" plus "a.txt" gives "\docs\a.txt".
        return new TarredFile( m_handler, m_fullName + fileName );
      }
      catch( Exception ex )
      {
        throw PrepareException( ex );
      }
    }

    protected override AbstractFolder DoGetFolder( FileSystemEventsSession session, string folderName )
    {
      string folderFullName;

      try
      {
        // An empty name returns a new object for this same folder; otherwise a trailing separator
        // keeps the name normalized, as in "\docs\" plus "img" giving "\docs\img\".
        if( folderName.Length == 0 )
        {
          folderFullName = m_fullName;
        }
        else
        {
          folderFullName = m_fullName + folderName + Path.DirectorySeparatorChar;
        }

        AbstractFolder folderToReturn = new TarredFolder( m_handler, folderFullName );

        return folderToReturn;
      }
      catch( System.Exception ex )
      {
        throw PrepareException( ex );
      }
    }

    protected override void DoRefresh( FileSystemEventsSession session )
    {
      try
      {
        m_handler.Refresh( session );
      }
      catch( System.Exception ex )
      {
        throw PrepareException( ex );
      }
    }

    /// <summary>
    /// No path is treated as rooted inside a tar folder.
    /// </summary>
    protected override bool IsPathRooted( string path )
    {
      return false;
    }

    public override bool IsSameAs( FileSystemItem target )
    {
      if( target == null )
        return false;

      TarredFolder targetFolder = target as TarredFolder;
      if( targetFolder == null )
        return false;

      // Two folders match only if they use the same handler object and the same normalized name.
      return ( ( m_handler == targetFolder.m_handler ) &&
        ( m_fullName == targetFolder.m_fullName ) );
    }

    #endregion

    #region ListCopyTo

    protected override FileSystemItem ListCopyTo( FileSystemEventsSession session,
      bool replaceExistingFiles )
    {
      // The reference is held for the whole copy and released in finally, so the count that
      // TarArchive reports as PendingActionCount goes back down even if the copy throws.
      m_handler.AddReference();

      try
      {
        return base.ListCopyTo( session, replaceExistingFiles );
      }
      finally
      {
        m_handler.ReleaseReference();
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Used during construction, before this folder is ready, so errors name the tar file. File
    /// system exceptions are kept and given the item if they lack one. NotSupportedException is
    /// wrapped as FileSystemNotSupportedException, public exceptions pass through, and any other
    /// exception becomes FileSystemInternalException.
    /// </summary>
    private System.Exception PrepareException( System.Exception except, AbstractFile tarFile )
    {
      FileSystemException fsEx = except as FileSystemException;
      if( fsEx != null )
      {
        if( fsEx.Item == null )
          fsEx.Item = tarFile;

        return fsEx;
      }
      if( except is System.NotSupportedException )
        return new FileSystemNotSupportedException( tarFile, except );
      if( ExceptionFilter.IsPublicException( except ) )
        return except;

      return new FileSystemInternalException( tarFile, except );
    }

    /// <summary>
    /// Same order of cases as the overload above, but this folder is attached as the affected item.
    /// </summary>
    private System.Exception PrepareException( System.Exception except )
    {
      FileSystemException fsEx = except as FileSystemException;
      if( fsEx != null )
      {
        if( fsEx.Item == null )
          fsEx.Item = this;

        return fsEx;
      }
      if( except is System.NotSupportedException )
        return new FileSystemNotSupportedException( this, except );
      if( ExceptionFilter.IsPublicException( except ) )
        return except;

      return new FileSystemInternalException( this, except );
    }

    #endregion

    #region Internal Properties

    internal TarStorageHandler TarHandler
    {
      get
      {
        return m_handler;
      }
    }

    #endregion
  }
}
