/*
 * Event data that wraps one DownloadState value, set in the constructor and read-only to handlers.
 */
using System;

namespace Lanrovel.Services.Packages {
    public class  DownloadManagerStateEventArgs : EventArgs {

        public DownloadManagerStateEventArgs(DownloadState state) {
            State = state;
        }

        public DownloadState State { get; private set; }

    }
}
