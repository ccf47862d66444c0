// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// The end of a segment a boundary condition stands at.
    /// </summary>
    public enum MarginType
    {
        Start = 0,
        End = 1,
    }
}
