/*
 * Reports that a track is being shown or hidden by id. Because it derives from CancelEventArgs, a
 * handler can set Cancel to stop the change.
 */
using System.ComponentModel;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class TrackVisibilityChangedEventArgs : CancelEventArgs
    {
        public TrackVisibilityChangedEventArgs(int trackId, bool isVisible)
            : base()
        {
            TrackId = trackId;
            IsVisible = isVisible;
        }
        public int TrackId { get; private set; }
        public bool IsVisible { get; private set; }
    }
}
