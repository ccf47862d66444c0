/*
 * Holds the data of a download event: server address, package name, progress in percent and bytes
 * received, plus the downloaded file and an error. The values are fixed at construction.
 */
namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System;
    using System.IO;

    public class DownloadEventArgs : EventArgs
    {
        /// <summary>
        /// Progress reports use this constructor; DownloadedFile and Error are then null.
        /// </summary>
        public DownloadEventArgs(string serverAddress, string packageName, int progressPercentage, long bytesReceived)
            : this(serverAddress, packageName, progressPercentage, bytesReceived, null, null)
        {
        }

        public DownloadEventArgs(string serverAddress, string packageName, int progressPercentage, long bytesReceived, FileInfo downloadedFile, Exception error)
        {
            ServerAddress = serverAddress;
            PackageName = packageName;
            ProgressPercentage = progressPercentage;
            BytesReceived = bytesReceived;
            DownloadedFile = downloadedFile;
            Error = error;
        }

        public string ServerAddress { get; }

        public string PackageName { get; }

        public int ProgressPercentage { get; }

        public long BytesReceived { get; }

        public FileInfo DownloadedFile { get; }

        public Exception Error { get; }
    }
}
