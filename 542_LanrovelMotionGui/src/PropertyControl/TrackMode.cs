// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// The mode of a track.
    /// </summary>
    public enum TrackMode
    {
        Normal = 0,
        FixedValue = 1,
        OnBlockingDetection = 2,
    }
}
