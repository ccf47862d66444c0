namespace Lanrovel.OSLoader.LocalDownloadStrategies
{
    using System;
    using System.IO;

    /// <summary>
    /// The rest of the device server download: the log classes of its trace lines and the upload
    /// of the device's own update log after the internal programming.
    /// </summary>
    public partial class FirmwareDownloadDeviceServer
    {
        /// <summary>The device's update log, relative to the root of its file server.</summary>
        private const string DeviceLogFile = "log/update.log";

        /// <summary>Message qualities of the communication lines in the log.</summary>
        private enum CommunicationTrace : byte
        {
            Action = 8
        }

        /// <summary>Message ids of the steps of the internal device programming in the log.</summary>
        private enum InternalProcessTrace
        {
            CommunicationLost = 1,
            CommunicationRestored,
            StartOfInternalDeviceProgramming,
            Status0WhileProgramming,
            InternalProgrammingAborted,
            UploadFile
        }

        /// <summary>
        /// Copies the device's update log into the folder, named after the device; null when the
        /// transfer cannot read files or the device has no log.
        /// </summary>
        private string TryUploadOfDeviceLog(string directory, string deviceName, int timeout)
        {
            var reader = ServerDownload as ServerDownloadSftp;
            try
            {
                var logFile = reader?.ReadFileFromServer(DeviceLogFile, timeout, EnvironmentInitialisation.LogFile);
                if (logFile == null)
                {
                    return null;
                }

                var path = Path.Combine(directory, deviceName + "_" + Path.GetFileName(DeviceLogFile));
                using (var source = logFile.OpenRead())
                using (var target = File.Create(path))
                {
                    source.CopyTo(target);
                }

                return path;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
