using System;
using System.Collections.Generic;
using System.IO;
using Xceed.FileSystem;
using Xceed.FileSystem.Quick;

namespace Xceed.GZip
{

  /// <summary>
  /// Provides static methods to gzip files and uncompress gz files.
  /// </summary>
  public static class QuickGZip
  {
    /// <summary>
    /// Shared by all calls; its user-data store and mg_multipleItemListFolder are static, so
    /// concurrent operations share state.
    /// </summary>
    private static QuickGZipCompression m_gzipCompression = new QuickGZipCompression();

    #region Events delegates
    /// <summary>
    /// Represents the method that handles ByteProgressionCallback event.</summary>
    /// <param name="currentItemName">The name of the item currently processed.</param>
    /// <param name="currentItemBytesProcessed">The bytes processed for the current item.</param>
    /// <param name="currentItemTotalBytes">The total bytes to process for the current item.</param>
    /// <param name="currentItemPercent">The percentage of the current item processed.</param>
    /// <param name="allFilesBytesProcessed">The processed bytes counter for all the items.</param>
    /// <param name="allFilesTotalBytes">The total bytes counter for all the items.</param>
    /// <param name="allFilesPercent">The percentage of all the items processed.</param>
    /// <param name="userParams">User parameters specified in QuickGZip.GZip(Unzip) functions.</param>
    public delegate void ByteProgressionCallback( string currentItemName,
      long currentItemBytesProcessed,
      long currentItemTotalBytes,
      byte currentItemPercent,
      long allFilesBytesProcessed,
      long allFilesTotalBytes,
      byte allFilesPercent,
      object userParams );

    /// <summary>
    /// Represents the method that handles the ItemProgression event.</summary>
    /// <param name="currentItemName">The name of the item currently processed.</param>
    /// <param name="itemsProcessed">The files processed.</param>
    /// <param name="totalItemsCount">The total files to process.</param>
    /// <param name="totalItemsPercent">The percentage of the files processed.</param>
    /// <param name="abort">Set to true to make a request for the operation to abort.</param>
    /// <param name="userParams">User parameters specified in QuickGZip.GZip(Unzip) functions.</param>
    public delegate void ItemProgressionCallback( string currentItemName,
      long itemsProcessed,
      long totalItemsCount,
      byte totalItemsPercent,
      ref bool abort,
      object userParams );
    #endregion //Events delegates

    #region Public methods
    /// <summary>
    /// Gzips a file into the specified .gz file. 
    /// </summary>
    /// <param name="gzipFileName">The path to .gz file to create.</param>
    /// <param name="fileToGZip">The path of the file to compress.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="gzipFileName"/> is null reference.
    /// -or-
    /// <paramref name="fileToGZip"/> is null reference.
    /// </exception>
    public static void GZip( string gzipFileName,
      string fileToGZip )
    {
      GZip( gzipFileName, true, fileToGZip );
    }

    /// <summary>
    /// Gzips a file to the specified .gz file. 
    /// </summary>
    /// <param name="gzipFileName">The path to .gz file to create.</param>
    /// <param name="fileToGZip">The path of the file to compress</param>
    /// <param name="replaceExistingFiles">true to replace existing files; otherwise, false.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="gzipFileName"/> is null reference.
    /// -or-
    /// <paramref name="fileToGZip"/> is null reference.
    /// </exception>
    public static void GZip( string gzipFileName,
      bool replaceExistingFiles,
      string fileToGZip )
    {
      GZip( gzipFileName,
        replaceExistingFiles,
        null, //byteProgressionCallback,
        null, //itemProgressionCallback,
        null, //userParams,
        fileToGZip );
    }

