/*
 * Extends the tar storage handler so a refresh can carry extraction settings. Refresh stores a
 * destination folder, a replace flag and filters in fields, runs the base refresh, then clears
 * them. CreateStorage makes each storage a StreamingTarStorage bound to this handler, so that
 * storage can read those settings through the properties.
 */
using System.Security.Permissions;
using Xceed.Compression;
using Xceed.FileSystem;

using Xceed.Utils.Storage;

namespace Xceed.Tar.Streaming
{
  internal class StreamingTarStorageHandler : TarStorageHandler
  {
    public StreamingTarStorageHandler( FileSystemEventsSession session, AbstractFile tarFile )
      : base( session, tarFile )
    {
    }

    public void Refresh( FileSystemEventsSession session, AbstractFolder destinationFolder, bool replaceExistingFiles, Filter[] filters )
    {
      m_destinationFolder = destinationFolder;
      m_replaceExistingFiles = replaceExistingFiles;
      m_filters = filters;

      // The settings are visible through the properties only while this call runs; afterwards they
      // go back to null and false.
      this.Refresh( session, true );

      m_destinationFolder = null;
      m_replaceExistingFiles = false;
      m_filters = null;
    }

    public AbstractFolder DestinationFolder
    {
      get
      {
        return m_destinationFolder;
      }
    }

    public bool ReplaceExistingFiles
    {
      get
      {
        return m_replaceExistingFiles;
      }
    }

    public Filter[] Filters
    {
      get
      {
        return m_filters;
      }
    }

    #region StorageHandler overrides

    protected override Storage CreateStorage( AbstractFile file )
    {
      return new StreamingTarStorage( this, file );
    }

    #endregion

    #region Private data

    private AbstractFolder m_destinationFolder;
    private bool m_replaceExistingFiles;
    private Filter[] m_filters;

    #endregion
  }
} //namespace Xceed.Tar.Streaming
