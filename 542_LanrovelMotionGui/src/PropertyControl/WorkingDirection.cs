// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// The working direction of a track.
    /// </summary>
    public enum WorkingDirection
    {
        Positive = 0,
        Negative = 1,
        Both = 2,
        Forward = 3,
        Backward = 4,
        All = 5,
        FixedAngle = 6,
    }
}