    /// <summary>
    /// Gzips files to the specified .gz file. 
    /// </summary>
    /// <param name="gzipFileName">The path to .gz file to create.</param>
    /// <param name="replaceExistingFiles">true to replace existings files; otherwise, false.</param>
    /// <param name="byteProgressionCallback">The function that will handle the byte progression of the operation.</param>
    /// <param name="itemProgressionCallback">The function that will handle the item progression of the operation.</param>
    /// <param name="userParams">User parameters that will be sent back to the progression functions.</param>
    /// <param name="fileToGZip">The path of the file to compress.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="gzipFileName"/> is null reference.
    /// -or-
    /// <paramref name="fileToGZip"/> is null reference.
    /// </exception>
    public static void GZip( string gzipFileName,
      bool replaceExistingFiles,
      ByteProgressionCallback byteProgressionCallback,
      ItemProgressionCallback itemProgressionCallback,
      object userParams,
      string fileToGZip )
    {
      // The license is checked before argument validation, so a license failure wins over a null
      // argument.
      Licenser.VerifyLicense( FeatureID.QuickGZip );

      // make sure the user data storage is reseted befor gzipping any file, 
      // to make sure we dont send back wrong user data accidentaly.
      m_gzipCompression.ResetUserData( );

      try
      {
        if( gzipFileName == null )
          throw new ArgumentNullException( "gzipFileName" );

        if( fileToGZip == null )
          throw new ArgumentNullException( "fileToGZip" );

        // Prepare events.
        FileSystemEvents events = new FileSystemEvents( );

        if( byteProgressionCallback != null )
        {
          // Prepare User data storage.
          events.ByteProgression += new ByteProgressionEventHandler( OnByteProgression );
          // The callback and userParams are stored under a fixed key and read back by
          // OnByteProgression, because the event signature cannot carry them.
          m_gzipCompression.AddUserData( "ByteProgression", new object[] { byteProgressionCallback, userParams } );
        }

        if( itemProgressionCallback != null )
        {
          // Prepare User data storage.
          events.ItemProgression += new ItemProgressionEventHandler( OnItemProgression );
          m_gzipCompression.AddUserData( "ItemProgression", new object[] { itemProgressionCallback, userParams } );
        }

        // Create gzip archive file.

        // unique file, we should not care wether or multiple file are allowed or not
        GZipArchive.AllowMultipleFiles = false;

        AbstractFile gzipFile = new DiskFile( gzipFileName );
        GZipArchive gzipArchive = new GZipArchive( events, null, gzipFile );

        using( new AutoBatchUpdate( gzipArchive ) )
        {
          NameFilter nameFilter = new NameFilter( gzipFile.Name );
          // The filter excludes the archive's own name, so the .gz being created is never added to
          // itself.
          NotFilter nameNotFilter = new NotFilter( nameFilter );

          bool multipleAllowed = GZipArchive.AllowMultipleFiles;

          List<FileSystemItem> fileSystemItemList = m_gzipCompression.CreateItemListFromPaths(
            gzipArchive, true, new string[] { fileToGZip }, multipleAllowed, nameNotFilter );

          // Separate folder from files.
          // Folders are not supported in GZippedFiles.

          List<FileSystemItem> actualFileSystemItemList = new List<FileSystemItem>( );
          // Folders are replaced by all their files, recursively, because a gzip entry can only be
          // a file.
          foreach( FileSystemItem item in fileSystemItemList )
          {
            if( item is AbstractFolder )
            {
              actualFileSystemItemList.AddRange( ( (AbstractFolder)item ).GetFiles( true ) );
            }
            else
            {
              actualFileSystemItemList.Add( item );
            }
          }

          mg_multipleItemListFolder = new MultipleItemListFolder( actualFileSystemItemList, false );
          // Stored in the static field so OnItemProgression can set AbortCurrentOperation on the
          // running copy.
          mg_multipleItemListFolder.CopyFilesTo( events, null, gzipArchive, true, replaceExistingFiles, nameNotFilter );
        }
      }
      catch( FileSystemException e )
      {
        // Only FileSystemException is wrapped; argument and license exceptions pass through
        // unchanged.
        throw new QuickGZipException( "An error occurred while adding files to the gzip file.", e );
      }
    }

