/*
 * Holds the download manager's state for a state event, fixed at construction.
 */
namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System;

    public class DownloadManagerStateEventArgs : EventArgs
    {
        public DownloadManagerStateEventArgs(DownloadState state)
        {
            State = state;
        }

        public DownloadState State { get; }
    }
}
