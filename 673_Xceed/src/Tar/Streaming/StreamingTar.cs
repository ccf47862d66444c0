/*
 * Extracts a tar file into a destination folder. The short overload passes empty events and no
 * user data to the full one. The full one checks the license, then has a streaming storage handler
 * refresh the tar's items into the destination.
 */
using Xceed.FileSystem;

namespace Xceed.Tar.Streaming
{
  public static class StreamingTar
  {
    public static void Untar( AbstractFile tarFile, AbstractFolder destinationFolder, bool replaceExistingFiles )
    {
      FileSystemEvents events = FileSystemEvents.Empty;
      Untar( events, null, tarFile, destinationFolder, replaceExistingFiles );
    }

    public static void Untar( FileSystemEvents events, object userData,
                              AbstractFile tarFile, Xceed.FileSystem.AbstractFolder destinationFolder, bool replaceExistingFiles )
    {
      Licenser.VerifyLicense( FeatureID.QuickTar );

      Filter[] itemsToInclude = Filter.GetFiltersFromParams( null );

      StreamingTarEventsSession session = new StreamingTarEventsSession( events, tarFile, userData );
      StreamingTarStorageHandler storageHandler = new StreamingTarStorageHandler( session, tarFile );
      // The batch update covers the whole extraction and is disposed once Refresh returns or
      // throws.
      using( var batchUpdate = new AutoBatchUpdate( destinationFolder ) )
      {
        storageHandler.Refresh( session, destinationFolder, replaceExistingFiles, itemsToInclude );
      }
    }
  }
}
