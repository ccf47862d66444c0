/*
 * Gives gzip files a folder-style view and adds helpers for batch file actions. GZipArchive passes
 * its constructor arguments to GZippedFolder, which gets a GZipStorageHandler for the gzip file
 * and reads all content through that handler. Exceptions raised along that path go through
 * PrepareException, which attaches an item, and GZipException.Message then appends the host file's
 * full name. AbstractQuickAction turns path patterns into file lists and deletes matching files.
 * MultipleItemListFolder presents a caller's item list as a pseudo-root: BuildList pairs each item
 * with a destination in the session, and the List* methods drain those pairs while checking a
 * shared abort flag.
 */
using System;

namespace Xceed.GZip
{
  /// <summary>
  /// Base of the gzip-specific exceptions; its Message adds a second line naming the gzip host file
  /// when the attached item has one.
  /// </summary>
  public abstract class GZipException : Xceed.FileSystem.FileSystemException
  {
    public override string Message
    {
      get
      {
        string message = base.Message;

        if( base.Item != null && base.Item.HostFile != null )
        {
          // Reading the host file's FullName may throw; any exception here is swallowed and the
          // plain base message is returned instead.
          try
          {
            return message + Xceed.Utils.Environment.XceedEnvironment.NewLine + "GZip file: " + base.Item.HostFile.FullName;
          }
          catch
          {
          }
        }

        return message;
      }
    }

    /// <summary>
    /// The three shorter constructors all chain to the four-argument one, passing null for the item
    /// and inner exception they lack.
    /// </summary>
    public GZipException( string message )
      : this( message, null, null )
    {
    }

    public GZipException( string message, Exception inner )
      : this( message, null, inner )
    {
    }

    public GZipException( string message, Xceed.FileSystem.FileSystemItem item )
      : this( message, item, null )
    {
    }

    public GZipException( string message, Xceed.FileSystem.FileSystemItem item, Exception inner )
      : base( message, item, inner )
    {
    }
  }

  public class InvalidGZipStructureException : GZipException
  {
    /// <summary>
    /// Used by the single-argument constructor when no custom message is given.
    /// </summary>
    private const string DefaultMessage = "The internal structure of the gzip file is invalid. The file may be corrupted, or it may not be a gzip file.";

    public InvalidGZipStructureException( Xceed.FileSystem.AbstractFile gzipFile )
      : this( DefaultMessage, gzipFile )
    {
    }

    public InvalidGZipStructureException( string message, Xceed.FileSystem.AbstractFile gzipFile )
      : base( message, gzipFile )
    {
    }

    /// <summary>
    /// Creates the exception with no file attached; if it passes through
    /// GZippedFolder.PrepareException, its unset Item is filled with the gzip file or folder there.
    /// </summary>
    internal InvalidGZipStructureException( string message )
      : base( message )
    {
    }
  }
}
namespace Xceed.GZip
{
  /// <summary>
  /// Derives from ApplicationException rather than GZipException, so handlers that catch
  /// FileSystemException do not catch it.
  /// </summary>
  public class QuickGZipException : System.ApplicationException
  {
    public QuickGZipException( string message )
      : base( message )
    {
    }

