using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Download
{
    /// <summary>
    /// download trend storage to runtime device (referenced by given online device)
    /// </summary>
    internal interface ITrendStorageDownload
    {
        /// <summary>
        /// perform download
        /// </summary>
        void Perform(IOnlineDevice3 onlineDevice, IProgressCallback cb);

        /// <summary>
        /// name of trend storage file
        /// </summary>
        string TrendStorageFileName { get; }

        /// <summary>
        /// get a file stream for downloading 
        /// </summary>
        System.IO.FileStream GetFileStream();
    }
}
