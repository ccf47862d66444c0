using System;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// EventArgs with track details for track file type changes
    /// </summary>
    public class TrackFileTypeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the TrackFileTypeEventArgs class.
        /// </summary>
        /// <param name="trackId">Id of the track</param>
        /// <param name="trackType">Type of the track as Curve/Tappet/All</param>
        public TrackFileTypeEventArgs(int trackId, TrackType trackType)
        {
            // Both values are fixed at construction; TrackType All marks a change that touches
            // curve and tappet.
            TrackId = trackId;
            TrackType = trackType;
        }

        /// <summary>
        /// Gets the id of the track.
        /// </summary>
        public int TrackId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the type of the track as Curve/Tappet/All
        /// </summary>
        public TrackType TrackType
        {
            get;
            private set;            
        }
    }
}
