/*
 * Factory that wraps each downloaded text list file in a plain SyncVisuFile, with no checksum
 * prompt.
 */
namespace PELTELOR.ElreVia.TextList.SyncDownload
{
    using System;
    using PELTELOR.ElreVia.Core.Online;

    internal class StandardSyncVisuFileFactory : ISyncOnlineFileFactory
    {
        public ISyncOnlineFile CreateSyncOnlineFile(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, Version version, string stTargetFilename, string stLocalFilename)
        {
            return new SyncVisuFile(provider, gdDevice, gdApplication, version, stTargetFilename, stLocalFilename);
        }
    }
}
