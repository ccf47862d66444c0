// Written from its callers in this part: the motion GUI's contract, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Implementation.Strategy
{
    /// <summary>
    /// The bases the two search strategies name: one searches the points themselves, the
    /// other the path through them. Their work is in the strategies.
    /// </summary>
    internal abstract class PointSearchBase
    {
    }

    internal abstract class PathSearchBase
    {
    }
}
