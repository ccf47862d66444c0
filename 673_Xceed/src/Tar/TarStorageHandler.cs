/*
 * Tar-specific storage handler plus a process-wide cache that hands out one handler per tar file.
 * The cache holds handlers only through weak references, so a handler no longer used elsewhere can
 * be collected and is recreated on the next request. Every handler returned is refreshed first.
 * Tar archives are never split or spanned, so the spanning members report fixed values and their
 * setters throw. The factory methods supply the tar storage and item handler types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;

using Xceed.FileSystem;
using Xceed.Utils.Storage;

namespace Xceed.Tar
{
  internal class TarStorageHandler : StorageHandler
  {
    /// <summary>
    /// Lookups use the AbstractFile's equality and hash code; all access goes through the
    /// dictionary's SyncRoot lock.
    /// </summary>
    private static HybridDictionary mg_tarHandlers = new HybridDictionary(); //<AbstractFile, WeakReference>
    /// <summary>
    /// Entry count left by the last sweep of dead entries; see the threshold in GetStorageHandler.
    /// </summary>
    private static long mg_lastCleanupCount = 0;
    private static bool mg_ignoreEndingHeaders = false;

    #region Public Properties

    public static TarStorageHandler GetStorageHandler( FileSystemEventsSession session, AbstractFile tarFile )
    {
      if( tarFile == null )
        throw new System.ArgumentNullException( "tarFile" );

      TarStorageHandler storageHandler = null;
      lock( mg_tarHandlers.SyncRoot )
      {
        // A missing or collected weak reference drops the stale entry so a fresh handler takes its
        // place.
        if( mg_tarHandlers.Contains( tarFile ) == true )
        {
          WeakReference wr = mg_tarHandlers[tarFile] as WeakReference;
          if( wr == null )
          {
            mg_tarHandlers.Remove( tarFile );
          }
          else
          {
            storageHandler = wr.Target as TarStorageHandler;
            if( storageHandler == null )
              mg_tarHandlers.Remove( tarFile );
          }
        }

        if( storageHandler == null ) //Create or re-create a new one
        {
          // Sweeps only when the cache has grown by more than 50 since the last sweep: after a
          // sweep that left 10 entries, the next runs once the count reaches 61.
          if( mg_lastCleanupCount + 50 < mg_tarHandlers.Count )
            CleanStorageHandlers();

          storageHandler = new TarStorageHandler( session, tarFile );
          mg_tarHandlers.Add( tarFile, new WeakReference( storageHandler ) );
        }
      }

      // Refresh runs outside the lock on both new and cached handlers, and returns at once while
      // the handler holds references.
      storageHandler.Refresh( session );
      return storageHandler;
    }

    /// <summary>
    /// Must run under the SyncRoot lock. Dead keys are gathered first because the dictionary cannot
    /// be changed while its keys are being enumerated.
    /// </summary>
    private static void CleanStorageHandlers()
    {
      ArrayList deadEntries = new ArrayList( mg_tarHandlers.Count );
      foreach( AbstractFile file in mg_tarHandlers.Keys )
      {
        WeakReference wr = mg_tarHandlers[file] as WeakReference;
        if( wr.IsAlive == false )
          deadEntries.Add( file );
      }

      foreach( AbstractFile file in deadEntries )
      {
        mg_tarHandlers.Remove( file );
      }

      mg_lastCleanupCount = mg_tarHandlers.Count;
    }

    public static void ClearStorageHandlers()
    {
      lock( mg_tarHandlers.SyncRoot )
      {
        mg_tarHandlers.Clear();
      }
    }

    /// <summary>
    /// Size of a tar record in bytes, as set by the tar format.
    /// </summary>
    public static int BlockSize
    {
      get
      {
        return 512;
      }
    }

    #endregion Public Properties

    #region Constructor
    protected TarStorageHandler( FileSystemEventsSession session, AbstractFile tarFile )
      : base( tarFile )
    {
    }
    #endregion

    #region Spanning section

    public override uint LastDiskNumber // A Tar archive is not spanable
    {
      get
      {
        return 0;
      }
    }

    public override bool CanSplit // A Tar archive file are not spanable
    {
      get
      {
        return false;
      }
    }

    public override ulong SplitSize
    {
      get
      {
        return 0;
      }

      set
      {
        throw new System.NotSupportedException();
      }
    }

    //Spanning
    public override bool AllowSpanning
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotSupportedException();
      }
    }

    public override bool IsSplittingOrSpanning
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotSupportedException();
      }
    }

    public override bool IsSplitOrSpanned
    {
      get
      {
        return false;
      }

      set
      {
        throw new System.NotSupportedException();
      }
    }

    #endregion


    #region TarStorageHandler members

    /// <summary>
    /// An unknown name gets a new handler, linked into the tree with any missing parents, rather
    /// than a lookup failure.
    /// </summary>
    public TarStorageItemHandlerToken GetItemToken( string fullName )
    {
      return new TarStorageItemHandlerToken( this.GetItem( fullName, false ) as TarStorageItemHandler );
    }

    #endregion

    #region StorageHandler members

    protected override Storage CreateStorage( AbstractFile file )
    {
      return new TarStorage( this, file );
    }


    protected override StorageItemHandler CreateItemHandler( StorageItem item )
    {
      return new TarStorageItemHandler( this, item as TarStorageItem );
    }

    protected override StorageItemHandler CreateItemHandler( string fullName, bool exists )
    {
      return new TarStorageItemHandler( this, fullName, exists );
    }

    protected override StorageItemHandler CreateRootItemHandler()
    {
      return new TarStorageItemHandler( this );
    }

    #endregion

    #region Spanned / Splitted section
    /// <summary>
    /// No spanning layer is needed, so the file stream is used as is.
    /// </summary>
    public override Stream CreateNewStorageStream( FileSystemEventsSession session, ISpannedStorage storage, Stream innerStream, bool writing )
    {
      return innerStream;
    }
    #endregion

    /// <summary>
    /// Static, so one setting applies to every tar handler in the process; it is read and written
    /// without a lock.
    /// </summary>
    internal static bool IgnoreEndingHeaders
    {
      get
      {
        return mg_ignoreEndingHeaders;
      }
      set
      {
        mg_ignoreEndingHeaders = value;
      }
    }
  }
}
