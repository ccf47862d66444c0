using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
    /// <summary>
    /// Downloader for Alarm Storage Database ("lib/plc_filename/alarmConfiguration.db")
    /// </summary>
    internal interface IAlarmStorageDownload
    {
        /// <summary>
        /// Download the storage (sqlite file) to the device.
        /// </summary>
        /// <param name="onlineDevice">The online device</param>
        /// <param name="cb">The progress callback</param>
        void Perform(IOnlineDevice3 onlineDevice, IProgressCallback cb);

        /// <summary>
        /// The file name (relative path) to be used on target.
        /// </summary>
        string AlarmStorageFileName { get; }

        /// <summary>
        /// The stream on a (source) file to download, which can be of type .db, .png, .css, ...
        /// </summary>
        FileStream GetFileStream();
    }
}