    public QuickGZipException( string message, System.Exception inner )
      : base( message, inner )
    {
    }
  }
}
namespace Xceed.FileSystem.Quick
{
  [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
  public abstract class AbstractQuickAction
  {
    #region public API
    protected abstract AbstractQuickActionItem OnGetFolderContentItemFound( FileSystemItem fileSystemItem );

    /// <summary>
    /// Lists the folder's files and wraps each one through the subclass hook, keeping the order
    /// GetFiles returns them in.
    /// </summary>
    public AbstractQuickActionItem[] GetFolderContents( AbstractFolder folderToList, bool recursive, params string[] filters )
    {
      System.Collections.Generic.List<AbstractQuickActionItem> list
        = new System.Collections.Generic.List<AbstractQuickActionItem>();

      AbstractFile[] fileList = null;

      // With two or more filters, they are combined in an OrFilter so a file matching any one of
      // them is listed; e.g. "*.txt" and "*.log" return both kinds. A null, empty or single-entry
      // array goes directly to GetFiles.
      if( filters != null && filters.Length > 1 )
        fileList = folderToList.GetFiles( recursive, new OrFilter( filters ) );
      else
        fileList = folderToList.GetFiles( recursive, filters );

      foreach( AbstractFile file in fileList )
        list.Add( OnGetFolderContentItemFound( file ) );

      return list.ToArray();
    }

    /// <summary>
    /// Splits each path into a parent folder and a file-name pattern, then collects the matching
    /// files. For example, "data\*.gz" read from local disk gives a DiskFolder at the full path of
    /// "data" and the pattern "*.gz".
    /// </summary>
    public System.Collections.Generic.List<FileSystemItem> CreateItemListFromPaths( AbstractFolder sourceParentFolder,
      bool isFromLocalDisk, string[] filePaths, bool recursive, Filter notFilter )
    {
      System.Collections.Generic.List<FileSystemItem> itemList
        = new System.Collections.Generic.List<FileSystemItem>();

      foreach( string filePath in filePaths )
      {
        // One bad entry aborts the whole call, and nothing gathered from earlier entries is
        // returned.
        if( string.IsNullOrEmpty( filePath ) )
          throw new System.NullReferenceException( "A null or empty file path was detected" );

        string parentFolderName = string.Empty;
        try
        {
          parentFolderName = System.IO.Path.GetDirectoryName( filePath );
        }
        catch( System.IO.PathTooLongException pathTooLong )
        {
          throw new Xceed.FileSystem.FileSystemIOException( "The parent folder full name is too long for item : " + filePath, null, pathTooLong );
        }
        string fileName = System.IO.Path.GetFileName( filePath );

        // A path with no directory part resolves to the current directory on local disk ("." is
        // expanded by GetFullPath below) and to sourceParentFolder itself otherwise.
        if( string.IsNullOrEmpty( parentFolderName ) )
        {
          if( isFromLocalDisk )
            parentFolderName = ".";
          else
            parentFolderName = System.IO.Path.DirectorySeparatorChar.ToString();
        }

        // A path that ends in a separator has no file name, so every file in that folder is taken.
        if( string.IsNullOrEmpty( fileName ) )
          fileName = "*";

        AbstractFolder parentFolder = null;
        if( isFromLocalDisk )
        {
          try
          {
            parentFolder = new DiskFolder( System.IO.Path.GetFullPath( parentFolderName ) );
          }
          catch( System.IO.PathTooLongException pathTooLong )
          {
            throw new Xceed.FileSystem.FileSystemIOException( "The parent folder full name is too long for item : " + parentFolderName, null, pathTooLong );
          }
        }
        else
        {
          // In a non-local source, a bare separator means sourceParentFolder itself; any other
          // parent name is looked up relative to it.
          if( ( parentFolderName == System.IO.Path.DirectorySeparatorChar.ToString() )
            || ( parentFolderName == System.IO.Path.AltDirectorySeparatorChar.ToString() ) )
          {
            parentFolder = sourceParentFolder;
          }
          else
            parentFolder = sourceParentFolder.GetFolder( parentFolderName );
        }

        // Throw an exception if the given filePath's parent folder does not exist.
        if( !parentFolder.Exists )
          throw new System.ApplicationException( "The source parent folder does not exist: " + parentFolderName );

        // Get the parentFolder's child files 
        AbstractFile[] itemsToAdd = null;
        // notFilter is passed to GetFiles as an extra filter alongside the name pattern.
        if( notFilter != null )
          itemsToAdd = parentFolder.GetFiles( recursive, fileName, notFilter );
        else
          itemsToAdd = parentFolder.GetFiles( recursive, fileName );

        // Results from every path are appended in order; a file matched by two paths appears
        // twice.
        itemList.AddRange( itemsToAdd );
      }

      return itemList;
    }

    /// <summary>
    /// Deletes the files matched by each pattern, resolved relative to folder. For example,
    /// "logs\*.tmp" becomes parent "logs" plus a trailing separator and the pattern "*.tmp", while
    /// "*.tmp" alone becomes the bare separator, which means folder itself.
    /// </summary>
    public void RemoveFiles( AbstractFolder folder, bool recursive, params string[] filesToRemove )
    {
      try
      {
        // This ArgumentNullException is not a FileSystemException, so it escapes the catch below
        // without being wrapped.
        if( ( filesToRemove == null ) || ( filesToRemove.Length == 0 ) )
          throw new System.ArgumentNullException( "filesToRemoveArray" );

        string parentFolderName = null;
        string fileName = null;

        foreach( string filter in filesToRemove )
        {
          parentFolderName = string.Empty;
          try
          {
            parentFolderName = System.IO.Path.GetDirectoryName( filter );
          }
          catch( System.IO.PathTooLongException pathTooLong )
          {
            throw new Xceed.FileSystem.FileSystemIOException( "The parent's full name is too long for item : " + filter, null, pathTooLong );
          }

          fileName = System.IO.Path.GetFileName( filter );

          if( string.IsNullOrEmpty( parentFolderName ) )
            parentFolderName = System.IO.Path.DirectorySeparatorChar.ToString();

          // The parent name is made to end with a separator before it is compared with the bare
          // separator and passed to GetFolder.
          if( !parentFolderName.EndsWith( System.IO.Path.DirectorySeparatorChar.ToString() )
            && !parentFolderName.EndsWith( System.IO.Path.AltDirectorySeparatorChar.ToString() ) )
          {
            parentFolderName += System.IO.Path.DirectorySeparatorChar;
          }

          if( string.IsNullOrEmpty( fileName ) )
            fileName = "*";

          AbstractFolder fileParentFolder = null;
          if( ( parentFolderName == System.IO.Path.DirectorySeparatorChar.ToString() )
            || ( parentFolderName == System.IO.Path.AltDirectorySeparatorChar.ToString() ) )
          {
            fileParentFolder = folder;
          }
          else
            fileParentFolder = folder.GetFolder( parentFolderName );

          // This plain Exception also escapes the catch below unwrapped. Files deleted for earlier
          // patterns stay deleted.
          if( !fileParentFolder.Exists )
            throw new System.Exception( "The folder does not exist : " + parentFolderName );

          foreach( AbstractFile file in fileParentFolder.GetFiles( recursive, fileName ) )
          {
            if( file.Exists )
              file.Delete();
          }
        }
      }
      catch( Xceed.FileSystem.FileSystemException ex )
      {
        throw new System.ApplicationException( "An error occurred while removing files from "
          + folder.HostedFullName, ex );
      }
    }

    /// <summary>
    /// SortedList.Add throws ArgumentException when eventName is already stored and
    /// ArgumentNullException when it is null, so each event name can be added once until
    /// ResetUserData.
    /// </summary>
    public void AddUserData( string eventName, object[] userData )
    {
      m_userDataList.Add( eventName, userData );
    }

    /// <summary>
    /// Returns null when nothing was stored for eventName.
    /// </summary>
    public object[] GetUserData( string eventName )
    {
      object[] eventUserData = null;
      m_userDataList.TryGetValue( eventName, out eventUserData );

      return eventUserData;
    }

    public void ResetUserData()
    {
      m_userDataList.Clear();
    }
    #endregion

    #region Fields

    /// <summary>
    /// Holds the data stored by AddUserData, keyed by event name; subclasses can read it directly.
    /// </summary>
    protected System.Collections.Generic.SortedList<string, object[]> m_userDataList
      = new System.Collections.Generic.SortedList<string, object[]>();
    #endregion
  }

  [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
  public class AbstractQuickActionItem
  {
    #region public API

    public string Name
    {
      get
      {
        return m_abstractFile.Name;
      }
    }

    public string FullName
    {
      get
      {
        return m_abstractFile.FullName;
      }
    }

    public System.IO.FileAttributes Attributes
    {
      get
      {
        return m_abstractFile.Attributes;
      }
    }

    public DateTime LastWriteDateTime
    {
      get
      {
        return m_abstractFile.LastWriteDateTime;
      }
    }

    public DateTime LastAccessDateTime
    {
      get
      {
        return m_abstractFile.LastAccessDateTime;
      }
    }

    public DateTime CreationDateTime
    {
      get
      {
        return m_abstractFile.CreationDateTime;
      }
    }

    public long Size
    {
      get
      {
        return m_abstractFile.Size;
      }
    }

    #endregion

    #region Fields

    protected Xceed.FileSystem.AbstractFile m_abstractFile;
    #endregion

    /// <summary>
    /// Only subclasses can construct it, and a null file is rejected so every property has a file
    /// to read.
    /// </summary>
    protected AbstractQuickActionItem( Xceed.FileSystem.AbstractFile abstractFile )
    {
      if( abstractFile == null )
        throw new System.ArgumentNullException( "abstractFile" );

      m_abstractFile = abstractFile;
    }
  }
}
namespace Xceed.FileSystem
{
  /// <summary>
  /// A nameless, non-existent root folder whose children are a caller-supplied list of items. It
  /// serves as the source of batch copy, move, create and delete operations; most properties and
  /// node operations throw NotSupportedException.
  /// </summary>
  public sealed class MultipleItemListFolder : AbstractFolder
  {
    #region Public API

    /// <summary>
    /// The list is stored by reference, so changes the caller makes before an operation runs are
    /// seen by BuildList and DoGetChildItems.
    /// </summary>
    public MultipleItemListFolder( System.Collections.Generic.List<FileSystemItem> fileList,
      bool preservePaths )
    {
      m_fileSystemItemList = fileList;
      m_preservePaths = preservePaths;
    }

    /// <summary>
    /// Checked before each step of the List* loops; when it is found set, it is reset to false and
    /// that loop stops, so one request cancels only the operation in progress.
    /// </summary>
    public bool AbortCurrentOperation
    {
      get
      {
        return m_abortCurrentOperation;
      }
      set
      {
        m_abortCurrentOperation = value;
      }
    }

    #endregion

    #region Protected emthods

    protected override string DoName
    {
      get
      {
        return string.Empty;
      }
      set
      {
      }
    }

    protected override string DoFullName
    {
      get
      {
        return string.Empty;
      }
    }

    protected override bool DoHasAttributes
    {
      get
      {
        return false;
      }
    }

    protected override System.IO.FileAttributes DoAttributes
    {
      get
      {
        throw new System.NotSupportedException();
      }
      set
      {
        throw new System.NotSupportedException();
      }
    }

    protected override bool DoHasCreationDateTime
    {
      get
      {
        return false;
      }
    }

    protected override System.DateTime DoCreationDateTime
    {
      get
      {
        throw new System.NotSupportedException();
      }
      set
      {
        throw new System.NotSupportedException();
      }
    }

    protected override bool DoHasLastWriteDateTime
    {
      get
      {
        return false;
      }
    }

    protected override System.DateTime DoLastWriteDateTime
    {
      get
      {
        throw new System.NotSupportedException();
      }
      set
      {
        throw new System.NotSupportedException();
      }
    }

    protected override bool DoHasLastAccessDateTime
    {
      get
      {
        return false;
      }
    }

    protected override System.DateTime DoLastAccessDateTime
    {
      get
      {
        throw new System.NotSupportedException();
      }
      set
      {
        throw new System.NotSupportedException();
      }
    }

    protected override AbstractFolder DoParentFolder
    {
      get
      {
        return null;
      }
    }

    protected override AbstractFolder DoRootFolder
    {
      get
      {
        return null;
      }
    }

    protected override bool DoIsRoot
    {
      get
      {
        return true;
      }
    }

    protected override bool DoExists
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Returns a new array copied from the list, so later changes to the list do not alter an array
    /// already returned.
    /// </summary>
    protected override FileSystemItem[] DoGetChildItems( FileSystemEventsSession session )
    {
      return m_fileSystemItemList.ToArray();
    }

    protected override AbstractFile DoGetFile( FileSystemEventsSession session, string fileName )
    {
      return null;
    }

    protected override AbstractFolder DoGetFolder( FileSystemEventsSession session, string folderName )
    {
      return null;
    }

    protected override void DoRefresh( FileSystemEventsSession session )
    {
      throw new System.NotSupportedException();
    }

    protected override void DoCreate( FileSystemEventsSession session )
    {
      throw new System.NotSupportedException();
    }

    protected override void DoDelete( FileSystemEventsSession session )
    {
      throw new System.NotSupportedException();
    }

    public override bool IsSameAs( FileSystemItem target )
    {
      throw new System.NotSupportedException();
    }

    protected override bool IsPathRooted( string path )
    {
      throw new System.NotSupportedException();
    }

    /// <summary>
    /// Pairs each listed item with a target file and queues the pair in the session; forward,
    /// recursive, includeFolders and filters are not consulted. With preservePaths,
    /// "C:\data\logs\a.txt" has parent "C:\data\logs" and root "C:\", so its target is
    /// destination.GetFolder("data\logs").GetFile("a.txt").
    /// </summary>
    protected override void BuildList( FileSystemEventsSession session, FileSystemItem destination,
      bool forward, bool recursive, bool includeFolders, Filter[] filters )
    {
      foreach( FileSystemItem fileSystemItem in m_fileSystemItemList )
      {
        string parentFolderName = string.Empty;
        try
        {
          parentFolderName = System.IO.Path.GetDirectoryName( fileSystemItem.FullName );
        }
        catch( System.IO.PathTooLongException pathTooLong )
        {
          throw new Xceed.FileSystem.FileSystemIOException( "The parent folder full name is too long for item : " + fileSystemItem.FullName, null, pathTooLong );
        }


        bool useRootPath = false;
        // An item whose full name has no directory part, such as "a.txt", is always placed
        // directly in the destination.
        if( string.IsNullOrEmpty( parentFolderName ) )
        {
          useRootPath = true;
          parentFolderName = ".";
        }

        if( m_preservePaths )
        {
          // calculate new destination item
          AbstractFolder destinationFolder = null;

          AbstractFolder sourceFolder = null;
          // In this mode the destination must be an AbstractFolder; the cast throws
          // InvalidCastException otherwise.
          sourceFolder = ( AbstractFolder )destination;
          string sourceRootName = string.Empty;

          try
          {
            sourceRootName = System.IO.Path.GetPathRoot( fileSystemItem.FullName );
          }
          catch( System.IO.PathTooLongException pathTooLong )
          {
            throw new Xceed.FileSystem.FileSystemIOException( "The parent's full name is too long for item : " + fileSystemItem.FullName, null, pathTooLong );
          }

          // A relative name has an empty root, and an item sitting directly under the root has a
          // parent equal to that root; in both cases the file goes straight into the destination.
          if( useRootPath || string.IsNullOrEmpty( sourceRootName ) || parentFolderName == sourceRootName )
          {
            destinationFolder = sourceFolder;
          }
          else
          {
            string folderName = parentFolderName.Substring( sourceRootName.Length );
            destinationFolder = sourceFolder.GetFolder( folderName );
          }

          session.OnNewItemToProcess( fileSystemItem, destinationFolder.GetFile( fileSystemItem.Name ) );
        }
        else
        {
          // Without preservePaths, a folder destination receives a file of the same name, and any
          // other destination is used as the target itself.
          if( destination is AbstractFolder )
            session.OnNewItemToProcess( fileSystemItem, ( ( AbstractFolder )destination ).GetFile( fileSystemItem.Name ) );
          else
            session.OnNewItemToProcess( fileSystemItem, destination );
        }
      }
    }

    /// <summary>
    /// Copies the queued pairs one at a time and returns the target of the first pair.
    /// </summary>
    protected override FileSystemItem ListCopyTo( FileSystemEventsSession session, bool replaceExistingFiles )
    {
      // Fetches the first pair before the loop so its target can be returned afterwards. If the
      // session yields no pair at all, firstPair is null and null is returned.
      ItemPair firstPair = session.GetNextItemPair( true );
      ItemPair pair = firstPair;
      do
      {
        // The first pair has already been taken from the session at this point, so an abort set
        // before the call still removes that pair without copying it.
        if( m_abortCurrentOperation )
        {
          m_abortCurrentOperation = false;
          break;
        }

        if( pair != null )
        {
          this.ListCopyToCore( session, pair, replaceExistingFiles );
          pair = session.GetNextItemPair( true );
        }
      } while( pair != null );

      return ( firstPair != null ) ? firstPair.target : null;
    }

    /// <summary>
    /// Creates the queued items one at a time. The abort flag is checked before each fetch, so an
    /// abort consumes no pair.
    /// </summary>
    protected override void ListCreate( FileSystemEventsSession session )
    {
      ItemPair pair;
      do
      {
        if( m_abortCurrentOperation )
        {
          m_abortCurrentOperation = false;
          return;
        }

        pair = session.GetNextItemPair( false );

        if( pair != null )
          this.ListCreateCore( session, pair );
      } while( pair != null );
    }

    /// <summary>
    /// Same loop as ListCreate, applied to deletion.
    /// </summary>
    protected override void ListDelete( FileSystemEventsSession session )
    {
      ItemPair pair;
      do
      {
        if( m_abortCurrentOperation )
        {
          m_abortCurrentOperation = false;
          return;
        }

        pair = session.GetNextItemPair( false );

        if( pair != null )
          this.ListDeleteCore( session, pair );
      } while( pair != null );
    }

    /// <summary>
    /// Unlike ListCopyTo, this returns the target of the last pair moved, not the first.
    /// </summary>
    protected override FileSystemItem ListMoveTo( FileSystemEventsSession session, bool replaceExistingFiles )
    {
      ItemPair pair = null;
      ItemPair sourcePair = null;
      do
      {
        if( m_abortCurrentOperation )
        {
          m_abortCurrentOperation = false;
          break;
        }

        // Each pass takes one pair from the session, remembers it as sourcePair and moves it.
        pair = session.GetNextItemPair( true );

        if( pair != null )
        {
          sourcePair = pair;
          this.ListMoveToCore( session, pair, replaceExistingFiles );
        }
      } while( pair != null );

      // sourcePair holds the last pair read. It stays null when an abort
      // happens before any pair is read, or when the session yields nothing, and then the
      // exception below is thrown.
      if( sourcePair != null )
        return sourcePair.target;

      throw new FileSystemInternalException( "The lastItemPair is null in ListMoveTo" );
    }
    #endregion

    #region Private Fields

    /// <summary>
    /// Stored reference to the caller's list; it is read by BuildList and DoGetChildItems.
    /// </summary>
    private System.Collections.Generic.List<FileSystemItem> m_fileSystemItemList;
    private bool m_preservePaths = false;
    private bool m_abortCurrentOperation = false;
    #endregion
  }
}

/// <summary>
/// Holds version strings as compile-time constants; the constructor does nothing.
/// </summary>
internal class _XceedVersionInfo
{
  public const string BaseVersion = "5.1";
  public const string Version = "5.1.12125.10470";
  public _XceedVersionInfo()
  {
  }
}
namespace Xceed.GZip
{
  /// <summary>
  /// Presents a gzip file as a single root folder that can hold only files. All content access goes
  /// through m_handler. Dates and attributes report as absent: the getters return defaults and the
  /// setters throw.
  /// </summary>
  public class GZippedFolder : Xceed.FileSystem.AbstractFolder
  {
    #region protected methods

    /// <summary>
    /// Any failure while getting the handler is remapped so a FileSystemException carries gzipFile
    /// as its item, and GZipException.Message then names it.
    /// </summary>
    protected GZippedFolder( Xceed.FileSystem.AbstractFile gzipFile )
    {
      Xceed.GZip.Licenser.VerifyLicense();

      if( gzipFile == null )
        throw new ArgumentNullException( "gzipFile" );

      try
      {
        m_handler = Xceed.GZip.GZipStorageHandler.GetStorageHandler( null, gzipFile );
      }
      catch( Exception ex )
      {
        throw this.PrepareException( ex, gzipFile );
      }
    }

    /// <summary>
    /// Same as the simpler constructor, but the handler is obtained inside an events session
    /// created for this folder with the caller's userData.
    /// </summary>
    protected GZippedFolder( Xceed.FileSystem.FileSystemEvents events, object userData, Xceed.FileSystem.AbstractFile gzipFile )
    {
      Xceed.GZip.Licenser.VerifyLicense();

      if( events == null )
        throw new ArgumentNullException( "events" );

      if( gzipFile == null )
        throw new ArgumentNullException( "gzipFile" );

      try
      {
        Xceed.FileSystem.FileSystemEventsSession session = events.CreateSession( this, userData );
        m_handler = Xceed.GZip.GZipStorageHandler.GetStorageHandler( session, gzipFile );
      }
      catch( Exception ex )
      {
        throw this.PrepareException( ex, gzipFile );
      }
    }

    /// <summary>
    /// Takes an existing handler and refreshes it first; m_handler is set only after the refresh
    /// succeeds, and failures are reported against the handler's main file.
    /// </summary>
    internal GZippedFolder( Xceed.GZip.GZipStorageHandler handler )
    {
      if( handler == null )
        throw new ArgumentNullException( "handler" );

      try
      {
        handler.Refresh( null );
      }
      catch( Exception ex )
      {
        throw this.PrepareException( ex, handler.MainFile );
      }

      m_handler = handler;
    }
    #endregion

    #region public API

    /// <summary>
    /// This is what GZipException.Message reads when this folder is the exception's item.
    /// </summary>
    public override Xceed.FileSystem.AbstractFile HostFile
    {
      get
      {
        return m_handler.MainFile;
      }
    }
    #endregion

    #region Abstract Implementations

    protected override bool DoHasAttributes
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Reports Directory even though DoHasAttributes is false.
    /// </summary>
    protected override System.IO.FileAttributes DoAttributes
    {
      get
      {
        return System.IO.FileAttributes.Directory;
      }
      set
      {
        throw new Xceed.FileSystem.FileSystemNotSupportedException(
          "A GZippedFolder does not support attributes.", this );
      }
    }

    protected override bool DoHasLastWriteDateTime
    {
      get
      {
        return false;
      }
    }

    protected override System.DateTime DoLastWriteDateTime
    {
      get
      {
        return DateTime.MinValue;
      }
      set
      {
        throw new Xceed.FileSystem.FileSystemNotSupportedException(
          "A GZippedFolder does not support a LastWriteDateTime.", this );
      }
    }

    protected override bool DoHasLastAccessDateTime
    {
      get
      {
        return false;
      }
    }

    protected override System.DateTime DoLastAccessDateTime
    {
      get
      {
        return DateTime.MinValue;
      }
      set
      {
        throw new Xceed.FileSystem.FileSystemNotSupportedException(
          "A GZippedFolder does not support a LastAccessDateTime.", this );
      }
    }

    protected override bool DoHasCreationDateTime
    {
      get
      {
        return false;
      }
    }

    protected override System.DateTime DoCreationDateTime
    {
      get
      {
        return DateTime.MinValue;
      }
      set
      {
        throw new Xceed.FileSystem.FileSystemNotSupportedException(
          "A GZippedFolder does not support a CreationDateTime.", this );
      }
    }

    protected override bool DoExists
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// The root's full name is the separator alone; DoGetFile and the listings build file names by
    /// prefixing that separator.
    /// </summary>
    protected override string DoFullName
    {
      get
      {
        return Xceed.FileSystem.FileSystemItem.FolderSeparator;
      }
    }

    protected override bool DoIsRoot
    {
      get
      {
        return true;
      }
    }

    protected override string DoName
    {
      get
      {
        return string.Empty;
      }
      set
      {
        throw new Xceed.FileSystem.FileSystemNotSupportedException( "Cannot rename a root folder.", this );
      }
    }

    protected override Xceed.FileSystem.AbstractFolder DoParentFolder
    {
      get
      {
        return null;
      }
    }

    protected override Xceed.FileSystem.AbstractFolder DoRootFolder
    {
      get
      {
        return this;
      }
    }

    /// <summary>
    /// Lists only items the handler reports as existing.
    /// </summary>
    protected override Xceed.FileSystem.FileSystemItem[] DoGetChildItems( Xceed.FileSystem.FileSystemEventsSession session )
    {
      try
      {
        return InternalGetItems( true ).ToArray();
      }
      catch( Exception ex )
      {
        throw this.PrepareException( ex );
      }
    }

    protected override Xceed.FileSystem.AbstractFolder[] DoGetFolders( Xceed.FileSystem.FileSystemEventsSession session,
      bool recursive, Xceed.FileSystem.Filter[] filters )
    {
      // A GZipArchive can't have sub-folders.
      return new Xceed.FileSystem.AbstractFolder[ 0 ];
    }

    /// <summary>
    /// Returns a GZippedFile for any name without checking that it is present; e.g. "a.txt" becomes
    /// separator + "a.txt".
    /// </summary>
    protected override Xceed.FileSystem.AbstractFile DoGetFile( Xceed.FileSystem.FileSystemEventsSession session, string fileName )
    {
      return new GZippedFile( m_handler, Xceed.FileSystem.FileSystemItem.FolderSeparator + fileName );
    }

    protected override Xceed.FileSystem.AbstractFolder DoGetFolder( Xceed.FileSystem.FileSystemEventsSession session, string folderName )
    {
      // A GZipArchive can't have sub-folders.
      throw new Xceed.FileSystem.FileSystemNotSupportedException( "A GZip archive cannot contain subfolders.", this );
    }

    protected override void DoRefresh( Xceed.FileSystem.FileSystemEventsSession session )
    {
      try
      {
        m_handler.Refresh( session );
      }
      catch( Exception ex )
      {
        throw this.PrepareException( ex );
      }
    }

    protected override void DoCreate( Xceed.FileSystem.FileSystemEventsSession session )
    {
      throw new Xceed.FileSystem.FileSystemInternalException( "Trying to create an already existing GZippedFolder.", this );
    }

    protected override void DoDelete( Xceed.FileSystem.FileSystemEventsSession session )
    {
      throw new Xceed.FileSystem.FileSystemInternalException( "Trying to delete a root GZippedFolder.", this );
    }

    protected override void DoApplyPropertiesFrom( Xceed.FileSystem.FileSystemEventsSession session, Xceed.FileSystem.FileSystemItem sourceItem )
    {
      throw new Xceed.FileSystem.FileSystemInternalException( "Cannot update properties on a root folder.", this );
    }

    protected override void DoApplyPropertiesTo( Xceed.FileSystem.FileSystemEventsSession session, Xceed.FileSystem.FileSystemItem targetItem )
    {
      throw new Xceed.FileSystem.FileSystemInternalException( "Cannot update properties on a root folder.", this );
    }

    /// <summary>
    /// Because DoFullName always returns the separator here, equality comes down to sharing the
    /// same handler instance.
    /// </summary>
    public override bool IsSameAs( Xceed.FileSystem.FileSystemItem target )
    {
      GZippedFolder appDomainFolder = target as GZippedFolder;

      return ( ( appDomainFolder != null ) && ( appDomainFolder.m_handler == m_handler ) &&
        ( appDomainFolder.FullName == this.FullName ) );
    }

    /// <summary>
    /// Only the platform's main separator counts; e.g. "\a.txt" is rooted on Windows but "/a.txt"
    /// is not.
    /// </summary>
    protected override bool IsPathRooted( string path )
    {
      return path.StartsWith( System.IO.Path.DirectorySeparatorChar.ToString() );
    }
    #endregion

    #region internal properties

    internal GZipStorageHandler GZipHandler
    {
      get
      {
        return m_handler;
      }
    }
    #endregion

    #region private methods

    /// <summary>
    /// Collects the root's child handlers through a token that the using block disposes once the
    /// list is built, then wraps each child as a GZippedFile by its full name. Any child that is a
    /// folder raises an internal exception.
    /// </summary>
    private System.Collections.Generic.List<Xceed.FileSystem.FileSystemItem> InternalGetItems( bool onlyExisting )
    {
      using( Xceed.GZip.GZipStorageItemHandlerToken token =
        m_handler.GetRootItemToken() )
      {
        System.Collections.Generic.List<Utils.Storage.StorageItemHandler> itemHandlerList
          = new System.Collections.Generic.List<Utils.Storage.StorageItemHandler>();
        token.ItemHandler.GetChildItems( itemHandlerList, onlyExisting );

        System.Collections.Generic.List<Xceed.FileSystem.FileSystemItem> itemList
          = new System.Collections.Generic.List<Xceed.FileSystem.FileSystemItem>( itemHandlerList.Count );

        foreach( GZipStorageItemHandler itemHandler in itemHandlerList )
        {
          if( itemHandler.IsFolder )
            throw new Xceed.FileSystem.FileSystemInternalException(
              "A GZip archive cannot contain subfolders.", this );

          itemList.Add( new GZippedFile( m_handler, itemHandler.FullName ) );
        }

        return itemList;
      }
    }

    /// <summary>
    /// Maps an exception thrown during construction. A FileSystemException is returned as the same
    /// object, with its item filled only if unset. A NotSupportedException is wrapped as
    /// FileSystemNotSupportedException. Any other exception is returned unchanged when
    /// ExceptionFilter classes it as public, and is otherwise wrapped as
    /// FileSystemInternalException.
    /// </summary>
    private Exception PrepareException( Exception except, Xceed.FileSystem.AbstractFile gzipFile )
    {
      Xceed.FileSystem.FileSystemException fse
        = except as Xceed.FileSystem.FileSystemException;

      if( fse != null )
      {
        if( fse.Item == null )
          fse.Item = gzipFile;

        return fse;
      }
      else if( except is System.NotSupportedException )
        return new Xceed.FileSystem.FileSystemNotSupportedException( gzipFile, except );
      else
      {
        if( Xceed.Utils.Exceptions.ExceptionFilter.IsPublicException( except ) )
          return except;
        else
          return new Xceed.FileSystem.FileSystemInternalException( gzipFile, except );
      }
    }

    /// <summary>
    /// Same mapping as the overload above, using this folder as the item; it is used once the
    /// folder exists.
    /// </summary>
    private Exception PrepareException( Exception except )
    {
      Xceed.FileSystem.FileSystemException fse
        = except as Xceed.FileSystem.FileSystemException;

      if( fse != null )
      {
        if( fse.Item == null )
          fse.Item = this;

        return fse;
      }
      else if( except is System.NotSupportedException )
        return new Xceed.FileSystem.FileSystemNotSupportedException( this, except );
      else
      {
        if( Xceed.Utils.Exceptions.ExceptionFilter.IsPublicException( except ) )
          return except;
        else
          return new Xceed.FileSystem.FileSystemInternalException( this, except );
      }
    }
    #endregion

    #region private fields

    /// <summary>
    /// Assigned once by a constructor and never replaced.
    /// </summary>
    private Xceed.GZip.GZipStorageHandler m_handler;
    #endregion
  }

  /// <summary>
  /// Public entry point for gzip archives. It adds batch updating and temp-folder settings, all
  /// forwarded to the shared handler, and reports itself as its own IBatchUpdateable.
  /// </summary>
  public class GZipArchive : GZippedFolder, Xceed.FileSystem.IBatchUpdateable
  {
    #region internal properties

    internal GZipArchive( Xceed.GZip.GZipStorageHandler handler )
      : base( handler )
    {
    }
    #endregion

    #region public API

    public GZipArchive( Xceed.FileSystem.AbstractFile gzipFile )
      : base( gzipFile )
    { }

    public GZipArchive( Xceed.FileSystem.FileSystemEvents events, object userData, Xceed.FileSystem.AbstractFile gzipFile )
      : base( events, userData, gzipFile ) { }

    #region static properties

    /// <summary>
    /// Forwards to a static on GZipStorageHandler, so the setting applies to every archive, not
    /// just this one.
    /// </summary>
    public static bool AllowMultipleFiles
    {
      get
      {
        return Xceed.GZip.GZipStorageHandler.AllowMultipleFiles;
      }
      set
      {
        Xceed.GZip.GZipStorageHandler.AllowMultipleFiles = value;
      }
    }

    /// <summary>
    /// Forwards to a static on StorageHandler, so every archive without its own TempFolder shares
    /// this value.
    /// </summary>
    public static Xceed.FileSystem.AbstractFolder DefaultTempFolder
    {
      get
      {
        return Xceed.Utils.Storage.StorageHandler.DefaultTempFolder;
      }
      set
      {
        Xceed.Utils.Storage.StorageHandler.DefaultTempFolder = value;
      }
    }
    #endregion

    #region instance properties

    /// <summary>
    /// Stored on the handler, so objects that share a handler also share this folder.
    /// </summary>
    public Xceed.FileSystem.AbstractFolder TempFolder
    {
      get
      {
        return this.GZipHandler.TempFolder;
      }
      set
      {
        this.GZipHandler.TempFolder = value;
      }
    }

    /// <summary>
    /// Reports the handler's ReferenceCount directly.
    /// </summary>
    public long PendingActionCount
    {
      get
      {
        return this.GZipHandler.ReferenceCount;
      }
    }
    #endregion

    #region public methods

    /// <summary>
    /// Starts a batch update on the handler with no events session.
    /// </summary>
    public void BeginUpdate()
    {
      this.GZipHandler.BeginUpdate( null );
    }

    /// <summary>
    /// Creates a new session for this archive from events and userData and passes it to the
    /// handler's BeginUpdate.
    /// </summary>
    public void BeginUpdate( Xceed.FileSystem.FileSystemEvents events, object userData )
    {
      if( events == null )
        throw new ArgumentNullException( "events" );

      Xceed.FileSystem.FileSystemEventsSession session = events.CreateSession( this, userData );
      this.GZipHandler.BeginUpdate( session );
    }

    public void EndUpdate()
    {
      this.GZipHandler.EndUpdate( null );
    }

    /// <summary>
    /// Creates a fresh session, separate from any session used by BeginUpdate.
    /// </summary>
    public void EndUpdate( Xceed.FileSystem.FileSystemEvents events, object userData )
    {
      if( events == null )
        throw new ArgumentNullException( "events" );

      Xceed.FileSystem.FileSystemEventsSession session = events.CreateSession( this, userData );
      this.GZipHandler.EndUpdate( session );
    }
    #endregion
    #endregion

    #region Abstract Implementations

    protected override Xceed.FileSystem.IBatchUpdateable BatchUpdateable
    {
      get
      {
        return this;
      }
    }
    #endregion
  }
}
