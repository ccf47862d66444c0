using System;
using System.IO;
using System.Collections;
using Xceed.Compression;
using Xceed.FileSystem;

namespace Xceed.GZip
{
  /// <summary>
  /// Keeps one storage handler per archive file so that every caller sees the same set of entries
  /// and shares the same reference count.
  /// </summary>
  internal class GZipStorageHandler : Xceed.Utils.Storage.StorageHandler
  {
    public static bool AllowMultipleFiles
    {
      get
      {
        return (mg_allowMultipleFiles);
      }
      set
      {
        mg_allowMultipleFiles = value;
      }
    }
    /// <summary>
    /// Returns the live handler registered for this file, or creates and registers a new one, and
    /// refreshes it before returning it, so a caller always sees the current contents on disk.
    /// </summary>
    public static GZipStorageHandler GetStorageHandler( FileSystemEventsSession session, AbstractFile gzipFile )
    {
      if (gzipFile == null)
        throw new ArgumentNullException("zipFile");

      GZipStorageHandler handler = null;

      // The lookup, the cleanup and the insert all run under one lock, so two threads cannot both
      // create a handler for the same file.
      lock (mg_handlers.SyncRoot)
      {
        if (mg_handlers.Contains(gzipFile))
        {
          System.WeakReference weakRef = mg_handlers[gzipFile] as System.WeakReference;

          if (weakRef == null)
          {
            mg_handlers.Remove(gzipFile);
          }
          else
          {
            // The registry holds only weak references, which means a handler that nobody uses can
            // be collected; a dead entry is dropped here and replaced with a new handler.
            handler = weakRef.Target as GZipStorageHandler;
            if (handler == null)
              mg_handlers.Remove(gzipFile);
          }
        }

        if (handler == null)
        {
          // The registry is swept only after it has grown by more than 50 entries since the last
          // sweep. For example, if the last sweep left 10 entries, the next sweep happens once the
          // count reaches 61.
          if (mg_lastCleanupCount + CLEANUP_TOLERANCE < mg_handlers.Count)
            CleanStorageHandlers();

          // Creates a new storage handler.
          handler = new GZipStorageHandler(session, gzipFile);
          mg_handlers.Add(gzipFile, new System.WeakReference(handler));
        }
      }

      // The refresh runs outside the registry lock, so a slow reload of one archive never blocks
      // lookups for other archives.
      handler.Refresh(session);

      return (handler);
    }

    /// <summary>
    /// Removes entries whose handlers have been collected. The caller must hold the registry lock.
    /// </summary>
    private static void CleanStorageHandlers()
    {
      // Retrieves all files we have handlers for.
      ArrayList toBeRemoved = new ArrayList(mg_handlers.Count);
      foreach (AbstractFile file in mg_handlers.Keys)
      {
        System.WeakReference weakRef = mg_handlers[file] as System.WeakReference;
        if (!weakRef.IsAlive)
          toBeRemoved.Add(file);
      }

      // Removes all dead handlers.
      foreach (AbstractFile file in toBeRemoved)
        mg_handlers.Remove(file);

      // Records the count after the sweep, which becomes the baseline for the next tolerance
      // check.
      mg_lastCleanupCount = mg_handlers.Count;
    }

    private static long mg_lastCleanupCount;
    private static bool mg_allowMultipleFiles;
    private static System.Collections.Specialized.HybridDictionary mg_handlers = new System.Collections.Specialized.HybridDictionary();

    private const long CLEANUP_TOLERANCE = 50;

    private GZipStorageHandler( FileSystemEventsSession session, AbstractFile gzipFile )
      : base(gzipFile)
    {                   
    }

    public override uint LastDiskNumber
    {
      get
      {
        return 0;
      }
    }

    public override bool CanSplit
    {
      get
      {
        // GZip files cannot be split into disks.
        return false;
      }
    }

