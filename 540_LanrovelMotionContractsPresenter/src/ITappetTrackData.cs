/*
 * Data for one tappet track: name, working direction, absolute or relative mode, and Left, Right
 * and Length numbers.
 */
using Lanrovel.Motion.Contracts.Math;
using MotionNumber = Lanrovel.Motion.Contracts.Math.INumber;

namespace Lanrovel.Motion.Contracts.Presenter
{
    public interface ITappetTrackData
    {
        string TrackName { get; }

        WorkingDirection WorkDirection { get; }

        TrackModeKind TrackMode { get; }

        MotionNumber Left { get; }

        MotionNumber Right { get; }

        MotionNumber Length { get; }
    }
}
