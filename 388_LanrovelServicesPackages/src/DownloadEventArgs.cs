/*
 * Event data for one package download from a server: progress percentage and bytes received, plus,
 * from the longer constructor, the downloaded file and any error. The setters are private, so
 * values come only from the constructors.
 */
using System;
using System.IO;

namespace Lanrovel.Services.Packages {
    public class DownloadEventArgs : EventArgs {
        /// <summary>
        /// Progress-only form: DownloadedFile and Error stay null, so handlers must check them
        /// before use.
        /// </summary>
        public DownloadEventArgs(string serverAddress, string packageName, int progressPercentage, long bytesReceived) {
            ServerAddress = serverAddress;
            PackageName = packageName;
            ProgressPercentage = progressPercentage;
            BytesReceived = bytesReceived;
        }

        /// <summary>
        /// Full form that also records the resulting file and an exception; either may be passed as
        /// null.
        /// </summary>
        public DownloadEventArgs(string serverAddress, string packageName, int progressPercentage, long bytesReceived, FileInfo downloadedFile, Exception error) {
            ServerAddress = serverAddress;
            PackageName = packageName;
            ProgressPercentage = progressPercentage;
            BytesReceived = bytesReceived;
            DownloadedFile = downloadedFile;
            Error = error;
        }

        public string ServerAddress { get; private set; }

        public string PackageName { get; private set; }

        public int ProgressPercentage { get; private set; }

        public long BytesReceived { get; private set; }

        public FileInfo DownloadedFile { get; private set; }

        public Exception Error { get; private set; }
    }
}
