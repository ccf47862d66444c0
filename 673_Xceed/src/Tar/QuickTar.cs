/*
 * Runs whole tar jobs in one call against a plain or GZip-compressed tar file on disk: adding
 * files, extracting, removing entries and listing contents. Each working overload takes a static
 * lock, checks the QuickTar license and validates its arguments. It then builds the tar file
 * object, wrapped for GZip when asked, and passes the work to a TarArchive or to StreamingTar.
 * Caller callbacks and their userParams are stored as user data on the shared QuickTarCompression
 * and read back by the static event handlers. The item handler also passes the caller's abort flag
 * to the shared MultipleItemListFolder. A FileSystemException from the work is rethrown wrapped in
 * a QuickTarException.
 */
using System;
using System.Collections.Generic;
using Xceed.FileSystem;
using Xceed.GZip;
using Xceed.Tar.Streaming;
using Xceed.FileSystem.Quick;

namespace Xceed.Tar
{
  public static class QuickTar
  {
    #region Delegate for callbacks

    /// <summary>
    /// Implement this delegate in your application for the byte progression callback method.
    /// </summary>
    public delegate void ByteProgressionCallback(
      string currentItemName,
      long currentItemBytesProcessed,
      long currentItemTotalBytes,
      byte currentItemPercent,
      long allFilesBytesProcessed,
      long allFilesTotalBytes,
      byte allFilesPercent,
      object userParams);

    /// <summary>
    /// Implement this delegate in your application for the item progression callback method.
    /// </summary>
    public delegate void ItemProgressionCallback(
      string currentItemName,
      long itemsProcessed,
      long totalItemsCount,
      byte totalItemsPercent,
      ref bool abort,
      object userParams);

    #endregion

    // Needed in the event handlers for abort information.
    static private MultipleItemListFolder mg_multipleItemListFolder = null;
    /// <summary>
    /// Shared static state: callbacks and the abort target are per call, so QuickTar calls
    /// that use them are run one at a time under mg_syncRoot.
    /// </summary>
    static QuickTarCompression mg_quickTarCompression = new QuickTarCompression();
    /// <summary>
    /// Every overload that does work locks this object, and the shorter overloads all forward into
    /// those, so the static user data and folder field are used by one call at a time.
    /// </summary>
    static private readonly object mg_syncRoot = new object();

    #region Public methods

    public static void Tar( string tarFileName, params string[] filesToTar )
    {
      // Passes compressTar as false; the next overload then sets replace, recursive and
      // preservePaths to true.
      QuickTar.Tar( tarFileName, false, filesToTar );
    }

    public static void Tar( string tarFileName, bool compressTar, params string[] filesToTar )
    {
      // Defaults to replacing existing entries, recursing into folders and keeping paths.
      QuickTar.Tar( tarFileName, true, true, true, compressTar, filesToTar );
    }

    public static void Tar( string tarFileName, bool replaceExistingFiles, bool recursive, bool preservePaths, params string[] filesToTar )
    {
      QuickTar.Tar( tarFileName, replaceExistingFiles, recursive, preservePaths, false, null, null, null, filesToTar );
    }

    public static void Tar( string tarFileName, bool replaceExistingFiles, bool recursive, bool preservePaths, bool compressTar, params string[] filesToTar )
    {
      QuickTar.Tar( tarFileName, replaceExistingFiles, recursive, preservePaths, compressTar, null, null, null, filesToTar );
    }

    public static void Tar( string tarFileName, bool replaceExistingFiles, bool recursive, bool preservePaths, ByteProgressionCallback byteProgressionCallback, ItemProgressionCallback itemProgressionCallback, object userParams, params string[] filesToTar )
    {
      QuickTar.Tar( tarFileName, replaceExistingFiles, recursive, preservePaths, false, byteProgressionCallback, itemProgressionCallback, userParams, filesToTar );
    }

