/*
 * Contracts for handling a download stream. ProcessStream returns success as a Boolean and reports
 * through an out flag whether it was aborted. A factory creates sync online files for a device, an
 * application, a version and the target and local file names.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.SyncDownload
{
    interface IVisuDownloadProcessor
    {
        Boolean ProcessStream(IProgressCallback cb, Stream downloadStream, String stLocalFileName, String stTargetFileName, ISyncOnlineFileFactory optFactory, out Boolean bAborted);
    }

    public interface ISyncOnlineFileFactory
    {
        ISyncOnlineFile CreateSyncOnlineFile(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, Version version, String stTargetFilename, String stLocalFilename);
    }
}
