using System;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// This class is used to transport the track object information between curve editors.
    /// </summary>
    [Serializable()]
    public class TrackClipboardObject
    {
        /// <summary>
        /// Working direction that has to be copied to clipboard.
        /// </summary>
        public string WorkingDirection { get; set; }

        /// <summary>
        /// Mode of operation that has to be copied to clipboard.
        /// </summary>
        public string TrackMode { get; set; }
    }
}
