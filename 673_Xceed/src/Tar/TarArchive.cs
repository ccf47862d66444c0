/*
 * Presents a tar file as the root folder of its tarred hierarchy and forwards archive settings to
 * the storage handler layer. Static properties change defaults on StorageHandler and
 * TarStorageHandler that every archive shares, while instance properties act only on this
 * archive's own handler. BeginUpdate and EndUpdate delegate to that handler to group changes;
 * their events overloads first wrap the call in a session created for this archive.
 */
using System;

using Xceed.FileSystem;
using Xceed.Utils.Exceptions;
using Xceed.Utils.Storage;

namespace Xceed.Tar
{
  public partial class TarArchive : TarredFolder, IBatchUpdateable
  {
    #region Constructors

    public TarArchive( AbstractFile tarFile )
      : this( FileSystemEvents.Empty, null, tarFile )
    {
    }

    #endregion

    #region Public Properties
    
    public static AbstractFolder DefaultTempFolder
    {
      get
      {
        return StorageHandler.DefaultTempFolder;
      }
      set
      {
        StorageHandler.DefaultTempFolder = value;
      }
    }

    public static bool IgnoreEndingHeaders
    {
      get
      {
        return TarStorageHandler.IgnoreEndingHeaders;
      }
      set
      {
        TarStorageHandler.IgnoreEndingHeaders = value;
      }
    }

    public AbstractFolder TempFolder
    {
      get
      {
        return TarHandler.TempFolder;
      }
      set
      {
        TarHandler.TempFolder = value;
      }
    }

    /// <summary>
    /// This is the handler's reference count, which TarredFolder.ListCopyTo raises for the length
    /// of a copy and lowers afterwards.
    /// </summary>
    public long PendingActionCount
    {
      get
      {
        return TarHandler.ReferenceCount;
      }
    }

    #endregion

    /// <summary>
    /// Clears the handlers that TarStorageHandler keeps; folders that already hold a handler keep
    /// their reference to it.
    /// </summary>
    public static void ClearCachedTarHandlers()
    {
      TarStorageHandler.ClearStorageHandlers();
    }

    #region IBatchUpdater

    protected override IBatchUpdateable BatchUpdateable
    {
      get
      {
        return this;
      }
    }

    public void BeginUpdate()
    {
      TarHandler.BeginUpdate( null );
    }

    public void BeginUpdate( FileSystemEvents events, object userData )
    {
      // The check runs before the handler is touched, so a null events argument leaves the update
      // state unchanged.
      if( events == null )
        throw new ArgumentNullException( "events" );

      TarHandler.BeginUpdate( events.CreateSession( this, userData ) );
    }

    public void EndUpdate()
    {
      TarHandler.EndUpdate( null );
    }

    public void EndUpdate( FileSystemEvents events, object userData )
    {
      if( events == null )
        throw new ArgumentNullException( "events" );

      TarHandler.EndUpdate( events.CreateSession( this, userData ) );
    }

    #endregion
  }
}
