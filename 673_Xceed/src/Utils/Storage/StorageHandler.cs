/*
 * Keeps an in-memory index of item handlers for one archive file and coordinates reading the file
 * and writing it back. Refresh discards the index and re-reads the file through a subclass-made
 * Storage, but only when no references are held and the file's size or write time differ from the
 * last snapshot. AddReference, BeginUpdate and GetItem count users. When ReleaseReference brings
 * the count to zero, the storage gets its final release, and if RequiresUpdate was called, Rebuild
 * writes the changes while any new reference throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Xceed.FileSystem;
using Xceed.Utils.Storage;
using Xceed.Utils.Streams;

namespace Xceed.Utils.Storage
{
  internal abstract class StorageHandler
  {

    #region protected Fields

    private AbstractFile m_mainFile = null;
    private Storage m_mainStorage = null;
    /// <summary>
    /// Number of open users; Refresh does nothing while it is above zero.
    /// </summary>
    private long m_references = 0;
    private object m_lock = new object();
    private bool m_modified = false;
    private static AbstractFolder mg_defaultTempFolder = new DiskFolder( Path.GetTempPath() );
    /// <summary>
    /// Snapshot of the file taken at the last read or rebuild. These start values differ from any
    /// real file, so the first Refresh always reads.
    /// </summary>
    private DateTime m_refreshedLastWriteDateTime = DateTime.MaxValue;
    private long m_refreshedSize = -1;
    /// <summary>
    /// Copied from the static default when the handler is created, so later changes to
    /// DefaultTempFolder don't reach existing handlers.
    /// </summary>
    private AbstractFolder m_tempFolder = mg_defaultTempFolder;
    /// <summary>
    /// Set while pending changes are written back; CheckRebuilding then rejects new references.
    /// </summary>
    private bool m_rebuilding = false;

    /// <summary>
    /// Case-insensitive index of every known handler. Folder names carry a trailing directory
    /// separator, which is how AddItem and NewFileNameUnique tell a folder from a file of the same
    /// name.
    /// </summary>
    private SortedList<string, StorageItemHandler> m_itemHandlers =  // KeyFullName, ItemHandler
      new SortedList<string, StorageItemHandler>( StringComparer.OrdinalIgnoreCase );

    #endregion

    #region Constructor

    protected StorageHandler( AbstractFile mainFile)
    {
      if( mainFile == null )
        throw new ArgumentNullException( "mainFile" );

      m_mainFile = mainFile;
    }

    #endregion

    #region Public Properties

    public static AbstractFolder DefaultTempFolder
    {
      get
      {
        return StorageHandler.mg_defaultTempFolder;
      }
      set
      {
        // Null restores the system temp folder rather than leaving no default.
        if( value == null )
          StorageHandler.mg_defaultTempFolder = new DiskFolder( Path.GetTempPath() );
        else
          StorageHandler.mg_defaultTempFolder = value;
      }
    }

    public AbstractFile MainFile
    {
      get
      {
        return m_mainFile;
      }
      set
      {
        m_mainFile = value;
      }

    }

    public Storage MainStorage
    {
      get
      {
        return m_mainStorage;
      }
    }

    public AbstractFolder TempFolder
    {
      get
      {
        return m_tempFolder;
      }
      set
      {
        if( value == null )
          m_tempFolder = mg_defaultTempFolder;
        else
          m_tempFolder = value;
      }
    }

    public IList<StorageItemHandler> ItemHandlers
    {
      get
      {
        // A read-only live view of the index in key order, so it reflects later additions and
        // removals.
        return m_itemHandlers.Values;
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Adds a handler for the item and links it under its parent. If the name is already indexed
    /// and the old handler isn't persistent, it is replaced outright. A new handler that isn't
    /// persistent never displaces an existing one.
    /// </summary>
    public virtual void AddItem( StorageItem item ) //this Storage Item may be an archive that we are copying from another archive
    {
      StorageItemHandler itemHandler = this.CreateItemHandler( item );
      string itemFullName = itemHandler.FullName;

      if( m_itemHandlers.ContainsKey( itemFullName ) )
      {
        if( itemHandler.Persistent == false )
          return;

        StorageItemHandler itemToBeReplacedHandler = m_itemHandlers[itemFullName];

        if( itemToBeReplacedHandler.Persistent == true )
        {
          // Replace keeps going, Skip drops the new item, and Rename starts over with the same
          // storage item.
          DuplicateItemAction answer = OnDuplicateItem( itemToBeReplacedHandler, itemHandler, false );
          switch( answer )
          {
            case DuplicateItemAction.Replace: break;
            case DuplicateItemAction.Skip: return;
            case DuplicateItemAction.Rename:
              {
                //NOTE: Recursive call
                this.AddItem( item );
                return;
              }
            default: throw new FileSystemInternalException( "Unknown DuplicateItemAction value." );
          }
        }

        m_itemHandlers.Remove( itemFullName );

        itemHandler.ReplaceChildren( itemToBeReplacedHandler );
      }
      else
      {
        if( itemHandler.IsFolder )
        {
          // Drops the trailing separator to find a file of the same name, such as data for the
          // folder data followed by the separator.
          string fileFullName = itemFullName.Substring( 0, itemFullName.Length - 1 );

          if( m_itemHandlers.ContainsKey( fileFullName ) )
          {
            StorageItemHandler fileOfSameName = m_itemHandlers[fileFullName];
            if( fileOfSameName.Persistent == true )
            {
              // Asked with replaceExisting true, the default OnDuplicateItem renames the existing
              // file out of the way and answers Rename, so the folder is then added under its own
              // name. Replace is not allowed here.
              DuplicateItemAction answer = OnDuplicateItem( fileOfSameName, itemHandler, true );
              switch( answer )
              {
                case DuplicateItemAction.Rename: break;
                case DuplicateItemAction.Skip: return;
                case DuplicateItemAction.Replace: throw new FileSystemInternalException( "Invalid operation on duplicate item." );
                default: throw new FileSystemInternalException( "Unknown DuplicateItemAction value." );
              }
            }
          }

        }
        else
        {
          string folderFullName = itemFullName + Path.DirectorySeparatorChar;

          if( m_itemHandlers.ContainsKey( folderFullName ) )
          {
            StorageItemHandler folderOfSameName = m_itemHandlers[folderFullName];
            if( folderOfSameName.Persistent == true )
            {
              DuplicateItemAction answer = OnDuplicateItem( folderOfSameName, itemHandler, false );
              switch( answer )
              {
                case DuplicateItemAction.Replace: break;
                case DuplicateItemAction.Skip: return;
                case DuplicateItemAction.Rename:
                  {
                    //NOTE: Recursive call
                    this.AddItem( item );
                    return;
                  }
                default: throw new FileSystemInternalException( "Unknown DuplicateItemAction value." );
              }
            }
          }
        }
      }

      m_itemHandlers.Add( itemFullName, itemHandler );

      // Missing ancestors are created with exists set to true, up to a name already indexed.
      StorageItemHandler parentHandler = this.GetItem( itemHandler.ParentFullName, true );
      parentHandler.AddChild( itemHandler );
    }

    /// <summary>
    /// Returns the indexed handler, or creates one, indexes it and links it to its parent,
    /// recursing until an indexed ancestor is found. With only the root known, asking for a file
    /// two folders deep creates three handlers, each indexed before its parent is sought.
    /// </summary>
    public virtual StorageItemHandler GetItem( string fullName, bool exists )
    {
      if( fullName == null )
        throw new System.ArgumentNullException( "fullName" );
      if( fullName.Length == 0 )
        throw new System.ArgumentException( "The fullName cannot be empty.", "fullName" );

      // This throws while a rebuild is running. When no other reference is held, the release
      // brings the count back to zero, which runs MainStorage.FinalRelease and a rebuild if
      // changes are pending.
      this.AddReference();

      try
      {
        if( m_itemHandlers.ContainsKey( fullName ) )
          return m_itemHandlers[fullName];
        else
        {
          StorageItemHandler item = this.CreateItemHandler( fullName, exists );
          m_itemHandlers.Add( fullName, item );
          StorageItemHandler parentItemHandler = this.GetItem( item.ParentFullName, exists );  // Recursive
          parentItemHandler.AddChild( item );

          return item;
        }
      }
      finally
      {
        this.ReleaseReference();
      }
    }

    /// <summary>
    /// Null when the storage has no items; otherwise the first item's handler, created if needed.
    /// </summary>
    public StorageItemHandler GetFirstItem()
    {
      StorageItem firstItem = m_mainStorage.FirstItem;
      if( firstItem == null )
        return null;

      StorageItemHandler firsItemHandler = this.GetItem( firstItem.FullName, false );
      return firsItemHandler;
    }

    /// <summary>
    /// Only re-keys the index. An entry already under the new name is dropped if it doesn't exist
    /// and raises ItemAlreadyExistsException if it does; parent child lists are left to the caller.
    /// </summary>
    public virtual void RenameItem( StorageItemHandler itemHandler, string currentFullName, string newFullName )
    {
      if( m_itemHandlers.ContainsKey( newFullName ) )
      {
        StorageItemHandler existingOne = m_itemHandlers[newFullName];
        if( existingOne.Exists == true )
          throw new ItemAlreadyExistsException( "The new filename already exists.", null );
        else
          m_itemHandlers.Remove( newFullName );
      }

      m_itemHandlers.Remove( currentFullName );

      m_itemHandlers.Add( newFullName, itemHandler );
    }

    /// <summary>
    /// Gets the number of references on the Handler's storage.
    /// </summary>
    public long ReferenceCount
    {
      get
      {
        return m_references;
      }
    }

    /// <summary>
    /// Fails while a rebuild is under way, before the count changes.
    /// </summary>
    public virtual void AddReference()
    {
      lock( m_lock )
      {
        this.CheckRebuilding();
        m_references++;
      }
    }

    /// <summary>
    /// Only marks the handler; the write-back waits until the last reference is released.
    /// </summary>
    public virtual void RequiresUpdate()
    {
      lock( m_lock )
      {
        m_modified = true;
      }
    }

    public virtual void ReleaseReference()
    {
      //ReleaseReference uses a Session internaly. This means that
      //the StorageHanlder can use an event that can accept a cancelation.
      FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession( this, null );
      ReleaseReference( session );
    }

    public virtual void ReleaseReference( FileSystemEventsSession session )
    {
      lock( m_lock )
      {
        // Extra releases at zero are ignored, so the count never goes negative.
        if( m_references > 0 )
        {
          if( --m_references == 0 )
          {
            m_references = 0;
            // The storage's final release runs each time the count drops to zero; a rebuild is
            // armed only if changes were requested.
            this.MainStorage.FinalRelease();

            if( m_modified == true )
              m_rebuilding = true;
          }
        }
      }

      bool errorOccured = false;
      if( m_rebuilding == true )
      {
        //The m_lock is not need here because while m_rebuilding is true
        //the CheckRebuild will raise an exception on the next call on StorageItemHandler's methods.
        try
        {
          this.Rebuild( session );
        }
        catch
        {
          errorOccured = true;
          throw;
        }
        finally
        {
          // After a successful rebuild, the new size and write time become the snapshot, so the
          // next Refresh sees the written file as unchanged and doesn't re-read it.
          if( m_rebuilding == true && !errorOccured )//Only when Rebuild did not throw.
          {
            if( m_mainFile.Exists )
              m_refreshedSize = m_mainFile.Size;
            else
              m_refreshedSize = 0;

            if( m_mainFile.HasLastWriteDateTime )
            {
              m_mainFile.Refresh();
              m_refreshedLastWriteDateTime = m_mainFile.LastWriteDateTime;
            }
          }

          lock( m_lock )
          {
            //CAUTION!!!: This must be set after the Refreshed... section (above), otherwise, the next
            // call to Refresh (from the try bellow) may return immediatly, thus generating an exception
            // while updating new items without having refreshed the items archive first.
            m_rebuilding = false;
            m_modified = false;
          }

          // To reset all the StorageItemHandler.
          try
          {
            // After a failed rebuild the index is forced to re-read the file. Errors from that
            // re-read are swallowed so that the rebuild's own exception is the one rethrown.
            if( errorOccured )
              this.Refresh( session, true );
          }
          catch { }
        }
      }
    }

    public virtual Storage CreateNewStorage()
    {
      AbstractFile tempFile = this.TempFolder.CreateTempFile();
      return CreateStorage( tempFile );
    }

    public virtual Storage CreateNewPrefixStorage()
    {
      AbstractFile tempFile = this.TempFolder.CreateTempFile();
      return CreateStorage( tempFile );
    }

    public abstract uint LastDiskNumber { get; }
    public abstract bool CanSplit { get; }
    public abstract ulong SplitSize { get; set; }
    public abstract bool AllowSpanning { get; set; }
    public abstract bool IsSplittingOrSpanning { get; set; }
    public abstract bool IsSplitOrSpanned { get; set; }

    public abstract Stream CreateNewStorageStream( FileSystemEventsSession session, ISpannedStorage storage, Stream innerStream, bool writing );

    public virtual CommitFile CreateNewCommitFile( AbstractFile matchingFile, AbstractFolder alternateWorkingFolder )
    {
      return new CommitFile( matchingFile, alternateWorkingFolder );
    }

    public virtual CommitFile CreateNewCommitFile( FileSystemEventsSession session, ISpannedStorage storage, uint diskNumber, AbstractFolder alternateWorkingFolder )
    {
      return new CommitFile( storage.StorageFile, alternateWorkingFolder );
    }

    //Return false if an item exists with the same name in this folder.
    public virtual bool NewFileNameUnique( string fileName )
    {
      // For example, x clashes with an indexed x or with a folder keyed x plus the separator.
      if( m_itemHandlers.ContainsKey( fileName ) == false )
      {
        fileName += Path.DirectorySeparatorChar; //Verify the case of a conflict with a folder name.
        if( m_itemHandlers.ContainsKey( fileName ) == false )
          return true;
      }

      return false;
    }

    public void Refresh( FileSystemEventsSession session )
    {
      this.Refresh( session, false );
    }

    /// <summary>
    /// Skipped entirely while references are held, since a re-read clears the handler index.
    /// </summary>
    public virtual void Refresh( FileSystemEventsSession session, bool forceRefresh )
    {
      lock( m_lock )
      {
        if( m_references > 0 )
          return;
      }

      // Starts true unless the last snapshot recorded an empty or missing file; a forced refresh
      // always reads. If the file exists, its size and write time decide instead: after a snapshot
      // of 0, a file that now has 1024 bytes is re-read. Errors while checking keep the starting
      // answer.
      bool refresh = ( m_refreshedSize != 0 || forceRefresh );

      try
      {
        if( m_mainFile.Exists )
        {
          m_mainFile.Refresh();
          if( forceRefresh == false )
          {
            if( m_mainFile.HasLastWriteDateTime )
            {
              refresh =
                ( m_refreshedLastWriteDateTime != m_mainFile.LastWriteDateTime ) ||
                ( m_refreshedSize != m_mainFile.Size );
            }
            else
            {
              refresh = ( m_refreshedSize != m_mainFile.Size );
            }
          }
        }
      }
      catch { }

      try
      {
        if( refresh == true )
        {
          // The index is emptied down to the root before the new storage is read.
          this.ResetContents();

          m_mainStorage = this.CreateStorage( m_mainFile );

          Stream innerStream = null;

          // A shared read is tried first. If it raises FileSystemNotSupportedException an
          // exclusive open is tried, and if that also fails the file is treated as empty.
          FileShare fileShare = FileShare.Read;

          if( m_mainFile.Exists && m_mainFile.Size != 0 )
          {
            try
            {
              innerStream = m_mainFile.OpenRead( fileShare );
            }
            catch( FileSystemNotSupportedException )
            {
              try
              {
                fileShare = FileShare.None;
                innerStream = m_mainFile.OpenRead( fileShare );
              }
              catch { }
            }
          }

          if( innerStream == null )
          {
            // An empty, missing or unopenable file leaves only the root and records a size of 0,
            // so plain refreshes skip it until the file changes.
            m_refreshedSize = 0;
            if( m_mainFile.HasLastWriteDateTime )
              m_refreshedLastWriteDateTime = m_mainFile.LastWriteDateTime;
          }
          else
          {
            innerStream = CreateNewStorageStream( session, m_mainStorage, innerStream, false );
            innerStream = OnPreparingRefreshStream( session, fileShare, innerStream );


            if( !innerStream.CanSeek )
            {
              innerStream = new ForwardSeekableStream( innerStream );
            }
            try
            {
              m_mainStorage.ReadItems( session, innerStream );
              // The snapshot is taken only after ReadItems succeeds; on failure the old values
              // stay, and the stream is still closed.
              m_refreshedSize = (long)m_mainFile.Size;
              if( m_mainFile.HasLastWriteDateTime )
                m_refreshedLastWriteDateTime = m_mainFile.LastWriteDateTime;
            }
            finally
            {
              innerStream.Close();
            }
          }
        }
      }
      catch( System.IO.IOException ex )
      {
        throw new FileSystemIOException( m_mainFile, ex );
      }
    }

    /// <summary>
    /// Holds the same lock as the reference count until the token is disposed; meant for a using
    /// block.
    /// </summary>
    public IDisposable AcquireLockToken()
    {
      return new LockToken( m_lock );
    }

    /// <summary>
    /// Re-reads the file only for the first user, then takes a reference that EndUpdate releases,
    /// which may trigger the rebuild.
    /// </summary>
    public void BeginUpdate( FileSystemEventsSession session )
    {
      bool needRefresh = false;

      lock( m_lock )
      {
        needRefresh = ( m_references == 0 );
      }

      if( needRefresh )
        this.Refresh( session );

      this.AddReference();
    }

    public void EndUpdate( FileSystemEventsSession session )
    {
      this.ReleaseReference( session );
    }

    #endregion

    #region StorageHandler members

    /// <summary>
    /// The root handler is always re-added, and GetItem relies on it to end its upward recursion.
    /// </summary>
    protected virtual void ResetContents()
    {
      m_mainStorage = null;
      m_itemHandlers.Clear();

      StorageItemHandler itemHandler = CreateRootItemHandler();
      m_itemHandlers.Add( itemHandler.FullName, itemHandler );
    }

    protected virtual void Rebuild()
    {
      this.Rebuild( null );
    }

    /// <summary>
    /// Slave storages are cleaned up whether or not Update succeeds.
    /// </summary>
    protected virtual void Rebuild( FileSystemEventsSession session )
    {
      try
      {
        m_mainStorage.Update( session );
      }
      finally
      {
        m_mainStorage.CleanUpSlaveStorages();
      }
    }

    protected void CheckRebuilding()
    {
      lock( m_lock )
      {
        if( m_rebuilding == true )
          throw new FileSystemInternalException( "Cannot read archive while it's being updated.", m_mainFile );
      }
    }

    /// <summary>
    /// Two folders always merge (Replace). With replaceExisting true, the existing item takes its
    /// next unique name, and both its parent's child list and the index are updated. Otherwise the
    /// new item is renamed: a folder takes the existing item's next unique name, a file its own.
    /// Every path except merging folders answers Rename.
    /// </summary>
    protected virtual DuplicateItemAction OnDuplicateItem( StorageItemHandler existingItemHandler,
                                                   StorageItemHandler newItemHandler, bool replaceExisting )
    {
      if( existingItemHandler.IsFolder && newItemHandler.IsFolder )
        return DuplicateItemAction.Replace;

      if( replaceExisting )
      {
        string oldFullName = existingItemHandler.FullName;
        existingItemHandler.ForceFullName( existingItemHandler.GetNextUniqueFullName() );

        StorageItemHandler parentFolderHandler = this.GetItem( existingItemHandler.ParentFullName, false );
        parentFolderHandler.RenameChild( existingItemHandler, oldFullName, existingItemHandler.FullName );
        RenameItem( existingItemHandler, oldFullName, existingItemHandler.FullName );

        return DuplicateItemAction.Rename;
      }

      string newFullName = string.Empty;
      if( newItemHandler.IsFolder )
      {
        newFullName = existingItemHandler.GetNextUniqueFullName();
      }
      else
      {
        newFullName = newItemHandler.GetNextUniqueFullName();
      }

      newItemHandler.ForceFullName( newFullName );

      return DuplicateItemAction.Rename;
    }

    /// <summary>
    /// Hook for subclasses to wrap the read stream before items are read; the default returns it
    /// unchanged.
    /// </summary>
    protected virtual Stream OnPreparingRefreshStream( FileSystemEventsSession session, FileShare share, Stream stream )
    {
      return stream;
    }


    protected abstract Storage CreateStorage( AbstractFile file );
    protected abstract StorageItemHandler CreateItemHandler( StorageItem item );
    protected abstract StorageItemHandler CreateItemHandler( string fullName, bool exists );
    protected abstract StorageItemHandler CreateRootItemHandler();
    #endregion

    #region Private Classes
    /// <summary>
    /// Must be disposed exactly once, on the thread that created it, since Monitor.Exit requires
    /// the owning thread. Dispose is reachable only through IDisposable.
    /// </summary>
    private class LockToken : IDisposable
    {
      private object m_lock;

      public LockToken( object locked )
      {
        if( locked == null )
          throw new ArgumentNullException( "locked" );

        m_lock = locked;
        System.Threading.Monitor.Enter( locked );
      }

      void IDisposable.Dispose()
      {
        System.Threading.Monitor.Exit( m_lock );
      }
    }
    #endregion

  }
}