    /// <summary>
    /// The lock is taken before anything else, and the license check runs before the try. A license
    /// failure is therefore not wrapped, and argument exceptions pass through unchanged because
    /// only FileSystemException is caught.
    /// </summary>
    public static void Tar( string tarFileName, bool replaceExistingFiles, bool recursive, bool preservePaths, bool compressTar, ByteProgressionCallback byteProgressionCallback, ItemProgressionCallback itemProgressionCallback, object userParams, params string[] filesToTar )
    {
      lock( mg_syncRoot )
      {
      Licenser.VerifyLicense( FeatureID.QuickTar );
      // Clears callback entries left by an earlier call before this call stores its own.
      mg_quickTarCompression.ResetUserData();
      try
      {
        if( tarFileName == null )
          throw new System.ArgumentNullException( "tarFileName" );
        if( tarFileName.Length == 0 )
          throw new System.ArgumentException( "The Tar file name cannot be empty.", "tarFileName" );

        if( filesToTar == null )
          throw new System.ArgumentNullException( "filesToTar" );

        if( filesToTar.Length == 0 )
          throw new System.ArgumentException( "You must specify at least one file to add to the archive.", "filesToTar" );

        FileSystemEvents events = new FileSystemEvents();
        if( byteProgressionCallback != null )
        {
          // OnByteProgression finds the delegate and userParams under the "ByteProgression" key,
          // so the key here and the one in the handler must match.
          events.ByteProgression += QuickTar.OnByteProgression;
          mg_quickTarCompression.AddUserData( "ByteProgression", new object [] { byteProgressionCallback, userParams } );
        }

        if( itemProgressionCallback != null )
        {
          // The item handler is stored under "ItemProgression" in the same way and is also the
          // path that carries the abort request.
          events.ItemProgression += QuickTar.OnItemProgression;
          mg_quickTarCompression.AddUserData( "ItemProgression", new object [] { itemProgressionCallback, userParams } );
        }

        AbstractFile tarAFile = null;
        if( compressTar )
        {
          // When compressTar is set, the tar data is written through a GZippedFile that wraps the
          // disk file.
          tarAFile = new GZippedFile( new DiskFile( tarFileName ) );
        }
        else
        {
          tarAFile = new DiskFile( tarFileName );
        }
        // The events object goes to the archive so its progress events reach the handlers attached
        // above.
        TarArchive tarArchive = new TarArchive( events, null, tarAFile );
        // All additions take place inside one AutoBatchUpdate scope on the archive, which ends
        // when the using block exits.
        using( new AutoBatchUpdate( (FileSystemItem)tarArchive ) )
        {
          // a Tar file cannot store itself, so take it out
          NameFilter nameFilter = new NameFilter( tarAFile.Name );
          // Wrapping the name filter in NotFilter drops any item named like the tar file. For
          // example, tarring a folder that holds backup.tar into backup.tar skips that file.
          NotFilter nameNotFilter = new NotFilter( nameFilter );
          // The requested paths are resolved into a list of items, with the same exclusion
          // applied.
          List<FileSystemItem> fileSystemItems = mg_quickTarCompression.CreateItemListFromPaths( tarArchive, true, filesToTar, recursive, nameNotFilter );
          // The folder is kept in the static field so OnItemProgression can set its
          // AbortCurrentOperation while CopyFilesTo runs.
          mg_multipleItemListFolder = new MultipleItemListFolder( fileSystemItems, preservePaths );
          // The exclusion filter is applied again during the copy, and recursive and
          // replaceExistingFiles decide how folders and existing entries are handled.
          mg_multipleItemListFolder.CopyFilesTo( events, null, tarArchive, recursive, replaceExistingFiles, nameNotFilter );
        }
      }
      catch( FileSystemException ex )
      {
        // The original FileSystemException is kept as the inner exception.
        throw new QuickTarException( "An error occurred while adding files to the tar file.", ex );
      }
      }
    }

    public static void Untar( string tarFileName, string destinationFolder, bool isTarCompressed, params string[] filesToUntar )
    {
      // Defaults to replacing files, recursing and keeping paths, with no callbacks.
      QuickTar.Untar( tarFileName, destinationFolder, true, true, true, isTarCompressed, null, null, null, filesToUntar );
    }

    public static void Untar( string tarFileName, string destinationFolder, bool replaceExistingFiles, bool recursive, bool preservePaths, bool isTarCompressed, params string[] filesToUntar )
    {
      QuickTar.Untar( tarFileName, destinationFolder, replaceExistingFiles, recursive, preservePaths, isTarCompressed, null, null, null, filesToUntar );
    }

