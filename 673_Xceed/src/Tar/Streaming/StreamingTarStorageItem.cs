using System;
using System.IO;

using Xceed.FileSystem;
using Xceed.Utils.Storage;
using Xceed.Utils.Streams;

namespace Xceed.Tar.Streaming
{
  /// <summary>
  /// A tar entry read from a forward-only stream, extracted as it is read.
  /// </summary>
  internal class StreamingTarStorageItem :
    TarStorageItem
  {
    /// <summary>
    /// Despite its name, this method extracts the entry into the destination folder, then consumes
    /// the rest of its padded data from source.
    /// </summary>
    override public long SkipData( ReadItemsSession readItemsSession, Stream source )
    {
      StreamingTarReadItemsSession tarReadItemsSession = ( StreamingTarReadItemsSession )readItemsSession;

      StreamingTarStorageHandler handler = tarReadItemsSession.Handler;
      StreamingTarEventsSession eventsSession = tarReadItemsSession.EventsSession;

      string directorySeparator = tarReadItemsSession.DirectorySeparator;
      AbstractFolder destinationFolder = handler.DestinationFolder;
      bool replaceExistingFiles = handler.ReplaceExistingFiles;
      Filter[] itemsFilter = handler.Filters;

      string fullName = this.FullName;

      // Leading separators are stripped so the name resolves under the destination folder. The
      // length test keeps an empty separator from looping forever.
      while( ( directorySeparator.Length > 0 ) && fullName.StartsWith( directorySeparator ) )
      {
        fullName = fullName.Substring( directorySeparator.Length );
      }

      // A trailing separator marks a folder entry; any other name is written as a file.
      bool endsWithDirSeparator = fullName.EndsWith( directorySeparator );
      bool retry = false;
      long dataSize;

      do
      {
        // Reset on every attempt so a retried or ignored attempt starts from 0 copied bytes.
        dataSize = 0;

        try
        {
          // The check runs inside the try so a rejected name goes through OnException like any
          // other error.
          if( StreamingTarStorageItem.HasParentReference( fullName, directorySeparator ) )
          {
            throw new InvalidOperationException( "The item name refers to a location outside the destination folder." );
          }

          if( endsWithDirSeparator )
          {
            FileSystemItem currentItem = destinationFolder.GetFolder( fullName );
            eventsSession.OnProcessingNewItem( null, currentItem, false );

            using( AutoBatchUpdate update = new AutoBatchUpdate( currentItem ) )
            {
              TarredFolder currentFolder = currentItem as TarredFolder;

              if( currentFolder != null )
              {
                // Set the read-only properties first.
                DateTime dateTime = this.LastModifiedDateTime;

                // Prevent a DateTime.MinValue from creeping in... it would throw and the item would be skipped.
                if( currentItem.HasLastWriteDateTime && ( dateTime != DateTime.MinValue ) )
                {
                  // Prevent an exception from being raised (if FileSystemNotSupportedException is caught, nothing will be written)
                  try
                  {
                    currentItem.LastWriteDateTime = dateTime;
                  }
                  catch( FileSystemNotSupportedException )
                  {
                  }
                }

                currentFolder.GroupID = this.GroupID;
                currentFolder.GroupName = this.GroupName;
                currentFolder.Permissions = this.Permissions;
                currentFolder.UserID = this.UserID;
                currentFolder.UserName = this.UserName;
              }

              try
              {
                // Creates the folder if it does not exist
                if( !currentItem.Exists )
                {
                  currentItem.Create();
                }
              }
              finally
              {
                // A plain folder gets its timestamp only after Create, since creating it would
                // otherwise update the time.
                if( ( currentFolder == null ) )
                {
                  // Prevent a DateTime.MinValue from creeping in... it would throw and the item would be skipped.
                  DateTime dateTime = this.LastModifiedDateTime;

                  if( currentItem.HasLastWriteDateTime && ( dateTime != DateTime.MinValue ) )
                  {
                    // Prevent an exception from being raised (if FileSystemNotSupportedException is caught, nothing will be written)
                    try
                    {
                      currentItem.LastWriteDateTime = dateTime;
                    }
                    catch( FileSystemNotSupportedException )
                    {
                    }
                  }
                }
              }
            }
          }
          else
          {
            AbstractFile currentFile;
            currentFile = destinationFolder.GetFile( fullName );

            TarredFile currentTarredFile = currentFile as TarredFile;

            if( currentFile.Exists )
            {
              // Avoid overwriting an existing file if overwrite if False
              if( !replaceExistingFiles )
              {
                throw new ItemAlreadyExistsException( currentFile );
              }
              else
              {
                // Overwriting a read-only file is refused rather than clearing the attribute.
                if( ( currentFile.Attributes & System.IO.FileAttributes.ReadOnly ) == System.IO.FileAttributes.ReadOnly )
                {
                  throw new ItemIsReadOnlyException( currentFile );
                }
              }
            }

            // Fire the processing new item event after getting the file, but before
            // setting the stream properties, so that the event watcher can override
            // the size, if set.
            eventsSession.CurrentStorageItem = this;
            eventsSession.OnProcessingNewItem( null, currentFile, true );

            using( AutoBatchUpdate update = new AutoBatchUpdate( currentFile ) )
            {
              if( currentTarredFile != null )
              {
                // Set the read-only properties first.
                DateTime dateTime = this.LastModifiedDateTime;

                // Prevent a DateTime.MinValue from creeping in... it would throw and the item would be skipped.
                if( currentFile.HasLastWriteDateTime && ( dateTime != DateTime.MinValue ) )
                {
                  // Prevent an exception from being raised (if FileSystemNotSupportedException is caught, nothing will be written)
                  try
                  {
                    currentFile.LastWriteDateTime = dateTime;
                  }
                  catch( FileSystemNotSupportedException )
                  {
                  }
                }

                currentTarredFile.GroupID = this.GroupID;
                currentTarredFile.GroupName = this.GroupName;
                currentTarredFile.Permissions = this.Permissions;
                currentTarredFile.UserID = this.UserID;
                currentTarredFile.UserName = this.UserName;
              }

              // An existing file is opened with OpenWrite( true ), which was only reached if
              // overwriting is allowed and the file is not read-only.
              Stream outputStream = currentFile.Exists ? currentFile.OpenWrite( true ) : currentFile.CreateWrite();

              try
              {
                long expectedSizeToWrite = this.Size;
                // A zero-size entry still creates or opens the file, leaving it empty.
                if( expectedSizeToWrite > 0 )
                {
                  int copyBufferSize = AbstractFile.DefaultStreamBufferSize;
                  dataSize = StreamCopy.Copy( source, outputStream, expectedSizeToWrite, copyBufferSize, delegate( long bytesWritten )
                  {
                    eventsSession.OnBytesProcessed( bytesWritten );
                  } );
                }
              }
              finally
              {
                // The stream is closed before the timestamp is set below, so the final write does
                // not change it afterwards.
                outputStream.Close();

                eventsSession.OnBytesCompleted();

                // Only a non-tarred file needs the timestamp here; a TarredFile got it inside the
                // batch update above.
                if( currentTarredFile == null )
                {
                  // Prevent a DateTime.MinValue from creeping in... it would throw and the item would be skipped.
                  DateTime dateTime = this.LastModifiedDateTime;

                  if( currentFile.HasLastWriteDateTime && ( dateTime != DateTime.MinValue ) )
                  {
                    // Prevent an exception from being raised (if FileSystemNotSupportedException is caught, nothing will be written)
                    try
                    {
                      currentFile.LastWriteDateTime = dateTime;
                    }
                    catch( FileSystemNotSupportedException )
                    {
                    }
                  }
                }
              }
            }
          }
        }
        catch( Exception e )
        {
          ItemExceptionAction exceptionAction = eventsSession.OnException( e );

          if( exceptionAction == ItemExceptionAction.Abort )
          {
            throw;
          }

          // Any action other than Abort or Retry ends the loop and moves on to skipping the
          // entry's data.
          retry = ( exceptionAction == ItemExceptionAction.Retry );
        }
      } while( retry );

      // The entry's data occupies whole blocks, so the padded size is BlockSize times
      // DataBlockCount. For example, with 3 data blocks and 1000 bytes copied, remaining is 3 *
      // BlockSize - 1000.
      long blockSize = ( long )TarStorageHandler.BlockSize * DataBlockCount;
      // dataSize is 0 when no copy ran (a folder, an empty file, or an ignored error), so the
      // whole padded area is skipped.
      long remaining = blockSize - dataSize;

      // Advance the remaining bytes of the block.
      if( remaining > 0 )
      {
        source.Seek( remaining, SeekOrigin.Current );
      }

      // Returns the full padded size rather than the bytes written, so the caller stays aligned on
      // the next header.
      return blockSize;
    }

    private static bool HasParentReference( string name, string directorySeparator )
    {
      // Splits on the session separator and on both slash kinds, so a ".." is found whatever
      // separator the archive used.
      string[] parts = name.Split( new string[] { directorySeparator, "/", "\\" }, StringSplitOptions.None );

      foreach( string part in parts )
      {
        // Trim makes a part padded with spaces around ".." count as a parent reference too.
        if( part.Trim() == ".." )
        {
          return true;
        }
      }

      return false;
    }
  }
}
