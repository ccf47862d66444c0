/*
 * Event data that holds one ToolsState value from the constructor; the private setter keeps
 * handlers from changing it.
 */
using System;

namespace Lanrovel.Services.Packages {
    public class DownloadManagerToolsStateEventArgs : EventArgs {
        public DownloadManagerToolsStateEventArgs(ToolsState toolsState) {
            ToolsState = toolsState;
        }

        public ToolsState ToolsState { get; private set; }
    }
}