    /// <summary>
    /// Extracts all files from the specified .gz file.
    /// </summary>
    /// <param name="gzipFileName">The path to the .gz file to uncompress.</param>
    /// <param name="destinationFolder">The folder to gunzip the files to.</param>
    /// <param name="fileToUngzip">The name of the file to uncompress.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="gzipFileName"/> is null reference.
    /// -or-
    /// <paramref name="destinationFolder"/> is null reference.
    /// -or-
    /// <paramref name="fileToUngzip"/> is null reference.
    /// </exception>
    public static void Ungzip( string gzipFileName,
      string destinationFolder,
      string fileToUngzip )
    {
      Ungzip( gzipFileName, destinationFolder, true, fileToUngzip );
    }

    /// <summary>
    /// Extracts files from the specified .gz file.
    /// </summary>
    /// <param name="gzipFileName">The path to the .gz file to uncompress.</param>
    /// <param name="destinationFolder">The folder to ungzip the files to.</param>
    /// <param name="replaceExistingFiles">true if existing files are to be replaced; otherwise, false.</param>
    /// <param name="fileToUngzip">The name of the file to uncompress.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="gzipFileName"/> is null reference.
    /// -or-
    /// <paramref name="destinationFolder"/> is null reference.
    /// -or-
    /// <paramref name="fileToUngzip"/> is null reference.
    /// </exception>
    /// <exception cref="ArgumentException">
    /// The .gz file specified by <paramref name="gzipFileName"/> does not exist.
    /// </exception>
    public static void Ungzip( string gzipFileName,
      string destinationFolder,
      bool replaceExistingFiles,
      string fileToUngzip )
    {
      Ungzip( gzipFileName,
        destinationFolder,
        replaceExistingFiles,
        null, //byteProgressionCallback,
        null, //itemProgressionCallback,
        null, //userParams,
        fileToUngzip );
    }

    /// <summary>
    /// Extracts files from a .gz file.
    /// </summary>
    /// <param name="gzipFileName">The path to the .gz file to uncompress.</param>
    /// <param name="destinationFolder">The folder to gunzip the files to.</param>
    /// <param name="replaceExistingFiles">true if existing files are to be replaced; otherwise, false.</param>
    /// <param name="byteProgressionCallback">The function that will handle the byte progression of the operation.</param>
    /// <param name="itemProgressionCallback">The function that will handle the item progression of the operation.</param>
    /// <param name="userParams">User parameters that will be sent back to the progression functions.</param>
    /// <param name="fileToUngzip">The name of the file to uncompress.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="gzipFileName"/> is null reference.
    /// -or-
    /// <paramref name="destinationFolder"/> is null reference.
    /// -or-
    /// <paramref name="fileToUngzip"/> is null reference.
    /// </exception>
    /// <exception cref="ArgumentException">
    /// The .gz file specified by <paramref name="gzipFileName"/> does not exist.
    /// </exception>
    public static void Ungzip( string gzipFileName,
      string destinationFolder,
      bool replaceExistingFiles,
      ByteProgressionCallback byteProgressionCallback,
      ItemProgressionCallback itemProgressionCallback,
      object userParams,
      string fileToUngzip )
    {
      Licenser.VerifyLicense( FeatureID.QuickGZip );

      // make sure the user data storage is reseted befor gzipping any file, 
      // to make sure we dont send back wrong user data accidentaly.
      m_gzipCompression.ResetUserData( );
      // Multiple entries are allowed here so that reading an archive is not blocked by the
      // single-file rule set by GZip.
      GZipArchive.AllowMultipleFiles = true;

      try
      {
        // An empty string is rejected with ArgumentNullException just like null.
        if( string.IsNullOrEmpty( gzipFileName ) )
          throw new ArgumentNullException( "gzipFileName" );

        if( string.IsNullOrEmpty( destinationFolder ) )
          throw new ArgumentNullException( "destinationFolder" );

        if( fileToUngzip == null || fileToUngzip.Length == 0 )
          throw new ArgumentNullException( "fileToUngzip" );

        // Open archive.
        DiskFile diskFile = new DiskFile( gzipFileName );
        if( !diskFile.Exists )
          throw new ArgumentException( "The gzip file must exist.", "gzipFileName" );

        // Prepare events.
        FileSystemEvents events = new FileSystemEvents( );

        if( byteProgressionCallback != null )
        {
          // Prepare User data storage.
          events.ByteProgression += new ByteProgressionEventHandler( OnByteProgression );
          m_gzipCompression.AddUserData( "ByteProgression", new object[] { byteProgressionCallback, userParams } );
        }

        if( itemProgressionCallback != null )
        {
          // Prepare User data storage.
          events.ItemProgression += new ItemProgressionEventHandler( OnItemProgression );
          m_gzipCompression.AddUserData( "ItemProgression", new object[] { itemProgressionCallback, userParams } );
        }

        // Open archive for processing.
        GZipArchive gzipArchive = new GZipArchive( events, null, diskFile );
        DiskFolder destinationFile = new DiskFolder( destinationFolder );

        using( new AutoBatchUpdate( gzipArchive ) )
        {
          NameFilter nameFilter = new NameFilter( diskFile.Name );
          NotFilter nameNotFilter = new NotFilter( nameFilter );

          // Only the file-name part is matched, prefixed with the separator, so "dir\a.txt" is
          // looked up as "\a.txt".
          string flattenFileName = FlattenFilePaths( fileToUngzip );

          List<FileSystemItem> fileSystemItemList = m_gzipCompression.CreateItemListFromPaths(
            gzipArchive, false, new string[] { flattenFileName }, true, nameNotFilter );

          mg_multipleItemListFolder = new MultipleItemListFolder( fileSystemItemList, false );
          // Every item found is copied into the destination folder, matched by "*.*".
          mg_multipleItemListFolder.CopyFilesTo( events, null, destinationFile, true, replaceExistingFiles, "*.*" );
        }
      }
      catch( FileSystemException e )
      {
        throw new QuickGZipException( "An error occurred while extracting files from the gzip file.", e );
      }
    }

