using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TextList.SyncDownload
{
    /// <summary>
    /// Returns success separately from bAborted, so a false result alone does not tell a failure
    /// from a user abort.
    /// </summary>
    internal interface ITextListDownloadProcessor
    {
        /// <summary>
        /// optFactory may be passed as null by callers.
        /// </summary>
        bool ProcessStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName, string stTargetFileName, ISyncOnlineFileFactory optFactory, out bool bAborted);
    }

    /// <summary>
    /// Interface for a factory that creates <see cref="ISyncOnlineFile"/> instances
    /// </summary>
    public interface ISyncOnlineFileFactory
    {
        /// <summary>
        /// Creates a new <see cref="ISyncOnlineFile"/>
        /// </summary>
        ISyncOnlineFile CreateSyncOnlineFile(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, Version version, string stTargetFilename, string stLocalFilename);
    }
}
