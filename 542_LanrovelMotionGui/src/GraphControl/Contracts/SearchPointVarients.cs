// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// How a point on a curve is searched.
    /// </summary>
    public enum SearchPointVarients
    {
        RealResolution = 0,
        LessOrEqualMaximum = 1,
        MinEdge = 2,
        MaxEdge = 3,
    }
}