    /// <summary>
    /// Removes files from a .gz file.
    /// </summary>
    /// <param name="gzipFileName">The path of the file to remove the files from.</param>
    /// <param name="fileToRemove">The name of the fiel to remove.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="gzipFileName"/> is null reference.
    /// -or-
    /// <paramref name="fileToRemove"/> is null reference.
    /// </exception>
    /// <exception cref="ArgumentException">
    /// The .gz specified by <paramref name="gzipFileName"/> does not exist.
    /// </exception>
    public static void Remove( string gzipFileName,
      string fileToRemove )
    {
      Licenser.VerifyLicense( FeatureID.QuickGZip );

      // make sure the user data storage is reseted befor gzipping any file, 
      // to make sure we dont send back wrong user data accidentaly.
      m_gzipCompression.ResetUserData( );

      GZipArchive gzipArchive = null;

      try
      {
        if( gzipFileName == null )
          throw new ArgumentNullException( "gzipFileName" );

        if( fileToRemove == null )
          throw new ArgumentNullException( "fileToRemove" );

        // Open archive.
        DiskFile diskFile = new DiskFile( gzipFileName );
        if( !diskFile.Exists )
          throw new ArgumentException( "The gzip must exist.", "gzipFileName" );

        gzipArchive = new GZipArchive( diskFile );

        using( AutoBatchUpdate autoBatchUpdateGZip = new AutoBatchUpdate( gzipArchive ) )
        {
          // The removal is committed when the AutoBatchUpdate is disposed at the end of the using
          // block.
          m_gzipCompression.RemoveFiles( gzipArchive, true, new string[] { fileToRemove } );
        }
      }
      catch( FileSystemException e )
      {
        throw new QuickGZipException( "An error occurred while removing files from the gzip file.", e );
      }
    }

