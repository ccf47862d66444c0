/*
 * Keeps one handler per archive file: a case-insensitive map from full names to item handlers,
 * filled by reading the main file's storage in Refresh and written back through the storage when
 * the last reference is released after changes. Callers bracket work with BeginUpdate/EndUpdate or
 * AddReference/ReleaseReference; while references are held, Refresh keeps the loaded content, and
 * dropping to zero references with pending modifications runs Rebuild, during which new references
 * are refused. Adding or looking up an item also creates missing parent folders and settles
 * file/folder name clashes through OnDuplicateItem. Derived classes supply the storage, item
 * handlers and stream wrapping.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using Xceed.Compression;
using Xceed.FileSystem;

namespace Xceed.Utils.Storage
{
  /// <summary>
  /// Derived handlers provide the format-specific storage, item handlers, root handler and
  /// split/span properties; this base owns the reference count, the refresh state and the name map.
  /// </summary>
  internal abstract class StorageHandler
  {
    /// <summary>
    /// Shared default for new handlers' TempFolder; assigning null restores the system temporary
    /// path rather than storing null.
    /// </summary>
    public static Xceed.FileSystem.AbstractFolder DefaultTempFolder
    {
      get
      {
        return (mg_defaultTempFolder);
      }
      set
      {
        if (value == null)
          mg_defaultTempFolder = new Xceed.FileSystem.DiskFolder(System.IO.Path.GetTempPath());
        else
          mg_defaultTempFolder = value;
      }
    }
    private static Xceed.FileSystem.AbstractFolder mg_defaultTempFolder = new Xceed.FileSystem.DiskFolder(System.IO.Path.GetTempPath());

    /// <summary>
    /// The main file is what Refresh opens, reads and measures to decide whether a reload is
    /// needed.
    /// </summary>
    protected StorageHandler( AbstractFile mainFile )
    {
      if (mainFile == null)
        throw new ArgumentNullException("mainFile");

      m_mainFile = mainFile;
    }
    public AbstractFile MainFile
    {
      get
      {
        return (m_mainFile);
      }
      set
      {
        m_mainFile = value;
      }
    }
    /// <summary>
    /// Null until a Refresh reaches its reload branch, and set back to null by ResetContents.
    /// </summary>
    public Storage MainStorage
    {
      get
      {
        return (m_mainStorage);
      }
    }
    /// <summary>
    /// Lets a format wrap the raw file stream; Refresh calls it with writing false before reading
    /// items.
    /// </summary>
    public abstract System.IO.Stream CreateNewStorageStream( Xceed.FileSystem.FileSystemEventsSession session, ISpannedStorage storage, System.IO.Stream innerStream, bool writing );
    /// <summary>
    /// Backs the temp files made by CreateNewStorage and CreateNewPrefixStorage; null falls back to
    /// the shared default as it is at that moment, so later changes to the default do not reach
    /// this handler.
    /// </summary>
    public Xceed.FileSystem.AbstractFolder TempFolder
    {
      get
      {
        return (m_tempFolder);
      }
      set
      {
        if (value == null)
          m_tempFolder = mg_defaultTempFolder;
        else
          m_tempFolder = value;
      }
    }
    /// <summary>
    /// Values come in key order under the ordinal ignore-case comparer, and include the root
    /// handler.
    /// </summary>
    public IList<StorageItemHandler> ItemHandlers
    {
      get
      {
        return (m_itemHandlers.Values);
      }
    }
    public abstract uint LastDiskNumber
    {
      get;
    }
    public abstract bool CanSplit
    {
      get;
    }
    public abstract ulong SplitSize
    {
      get;
      set;
    }
    public abstract bool AllowSpanning
    {
      get;
      set;
    }
    public abstract bool IsSplittingOrSpanning
    {
      get;
      set;
    }
    public abstract bool IsSplitOrSpanned
    {
      get;
      set;
    }
    
    /// <summary>
    /// Registers a handler for an item read from storage. A name already present is replaced,
    /// skipped or renamed according to OnDuplicateItem, and a folder matching a file key, or a file
    /// matching a folder key, is treated as a clash too. After insertion the parent folder handler
    /// is fetched or created and receives the new child.
    /// </summary>
    public virtual void AddItem( StorageItem item )
    {
      StorageItemHandler newItemHandler = CreateItemHandler(item);
      string newItemKey = newItemHandler.FullName;

      // Searches if the item already exists in the archive.
      if (m_itemHandlers.ContainsKey(newItemKey))
      {
        // Item with this name already exists in the root handler.

        // If the new item handler is not alive nor existing, bails out.
        if (!newItemHandler.Persistent)
          return;

        // Reached only when the new handler is persistent; a non-persistent existing handler is
        // replaced without asking.
        StorageItemHandler existingItemHandler = m_itemHandlers[newItemKey];

        if (existingItemHandler.Persistent)
        { // if the item handler is alive or existing, the duplicate situation is real
          // Passing false makes OnDuplicateItem rename the new handler rather than the existing
          // one; Rename then restarts AddItem with the same item, which can recurse if the new
          // name clashes again.
          DuplicateItemAction action = OnDuplicateItem(existingItemHandler, newItemHandler, false);

          switch (action)
          {
          case DuplicateItemAction.Replace:
            break;
          case DuplicateItemAction.Skip:
            return;
          case DuplicateItemAction.Rename:
            AddItem(item);
            return;
          default:
            throw new FileSystemInternalException("Unknown DuplicateItemAction value.");
          }
        }

        // Replace path: the old handler leaves the map and hands its children to the new handler,
        // so entries below a replaced folder stay reachable.
        m_itemHandlers.Remove(newItemKey);
        newItemHandler.ReplaceChildren(existingItemHandler);
      }
      else
      {
        // Item with this name doesn't exist in the root handler.
        if (newItemHandler.IsFolder == true)
        {
          // We're adding a folder : check if a file with the same name already exists in
          // the root handler.
          string fileKeyFound = newItemKey.Substring(0, newItemKey.Length - 1);

          // Folder keys end with the separator; dropping the last character gives the key a
          // same-named file would have, so a folder key for dir plus separator is checked against
          // the file key dir.
          if (m_itemHandlers.ContainsKey(fileKeyFound))
          {
            StorageItemHandler fileHandlerFound = m_itemHandlers[fileKeyFound];

            if (fileHandlerFound.Persistent == true)
            {
              // Passing true makes OnDuplicateItem move the existing file to a unique name so the
              // folder keeps its own name; Replace is treated as an internal error on this path.
              DuplicateItemAction action = OnDuplicateItem(fileHandlerFound, newItemHandler, true);

              switch (action)
              {
              case DuplicateItemAction.Rename:  // the existing file has been given a new name

                break;
              case DuplicateItemAction.Skip:
                return;
              case DuplicateItemAction.Replace:
                throw new FileSystemInternalException("Invalid operation on duplicate item.");
              default:
                throw new FileSystemInternalException("Unknown DuplicateItemAction value.");
              }
            }
          }
        }
        else  // We're adding a file
        {
          // A file clashes with a folder whose key is the file key plus the separator.
          string folderKey = newItemKey + System.IO.Path.DirectorySeparatorChar;

          if (m_itemHandlers.ContainsKey(folderKey))
          {
            // there's already a folder with the same name
            StorageItemHandler folderHandlerFound = m_itemHandlers[folderKey];
            if (folderHandlerFound.Persistent == true)
            {
              // On Rename the new file gets a unique name and AddItem restarts; on Replace the
              // file is added beside the folder, whose handler stays under its own key.
              DuplicateItemAction action = OnDuplicateItem(folderHandlerFound, newItemHandler, false);

              switch (action)
              {
              case DuplicateItemAction.Replace:
                break;
              case DuplicateItemAction.Skip:
                return;
              case DuplicateItemAction.Rename:  // the new file has been given a new name
                AddItem(item);
                return;
              default:
                throw new FileSystemInternalException("Unknown DuplicateItemAction value.");
              }
            }
          }
        }
      }

      // Add throws on an existing key; every path reaching here either found no entry or removed
      // it at the replace step.
      m_itemHandlers.Add(newItemKey, newItemHandler);

      // Make sure the parent folder exists, creates it if it doesn't.
      StorageItemHandler parentHandler = GetItem(newItemHandler.ParentFullName, true);
      // The parent is fetched with exists true, and GetItem creates missing ancestors through its
      // own recursion until it reaches a name already in the map, such as the root added by
      // ResetContents.
      parentHandler.AddChild(newItemHandler);
    }

    /// <summary>
    /// Returns the handler for a name, creating it and, recursively, every missing ancestor, each
    /// linked to its parent and each given the same exists flag. The reference held around the
    /// lookup makes it throw during a rebuild, and releasing it can run Rebuild if it was the last
    /// reference and changes are pending.
    /// </summary>
    public virtual StorageItemHandler GetItem( string fullName, bool exists )
    {
      if (fullName == null)
        throw new ArgumentNullException("fullName");
      if (fullName.Length == 0)
        throw new ArgumentException("The fullName cannot be empty.", "fullName");

      AddReference();
      try
      {
        // Search if the item itself is present.
        if (m_itemHandlers.ContainsKey(fullName))
          return (m_itemHandlers[fullName]);

        // Create the handler.
        StorageItemHandler handler = CreateItemHandler(fullName, exists);
        m_itemHandlers.Add(fullName, handler);

        // Make sure the parent folder exists, creates it if it doesn't.
        StorageItemHandler parentHandler = GetItem(handler.ParentFullName, exists);
        parentHandler.AddChild(handler);

        return (handler);
      }
      finally
      {
        ReleaseReference();
      }
    }
    /// <summary>
    /// Needs a loaded main storage from Refresh; returns null when the storage has no first item,
    /// otherwise the handler for that item's name, created if needed.
    /// </summary>
    public StorageItemHandler GetFirstItem()
    {
      StorageItem itemStorage = m_mainStorage.FirstItem;
      if (itemStorage == null)
        return (null);

      StorageItemHandler firstItem = GetItem(itemStorage.FullName, false);

      return (firstItem);
    }
    /// <summary>
    /// Moves a handler to a new key. A handler at the target whose Exists is false is dropped,
    /// while one that exists makes the rename throw before the map changes.
    /// </summary>
    public virtual void RenameItem( StorageItemHandler itemHandler, string currentFullName, string newFullName )
    {
      if (m_itemHandlers.ContainsKey(newFullName))
      {
        StorageItemHandler duplicateItem = m_itemHandlers[newFullName];

        // if the duplicate item is itself "alive", we're going to have a problem...
        if (duplicateItem.Exists)
          throw new ItemAlreadyExistsException("The new filename already exists.", (FileSystemItem)null);

        m_itemHandlers.Remove(newFullName);
      }

      // Removing the current key does nothing if it is absent; the check above keeps the new key
      // free so Add does not throw.
      m_itemHandlers.Remove(currentFullName);

      m_itemHandlers.Add(newFullName, itemHandler);
    }

    public long ReferenceCount
    {
      get
      {
        return (m_references);
      }
    }
    /// <summary>
    /// Refuses new references while a rebuild runs; a nonzero count also keeps Refresh from
    /// reloading content that is in use.
    /// </summary>
    public virtual void AddReference()
    {
      lock (m_lock)
      {
        CheckRebuilding();
        ++m_references;
      }
    }
    /// <summary>
    /// Only marks pending changes; they are written by Rebuild when the reference count next drops
    /// to zero.
    /// </summary>
    public virtual void RequiresUpdate()
    {
      lock (m_lock)
      {
        m_modified = true;
      }
    }
    /// <summary>
    /// Uses an empty events session for callers that have none.
    /// </summary>
    public virtual void ReleaseReference()
    {
      FileSystemEventsSession session = FileSystemEvents.Empty.CreateSession(this, null);
      ReleaseReference(session);
    }
    /// <summary>
    /// Reaching zero finalizes the main storage and, if modified, flags the rebuild inside the
    /// lock, while the rebuild itself runs outside it. A release when the count is already zero is
    /// ignored.
    /// </summary>
    public virtual void ReleaseReference( FileSystemEventsSession session )
    {
      lock (m_lock)
      {
        if (m_references > 0)
        {
          if ((--m_references) == 0)
          {
            m_references = 0;
            m_mainStorage.FinalRelease();

            if (m_modified)
              m_rebuilding = true;
          }
        }
      }

      // While this flag is set, AddReference and therefore GetItem throw for every caller.
      if (m_rebuilding)
      {
        bool exception = false;
        try
        {
          Rebuild(session);
        }
        catch
        {
          exception = true;
          throw;
        }
        finally
        {
          // After a successful rebuild, the new size and write time are saved so the next Refresh
          // sees no change and does not reread the file.
          if (m_rebuilding && !exception)
          {
            if (m_mainFile.Exists == true)
              m_refreshedSize = m_mainFile.Size;
            else
              m_refreshedSize = 0;

            if (m_mainFile.HasLastWriteDateTime == true)
            {
              m_mainFile.Refresh();
              m_refreshedLastWriteDateTime = m_mainFile.LastWriteDateTime;
            }
          }

          // Both flags are cleared even on failure, so a failed rebuild is not retried on the next
          // release.
          lock (m_lock)
          {
            m_rebuilding = false;
            m_modified = false;
          }

          try
          {
            // After a failed rebuild the content is forcibly reloaded from the file, discarding
            // in-memory changes; errors from that reload are swallowed so the rebuild's exception
            // propagates.
            if (exception)
              Refresh(session, true);
          }
          catch { }
        }
      }
    }
    /// <summary>
    /// Both this and CreateNewPrefixStorage create a temp file in TempFolder and wrap it in a
    /// format storage.
    /// </summary>
    public virtual Storage CreateNewStorage()
    {
      AbstractFile file = TempFolder.CreateTempFile();
      return (CreateStorage(file));
    }
    protected abstract Storage CreateStorage( AbstractFile file );
    public virtual Storage CreateNewPrefixStorage()
    {
      AbstractFile file = TempFolder.CreateTempFile();
      return (CreateStorage(file));
    }
    protected abstract StorageItemHandler CreateItemHandler( StorageItem item );
    protected abstract StorageItemHandler CreateItemHandler( string fullName, bool exists );
    public virtual CommitFile CreateNewCommitFile( AbstractFile matchingFile, AbstractFolder alternateWorkingFolder )
    {
      return (new CommitFile(matchingFile, alternateWorkingFolder));
    }

    /// <summary>
    /// Ignores the session and disk number and commits to the storage's own file.
    /// </summary>
    public virtual CommitFile CreateNewCommitFile( Xceed.FileSystem.FileSystemEventsSession session, ISpannedStorage storage, uint diskNumber, AbstractFolder alternateWorkingFolder )
    {
      return (new CommitFile(storage.StorageFile, alternateWorkingFolder));
    }

    /// <summary>
    /// True only when neither the name as a file key nor the name plus separator as a folder key is
    /// taken; case is ignored, so A clashes with a.
    /// </summary>
    public virtual bool NewFileNameUnique( string fileName )
    {
      // checks if new file name matches a folder name
      if (m_itemHandlers.ContainsKey(fileName) == false)
      {
        if (m_itemHandlers.ContainsKey(fileName + System.IO.Path.DirectorySeparatorChar) == false)
          return (true);
      }

      return (false);
    }

    public void Refresh( FileSystemEventsSession session )
    {
      Refresh(session, false);
    }
    
    /// <summary>
    /// Reloads items from the main file only when no references are held and the file looks
    /// changed. With forceRefresh false, the size, and the last write time when available, are
    /// compared with the values saved at the last load or rebuild.
    /// </summary>
    public virtual void Refresh( FileSystemEventsSession session, bool forceRefresh )
    {
      // If the handler is modified, don't refresh the content.
      lock (m_lock)
      {
        // Held references mean callers are working on the loaded handlers, so these are kept even
        // if the file changed.
        if (m_references > 0)
        {
          // Assume the content is ok to use...
          return;
        }
      }

      // Make a decision whether to reload the storage or not.
      bool needToRefresh = m_refreshedSize != 0 ? true : forceRefresh;
      // Default when the file is missing or its check throws: reload unless the saved size is 0,
      // so an archive that was empty and is still absent keeps its handlers; forceRefresh always
      // reloads.
      try
      {
        if (m_mainFile.Exists == true)
        {
          m_mainFile.Refresh();
          if (forceRefresh == false)
          {
            // If we are allowed to refresh, i.e. content is available, test if there are changes in the file.
            if (m_mainFile.HasLastWriteDateTime == true)
              needToRefresh = (m_refreshedLastWriteDateTime != m_mainFile.LastWriteDateTime || m_refreshedSize != m_mainFile.Size);
            else  // can't rely on the last modified time.
              needToRefresh = (m_refreshedSize != m_mainFile.Size);
          }
        }
      }
      catch
      {
        // Ignore the error.
      }

      // Refresh the storage...
      try
      {
        if (needToRefresh == true)
        {
          // Leaves only the root handler before a fresh storage is created over the main file.
          ResetContents();

          m_mainStorage = CreateStorage(m_mainFile);

          // Read all the items...
          Stream source = null;
          FileShare share = FileShare.Read;
          // Missing or zero-length files are not opened and end up as an empty archive with saved
          // size 0.
          if (m_mainFile.Exists == true && m_mainFile.Size != 0)
          {
            try
            {
              // Tries a shared read first; if that share mode is unsupported, it retries with an
              // exclusive open, and if that also fails it proceeds as if the file were empty.
              source = m_mainFile.OpenRead(share);
            }
            catch (FileSystemNotSupportedException)
            {
              try
              {
                // Try to exclusively open the item...
                share = FileShare.None;
                source = m_mainFile.OpenRead(share);
              }
              catch
              {
                // Can't open stream directly...
              }
            }
          }

          if (source == null)
          {
            m_refreshedSize = 0;

            if (m_mainFile.HasLastWriteDateTime == true)
              m_refreshedLastWriteDateTime = m_mainFile.LastWriteDateTime;

            return;
          }
          else
          {
            // Wrapping order: format stream first, then the derived-class hook, then the seek
            // adapter around the final stream.
            source = CreateNewStorageStream(session, m_mainStorage, source, false);
            source = OnPreparingRefreshStream(session, share, source);
            if (source.CanSeek == false)
              source = new Xceed.Utils.Streams.ForwardSeekableStream(source);

            try
            {
              m_mainStorage.ReadItems(session, source);

              // Size and write time are saved only after a complete read of all items.
              m_refreshedSize = m_mainFile.Size;

              if (m_mainFile.HasLastWriteDateTime == true)
                m_refreshedLastWriteDateTime = m_mainFile.LastWriteDateTime;
            }
            finally
            {
              source.Close();
            }
          }
        }
      }
      catch (IOException ex)
      {
        // IO failures while reading are reported as FileSystemIOException for the main file; other
        // exceptions pass through unchanged.
        throw new FileSystemIOException(m_mainFile, ex);
      }
    }

    /// <summary>
    /// The token holds the same lock as AddReference and Refresh until disposed, and it must be
    /// disposed on the thread that created it, because Monitor.Exit requires the owning thread.
    /// </summary>
    public System.IDisposable AcquireLockToken()
    {
      return (new LockToken(m_lock));
    }
    private class LockToken : IDisposable
    {
      public LockToken( object locked )
      {
        if (locked == null)
          throw new ArgumentNullException("locked");

        m_lock = locked;
        Monitor.Enter(locked);
      }
      void IDisposable.Dispose()
      {
        Monitor.Exit(m_lock);
      }

      private object m_lock;
    }
    private object m_lock = new object();
    /// <summary>
    /// MaxValue and -1 match no real file, so the first Refresh always reloads.
    /// </summary>
    private DateTime m_refreshedLastWriteDateTime = DateTime.MaxValue;
    private long m_refreshedSize = -1;

    /// <summary>
    /// Reloads only when no one holds a reference, then takes one; pair it with EndUpdate, whose
    /// release may run Rebuild.
    /// </summary>
    public void BeginUpdate( Xceed.FileSystem.FileSystemEventsSession session )
    {
      bool needToRefresh = false;
      lock (m_lock)
        needToRefresh = (m_references == 0);

      if (needToRefresh)
        Refresh(session);

      AddReference();
    }
    public void EndUpdate( Xceed.FileSystem.FileSystemEventsSession session )
    {
      ReleaseReference(session);
    }

    /// <summary>
    /// Leaves the map holding only a new root handler, which ends parent lookups; overrides reset
    /// their own state before calling this.
    /// </summary>
    protected virtual void ResetContents()
    {
      m_mainStorage = null;
      m_itemHandlers.Clear();

      StorageItemHandler handler = CreateRootItemHandler();
      m_itemHandlers.Add(handler.FullName, handler);
    }
    protected virtual void Rebuild()
    {
      Rebuild(null);
    }
    /// <summary>
    /// Writes the pending changes through the main storage; slave storages are cleaned up even if
    /// Update throws.
    /// </summary>
    protected virtual void Rebuild( Xceed.FileSystem.FileSystemEventsSession session )
    {
      // Commit the storage modifications...
      try
      {
        m_mainStorage.Update(session);
      }
      finally
      {
        m_mainStorage.CleanUpSlaveStorages();
      }
    }
    /// <summary>
    /// Throws while m_rebuilding is set, so no reference can be taken during the storage update.
    /// </summary>
    protected void CheckRebuilding()
    {
      lock (m_lock)
      {
        if (m_rebuilding == true)
          throw new FileSystemInternalException("Cannot read archive while it's being updated.", m_mainFile);
      }
    }
    protected abstract StorageItemHandler CreateRootItemHandler();
    /// <summary>
    /// Default duplicate policy. Two folders merge through Replace. With replaceExisting true, the
    /// existing item is renamed to its next unique name in both its parent and the map; otherwise
    /// the new handler is renamed, taking the existing handler's next unique name when the new one
    /// is a folder.
    /// </summary>
    protected virtual DuplicateItemAction OnDuplicateItem( StorageItemHandler existingItemHandler, StorageItemHandler newItemHandler, bool replaceExisting )
    {
      // If both result in folders, we don't need to show this to the user.
      if (existingItemHandler.IsFolder == true && newItemHandler.IsFolder == true)
        return DuplicateItemAction.Replace;

      if (replaceExisting == true)
      {
        // Rename the item to be replaced...
        string currentKey = existingItemHandler.FullName;
        // The old key is captured before ForceFullName changes FullName, and both the parent's
        // child list and the map are rekeyed from it.
        existingItemHandler.ForceFullName(existingItemHandler.GetNextUniqueFullName());

        StorageItemHandler parentHandler = GetItem(existingItemHandler.ParentFullName, false);
        parentHandler.RenameChild(existingItemHandler, currentKey, existingItemHandler.FullName);
        RenameItem(existingItemHandler, currentKey, existingItemHandler.FullName);

        return (DuplicateItemAction.Rename);
      }
      else
      {
        string nextUniqueFullName = string.Empty;

        // Rename the new item...
        if (newItemHandler.IsFolder == true)
          nextUniqueFullName = existingItemHandler.GetNextUniqueFullName();
        else
          nextUniqueFullName = newItemHandler.GetNextUniqueFullName();

        newItemHandler.ForceFullName(nextUniqueFullName);

        return (DuplicateItemAction.Rename);
      }
    }
    protected virtual Stream OnPreparingRefreshStream( Xceed.FileSystem.FileSystemEventsSession session, FileShare share, Stream stream )
    {
      // Let the derived classes used that event to do stream-specific operations.
      return (stream);
    }

    private AbstractFile m_mainFile;
    private Storage m_mainStorage;
    private AbstractFolder m_tempFolder = mg_defaultTempFolder;

    /// <summary>
    /// Full names compared ordinally ignoring case, so names that differ only in case collide;
    /// folder keys end with the directory separator.
    /// </summary>
    private SortedList<string, StorageItemHandler> m_itemHandlers = new SortedList<string, StorageItemHandler>(StringComparer.OrdinalIgnoreCase);

    // Indicates that we are currently rebuilding the file on the mainDisk
    private long m_references = 0;
    /// <summary>
    /// Set by RequiresUpdate, and checked at the last release to decide whether Rebuild runs.
    /// </summary>
    private bool m_modified = false;
    /// <summary>
    /// True from the last release of a modified handler until its rebuild finishes; AddReference
    /// throws meanwhile.
    /// </summary>
    private bool m_rebuilding = false;
  }
}
