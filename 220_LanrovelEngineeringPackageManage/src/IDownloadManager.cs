namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System;

    /// <summary>
    /// Downloads packages and package content from the package server.
    /// </summary>
    [Service]
    public interface IDownloadManager
    {
        bool Connected { get; }

        System.IO.DirectoryInfo TempFolder { get; }

        void DownloadFileAsync(string fileName);

        /// <summary>Occurs when the download of a package or file has finished.</summary>
        event EventHandler<DownloadEventArgs> DownloadCompleted;
    }
}