    /// <summary>
    /// Retrieves informations about the gzip file contents.
    /// </summary>
    /// <param name="gzipFileName">The path of the gzip file to extract the informations from.</param>
    /// <returns>QuickGZipItem object containing the information of the gz file contents.</returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="gzipFileName"/> is null reference.
    /// </exception>
    /// <exception cref="ArgumentException">
    /// The .gz specified by <paramref name="gzipFileName"/> does not exist.
    /// </exception>
    public static QuickGZipItem GetGZipContents( string gzipFileName )
    {
      Licenser.VerifyLicense( FeatureID.QuickGZip );

      // make sure the user data storage is reseted befor gzipping any file, 
      // to make sure we dont send back wrong user data accidentaly.
      m_gzipCompression.ResetUserData( );

      try
      {
        if( gzipFileName == null )
          throw new ArgumentNullException( "gzipFileName" );

        // Open archive.
        DiskFile diskFile = new DiskFile( gzipFileName );
        if( !diskFile.Exists )
          throw new ArgumentException( "The gzip must exist.", "gzipFileName" );

        GZipArchive gzipArchive = new GZipArchive( diskFile );
        AbstractFile[] gzipItems = gzipArchive.GetFiles( true, "*.*" );

        // Only the first file is reported; an archive with no files yields null rather than an
        // exception.
        if( gzipItems.Length > 0 )
          return new QuickGZipItem( (GZippedFile)gzipItems[ 0 ] );
        else
          return null;
      }
      catch( FileSystemException e )
      {
        throw new QuickGZipException( "An error occurred while removing files from the gzip file.", e );
      }
    }
    #endregion //Public methods

    #region Private methods

    private static void OnByteProgression( Object sender, ByteProgressionEventArgs e )
    {
      // various file struct we can create
      object[] userData = m_gzipCompression.GetUserData( "ByteProgression" );

      // these following lines should never fail, as we're in a private function...
      ByteProgressionCallback callback = (ByteProgressionCallback)userData[ 0 ];
      object userParams = (object)userData[ 1 ];

      // Each progress event is forwarded to the user's callback, along with the stored userParams,
      // unchanged.
      callback(
        e.CurrentItem.FullName, // currentItemName
        e.CurrentFileBytes.Processed, // currentItemBytesProcessed
        e.CurrentFileBytes.Total, // currentItemTotalBytes
        e.CurrentFileBytes.Percent, // currentItemPercent
        e.AllFilesBytes.Processed, // allFilesBytesProcessed
        e.AllFilesBytes.Total, // allFilesTotalBytes
        e.AllFilesBytes.Percent, // allFilesPercent
        userParams // object userParams
        );
    }

    private static void OnItemProgression( Object sender, ItemProgressionEventArgs e )
    {
      // various file struct we can create
      object[] userData = m_gzipCompression.GetUserData( "ItemProgression" );

      // these following lines should never fail, as we're in a private function...
      ItemProgressionCallback callback = (ItemProgressionCallback)userData[ 0 ];
      object userParams = (object)userData[ 1 ];

      // The abort flag starts false on every event, so the callback must request an abort each
      // time it wants to stop.
      bool abort = false;
      callback(
        e.CurrentItem.FullName, // currentItemName
        e.AllItems.Processed, // itemsProcessed
        e.AllItems.Total, // totalItemsCount
        e.AllItems.Percent, // totalItemsPercent
        ref abort,
        userParams // object userParams
        );

      // The request is applied to the operation stored by the most recent GZip or Ungzip call.
      mg_multipleItemListFolder.AbortCurrentOperation = abort;
    }

    /// <summary>
    /// Flattens file names so that the File names can be moved from one directory to another 
    /// without complications of directory structures.
    /// </summary>
    /// <param name="fileFullPath">File Paths with directory structure.</param>
    /// <returns>Filepaths without directory structures.</returns>
    private static string FlattenFilePaths( string fileFullPath )
    {
      string filePaths = string.Empty;

      try
      {
        //Append separator character to the beginning of filename : Two possible outcomes "\Name.txt" or "Name.txt" if for some reason the output doesnt have "\"
        filePaths = Path.DirectorySeparatorChar + Path.GetFileName( fileFullPath );
      }
      catch( Exception ) //Dont worry about the exceptions, just use the current value of FilePaths 
      {
      }

      return filePaths;
    }

    private static QuickGZipItem ConvertToQuickGZipItem( AbstractQuickActionItem item )
    {
      return (QuickGZipItem)item;
    }
    #endregion // Private methods

    // Fields
    private static MultipleItemListFolder mg_multipleItemListFolder;
  }
}
