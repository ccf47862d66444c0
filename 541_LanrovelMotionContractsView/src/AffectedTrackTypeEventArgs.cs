using System;
using System.Collections.ObjectModel;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// EventArgs with track details for track file type changes
    /// </summary>
    public class AffectedTrackTypeEventArgs : EventArgs
    {
        /// <summary>
        /// Null until SetTrackIds is called, so readers of TrackIds must check for null.
        /// </summary>
        private Collection<int> trackIds;

        /// <summary>
        /// Ids of the tracks that has to be updated.
        /// </summary>
        public Collection<int> TrackIds
        {
            get
            {
                return trackIds;
            }
        }

        /// <summary>
        /// Sets new trackId on rename of track.
        /// </summary>
        /// <param name="newTrackIds">Array of TrackIds</param>
        public void SetTrackIds(Collection<int> newTrackIds)
        {
            // Stores the caller's collection itself, so later changes to it show through TrackIds.
            trackIds = newTrackIds;
        }

        /// <summary>
        /// Type of affected Track -Curve/Tappet/All
        /// </summary>
        public TrackType TrackType
        {
            // Settable at any time, unlike the constructor-set arguments in the other event
            // classes here.
            get;
            set;
        }
    }
}
