// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// A property of a tappet or its track.
    /// </summary>
    public enum TappetTrackField
    {
        Left = 0,
        Right = 1,
        Length = 2,
        WorkDirection = 3,
        Mode = 4,

        // The names the property view (548) uses.
        Position = Left,
        WorkingDirection = WorkDirection,
        TrackMode = Mode,
        Distance = 5,
    }
}