    /// <summary>
    /// Extracts only the listed entries. Locking, the license check and the reset of callback data
    /// follow the same order as in Tar.
    /// </summary>
    public static void Untar( string tarFileName, string destinationFolder, bool replaceExistingFiles, bool recursive, bool preservePaths, bool isTarCompressed, ByteProgressionCallback byteProgressionCallback, ItemProgressionCallback itemProgressionCallback, object userParams, params string[] filesToUntar )
    {
      lock( mg_syncRoot )
      {
      Licenser.VerifyLicense( FeatureID.QuickTar );
      mg_quickTarCompression.ResetUserData();
      try
      {
        if( tarFileName == null )
          throw new System.ArgumentNullException( "tarFileName" );
        if( tarFileName.Length == 0 )
          throw new System.ArgumentException( "The Tar file name cannot be empty.", "tarFileName" );

        if( destinationFolder == null )
          throw new System.ArgumentNullException( "destinationFolder" );

        if( destinationFolder.Length == 0 )
          throw new System.ArgumentException( "The destination folder path cannot be empty.", "destinationFolder" );

        // A null list and an empty list both raise ArgumentNullException.
        if( ( filesToUntar == null ) || ( filesToUntar.Length == 0 ) )
          throw new System.ArgumentNullException( "filesToUntar" );

        AbstractFile tarAFile = null;
        // if Untar is called, there really isn't a way to know if the specified file is compressed with the zlib fileheader.
        // We need to know this information to properly create the file object.
        if( isTarCompressed )
        {
          // For a compressed tar, the file is opened as a GZip archive. A missing or non-GZip file
          // is reported before any tar reading starts.
          GZipArchive gzipArchive = new GZipArchive( new DiskFile( tarFileName ) );
          if( gzipArchive.Exists == false )
            throw new System.ArgumentException( "The tar file does not exist or is not compressed.", "tarFileName" );

          AbstractFile[] gzipFiles = gzipArchive.GetFiles( true, "*" ); // should be only one element
          // The first file inside the GZip archive becomes the tar source that TarArchive reads.
          tarAFile = gzipFiles[ 0 ];
        }
        else
        {
          // An uncompressed tar is read directly from disk.
          tarAFile = new DiskFile( tarFileName );
        }

        // when an archive object is considered to exist, that mean the physical file exists, and is readable
        if( tarAFile.Exists == false )
          throw new System.ArgumentException( "The tar file does not exist.", "tarFileName" );
        else
        {
          FileSystemEvents events = new FileSystemEvents();
          if( byteProgressionCallback != null )
          {
            events.ByteProgression += QuickTar.OnByteProgression;
            mg_quickTarCompression.AddUserData( "ByteProgression", new object[] { byteProgressionCallback, userParams } );
          }

          if( itemProgressionCallback != null )
          {
            events.ItemProgression += QuickTar.OnItemProgression;
            mg_quickTarCompression.AddUserData( "ItemProgression", new object[] { itemProgressionCallback, userParams } );
          }

          TarArchive tarArchive = new TarArchive( events, null, tarAFile );
          using( new AutoBatchUpdate( (FileSystemItem)tarArchive ) )
          {
            // Extracted items are written into this disk folder.
            DiskFolder diskFolder = new DiskFolder( destinationFolder );
            // a Tar file cannot store itself, so take it out
            NameFilter nameFilter = new NameFilter( tarAFile.Name );
            NotFilter nameNotFilter = new NotFilter( nameFilter );
            // Passing false here, where Tar passes true, builds the item list from entries found
            // inside the archive. The name exclusion filters only that list.
            List<FileSystemItem> fileSystemItems = mg_quickTarCompression.CreateItemListFromPaths( tarArchive, false, filesToUntar, recursive, nameNotFilter );
            mg_multipleItemListFolder = new MultipleItemListFolder( fileSystemItems, preservePaths );
            // The copy to disk uses the "*.*" name filter, not the exclusion filter, which was
            // already applied to the list.
            mg_multipleItemListFolder.CopyFilesTo( events, null, diskFolder, recursive, replaceExistingFiles, "*.*" );
          }
        }
      }
      catch( FileSystemException ex )
      {
        throw new QuickTarException( "An error occurred while extracting files from the tar file.", ex );
      }
      }
    }