    public override ulong SplitSize
    {
      get
      {
        // GZip files cannot be split into disks.
        return 0;
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public override bool AllowSpanning
    {
      get
      {
        // GZip files cannot be spanned over several disks, the volume must be large enough to hold the entire file.
        return false;
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public override bool IsSplittingOrSpanning
    {
      get
      {
        // GZip files cannot be spanned or splitted over several disks.
        return false;
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public override bool IsSplitOrSpanned
    {
      get
      {
        // GZip files cannot be spanned or splitted over several disks.
        return false;
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public Xceed.Utils.Storage.StorageItemHandler GetFirstItem( bool create )
    {
      Xceed.Utils.Storage.StorageItemHandler fileItem = GetFirstItem();
      if (fileItem == null)
      {
        if (create)
        {
          // With create set, an empty archive gets its one entry under a name generated from the
          // archive's own name.
          fileItem = GetItem(CreateFilename(), false);
        }
      }

      return (fileItem);
    }

    public GZipStorageItemHandlerToken GetItemToken( string fullName )
    {
      return (new GZipStorageItemHandlerToken(GetItem(fullName, false) as GZipStorageItemHandler));
    }
    public GZipStorageItemHandlerToken GetFirstItemToken( bool create )
    {
      GZipStorageItemHandler firstItem = GetFirstItem(create) as GZipStorageItemHandler;
      if (firstItem == null)
        return null;

      return (new GZipStorageItemHandlerToken(firstItem));
    }
    public GZipStorageItemHandlerToken GetRootItemToken()
    {
      // The root item is keyed by a lone directory separator.
      return (new GZipStorageItemHandlerToken(GetItem(System.IO.Path.DirectorySeparatorChar + "", false) as GZipStorageItemHandler));
    }
    
    protected override Xceed.Utils.Storage.Storage CreateStorage( Xceed.FileSystem.AbstractFile file )
    {
      return (new GZipStorage(this, file));
    }
    protected override Xceed.Utils.Storage.StorageItemHandler CreateItemHandler( Xceed.Utils.Storage.StorageItem item )
    {
      // Sets the item's FullName here, since the storage cannot pre-generate the filenames.
      if (item.FullName.Length == 0)
      {
        // Entries read from the archive may have no name of their own, so they receive a generated
        // name before the handler is built; the handler's key depends on FullName.
        item.FullName = CreateFilename();
      }

      return (new GZipStorageItemHandler(this, item as GZipStorageItem));
    }
    protected override Xceed.Utils.Storage.StorageItemHandler CreateItemHandler( string fullName, bool exists )
    {
      return (new GZipStorageItemHandler(this, fullName, exists));
    }
    protected override Xceed.Utils.Storage.StorageItemHandler CreateRootItemHandler()
    {
      return (new GZipStorageItemHandler(this));
    }

    public override System.IO.Stream CreateNewStorageStream( Xceed.FileSystem.FileSystemEventsSession session, Xceed.Utils.Storage.ISpannedStorage storage, System.IO.Stream innerStream, bool writing )
    {
      // GZip files cannot be split or spanned, no need to wrap the stream.
      return innerStream;
    }

    protected override void ResetContents()
    {
      // Generated names start again from the base name after every reload, so a reread archive
      // gives its entries the same names as before.
      m_nonameIndex = 0;
      base.ResetContents();
    }

    /// <summary>
    /// The first call returns the rooted archive name without its extension, for example "\data"
    /// for "data.gz", or "\backup.tar" for "backup.tgz". Later calls append a counter to that base,
    /// giving "\data.2", then "\data.3". The first call also fixes the base name until the next
    /// reset.
    /// </summary>
    private string CreateFilename()
    {
      // GZip stores the filename in the header, at write time.
      // Creates a good candidate for the next filename.
      if (m_nonameIndex++ == 0)
      {
        // Base name is the main file's name, rooted and without its extension.
        m_baseFilename = System.IO.Path.DirectorySeparatorChar + System.IO.Path.GetFileNameWithoutExtension(MainFile.Name);
        if (System.IO.Path.GetExtension(MainFile.Name).ToLower() == ".tgz")
          m_baseFilename = m_baseFilename + ".tar";

        return (m_baseFilename);
      }
      else
      {
        return (m_baseFilename + "." + m_nonameIndex.ToString());
      }
    }
    

    private string m_baseFilename = string.Empty;
    private int m_nonameIndex = 0;
  }
}
