// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// A derived profile that can be shown.
    /// </summary>
    public enum ProfileParameter
    {
        Velocity = 0,
        Acceleration = 1,
        Jerk = 2,
    }
}
