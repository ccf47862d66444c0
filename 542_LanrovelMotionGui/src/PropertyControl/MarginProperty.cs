// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// A boundary condition of a segment: velocity, acceleration and jerk at its start and end (Vstart/Vstop, ... are the names the condition table uses).
    /// </summary>
    public enum MarginProperty
    {
        VelocityStart = 0,
        VelocityEnd = 1,
        AccelerationStart = 2,
        AccelerationEnd = 3,
        JerkStart = 4,
        JerkEnd = 5,
        Vstart = VelocityStart,
        Vstop = VelocityEnd,
        Astart = AccelerationStart,
        Astop = AccelerationEnd,
        Jstart = JerkStart,
        Jstop = JerkEnd,

        // The names the property view (548) uses.
        VelocityStartCondition = VelocityStart,
        VelocityEndCondition = VelocityEnd,
        AccelerationStartCondition = AccelerationStart,
        AccelerationEndCondition = AccelerationEnd,
        JerkStartCondition = JerkStart,
        JerkEndCondition = JerkEnd,
    }
}
