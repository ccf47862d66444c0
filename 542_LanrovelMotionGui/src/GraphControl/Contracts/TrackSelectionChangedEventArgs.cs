/*
 * Reports that a track is being selected or deselected by id. Because it derives from
 * CancelEventArgs, a handler can set Cancel to stop the change.
 */
using System.ComponentModel;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class TrackSelectionChangedEventArgs : CancelEventArgs
    {
        public TrackSelectionChangedEventArgs(int trackId, bool isSelect)
            : base()
        {
            TrackId = trackId;
            IsSelect = isSelect;
        }
        public int TrackId { get; private set; }
        public bool IsSelect { get; private set; }
    }
}