    /// <summary>
    /// Extracts the whole archive through StreamingTar rather than TarArchive. There is no file
    /// list, and no recursive or preservePaths choice.
    /// </summary>
    public static void Untar( string tarFileName, string destinationFolder, bool replaceExistingFiles, bool isTarCompressed, ByteProgressionCallback byteProgressionCallback, ItemProgressionCallback itemProgressionCallback, object userParams )
    {
      lock( mg_syncRoot )
      {
      Licenser.VerifyLicense( FeatureID.QuickTar );
      try
      {
        if( tarFileName == null )
          throw new System.ArgumentNullException( "tarFileName" );
        if( tarFileName.Length == 0 )
          throw new System.ArgumentException( "The Tar file name cannot be empty.", "tarFileName" );

        if( destinationFolder == null )
          throw new System.ArgumentNullException( "destinationFolder" );

        if( destinationFolder.Length == 0 )
          throw new System.ArgumentException( "The destination folder path cannot be empty.", "destinationFolder" );

        AbstractFile tarAFile = null;
        // if Untar is called, there really isn't a way to know if the specified file is compressed with the zlib fileheader.
        // We need to know this information to properly create the file object.
        if( isTarCompressed )
        {
          GZipArchive gzipArchive = new GZipArchive( new DiskFile( tarFileName ) );
          if( gzipArchive.Exists == false )
            throw new System.ArgumentException( "The tar file does not exist or is not compressed.", "tarFileName" );

          AbstractFile[] gzipFiles = gzipArchive.GetFiles( true, "*" ); // should be only one element
          tarAFile = gzipFiles[ 0 ];
        }
        else
        {
          // An uncompressed tar is read straight from the disk file.
          tarAFile = new DiskFile( tarFileName );
        }

        // when an archive object is considered to exist, that mean the physical file exists, and is readable
        if( tarAFile.Exists == false )
          throw new System.ArgumentException( "The tar file does not exist.", "tarFileName" );

        // Destination folder for the streamed entries.
        AbstractFolder diskFolder = new DiskFolder( destinationFolder );
        FileSystemEvents events = new FileSystemEvents();
        if( byteProgressionCallback != null )
        {
          events.ByteProgression += QuickTar.OnByteProgression;
          mg_quickTarCompression.AddUserData( "ByteProgression", new object[] { byteProgressionCallback, userParams } );
        }

        if( itemProgressionCallback != null )
        {
          events.ItemProgression += QuickTar.OnItemProgression;
          mg_quickTarCompression.AddUserData( "ItemProgression", new object[] { itemProgressionCallback, userParams } );
        }
        
        // StreamingTar.Untar reads the tar source and writes each entry into the destination
        // folder. It raises progress through the same events object, so the callbacks above fire.
        StreamingTar.Untar( events, null, tarAFile, diskFolder, replaceExistingFiles );
      }
      catch( FileSystemException ex )
      {
        // The exception message points callers to InnerException, which holds the original
        // FileSystemException.
        throw new QuickTarException( "An error occurred while extracting files from the tar file. See the InnerException property for details.", ex );
      }
      }
    }
    
    public static void Remove( string tarFileName, bool recursive, params string [] filesToRemove )
    {
      // Defaults to an uncompressed tar.
      QuickTar.Remove( tarFileName, recursive, false, filesToRemove );
    }

    /// <summary>
    /// Removes entries matching the given names from an existing tar. No events are attached, so
    /// this overload reports no progress.
    /// </summary>
    public static void Remove( string tarFileName, bool recursive, bool isTarCompressed, params string [] filesToRemove )
    {
      lock( mg_syncRoot )
      {
      Licenser.VerifyLicense( FeatureID.QuickTar );
      mg_quickTarCompression.ResetUserData();
      try
      {
        if( tarFileName == null )
          throw new System.ArgumentNullException( "tarFileName" );
        if( tarFileName.Length == 0 )
          throw new System.ArgumentException( "The Tar file name cannot be empty.", "tarFileName" );

        if( filesToRemove == null )
          throw new System.ArgumentNullException( "filesToRemove" );

        if( filesToRemove.Length == 0 )
          throw new System.ArgumentException( "You must specify at least one files to remove from the archive.", "filesToRemove" );

        AbstractFile tarAFile = null;
        if( isTarCompressed )
        {
          // The compressed form is wrapped in GZippedFile so the archive can be rewritten through
          // it.
          tarAFile = new GZippedFile( new DiskFile( tarFileName ) );
        }
        else
        {
          tarAFile = new DiskFile( tarFileName );
        }

        // Unlike Tar, which can create the archive, removal needs an existing file.
        if( tarAFile.Exists == false )
          throw new System.ArgumentException( "The tar must exist.", "tarFileName" );

        // Built without an events object, so no progress or abort handling takes place.
        TarArchive tarArchive = new TarArchive( tarAFile );
        using( new AutoBatchUpdate( (FileSystemItem)tarArchive ) )
        {
          // Each name in filesToRemove is removed, with recursive passed on. The removals run
          // inside one batch scope.
          mg_quickTarCompression.RemoveFiles( tarArchive, recursive, filesToRemove );
        }
      }
      catch( FileSystemException ex )
      {
        throw new QuickTarException( "An error occurred while removing files from the tar file.", ex );
      }
      }
    }

