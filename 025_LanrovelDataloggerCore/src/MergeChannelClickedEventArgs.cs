using System;

namespace Lanrovel.Datalogger.Core
{
    /// <summary>
    /// Event data for a request to insert a merge channel at a channel number.
    /// </summary>
    public class MergeChannelClickedEventArgs : EventArgs
    {
        public short ChannelNumber { get; set; }
    }
}
