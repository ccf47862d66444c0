// Written from its callers in this part: the motion GUI's contract, declared by no part.
using System.Drawing;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// A track of the tappet view.
    /// </summary>
    public interface ITrack : IGraphicalElement
    {
        int TrackID { get; }

        float YCentre { get; }

        float YPositionCurrent { get; }

        Lanrovel.Motion.Gui.PropertyControl.WorkingDirection WorkingDirection { get; set; }

        bool IsTrackNearPoint(Point point);
    }
}