    public static QuickTarItem [] GetTarContents( string tarFileName, bool recursive, params string [] filters )
    {
      // Defaults to an uncompressed tar.
      return QuickTar.GetTarContents( tarFileName, recursive, false, filters );
    }

    /// <summary>
    /// Lists the archive's entries that match the filters as QuickTarItem objects. No callbacks are
    /// used.
    /// </summary>
    public static QuickTarItem [] GetTarContents( string tarFileName, bool recursive, bool isTarCompressed, params string [] filters )
    {
      lock( mg_syncRoot )
      {
      Licenser.VerifyLicense( FeatureID.QuickTar );
      mg_quickTarCompression.ResetUserData();
      QuickTarItem [] fileList = null;
      try
      {
        if( tarFileName == null )
          throw new System.ArgumentNullException( "tarFileName" );
        if( tarFileName.Length == 0 )
          throw new System.ArgumentException( "The Tar file name cannot be empty.", "tarFileName" );

        AbstractFile tarAFile = null;
        if( isTarCompressed )
        {
          tarAFile = new GZippedFile( new DiskFile( tarFileName ) );
        }
        else
        {
          tarAFile = new DiskFile( tarFileName );
        }

        if( tarAFile.Exists == false )
          throw new System.ArgumentException( "The tar must exist.", "tarFileName" );

        TarArchive tarArchive = new TarArchive( tarAFile );
        // QuickTarCompression builds a QuickTarItem for each TarredFile found while listing the
        // archive.
        AbstractQuickActionItem [] quickActionItems = mg_quickTarCompression.GetFolderContents( tarArchive, recursive, filters );
        // ConvertToQuickTarItem casts each item back to QuickTarItem.
        fileList = Array.ConvertAll( quickActionItems, ConvertToQuickTarItem );
      }
      catch( FileSystemException ex )
      {
        throw new QuickTarException( "An error occurred while getting content of tar file.", ex );
      }
      // Guard so the caller receives an empty array rather than null.
      if( fileList == null )
        fileList = new QuickTarItem[ 0 ];

      return fileList;
      }
    }

    #endregion

    #region Private methods
    /// <summary>
    /// Reads the delegate and userParams stored under "ByteProgression" and forwards the event's
    /// per-file and all-files byte counts. When the event carries no current item, the name passed
    /// on is empty.
    /// </summary>
    static private void OnByteProgression( object sender, ByteProgressionEventArgs e )
    {
      object[] userData = mg_quickTarCompression.GetUserData( "ByteProgression" );
      ByteProgressionCallback callback = (ByteProgressionCallback)userData[ 0 ];
      object param = userData[ 1 ];
      string currentItemName = string.Empty;
      if( e.CurrentItem != null )
        currentItemName = e.CurrentItem.FullName;
      callback( currentItemName, e.CurrentFileBytes.Processed, e.CurrentFileBytes.Total, e.CurrentFileBytes.Percent, e.AllFilesBytes.Processed, e.AllFilesBytes.Total, e.AllFilesBytes.Percent, param );
    }

    /// <summary>
    /// Reads the delegate stored under "ItemProgression" and forwards the item counts. A fresh
    /// abort flag, starting at false, is handed to the callback by ref.
    /// </summary>
    static private void OnItemProgression( object sender, ItemProgressionEventArgs e )
    {
      object[] userData = mg_quickTarCompression.GetUserData( "ItemProgression" );
      ItemProgressionCallback callback = (ItemProgressionCallback)userData[ 0 ];
      object param = userData[ 1 ];
      bool abortCurrentOperation = false;
      string currentItemName = string.Empty;
      if( e.CurrentItem != null )
        currentItemName = e.CurrentItem.FullName;
      // The callback sees a new false flag on every event, so it must set abort each time it wants
      // to stop. The value is then copied onto the shared folder, replacing what the previous
      // event set.
      callback( currentItemName, e.AllItems.Processed, e.AllItems.Total, e.AllItems.Percent, ref abortCurrentOperation, param );

      // pass the abort info back to the multiple item list folder
      if( mg_multipleItemListFolder != null )
        mg_multipleItemListFolder.AbortCurrentOperation = abortCurrentOperation;
    }

    /// <summary>
    /// Used by Array.ConvertAll in GetTarContents.
    /// </summary>
    static private QuickTarItem ConvertToQuickTarItem( AbstractQuickActionItem item )
    {
       return (QuickTarItem)item;
    }
    #endregion
  }
}
