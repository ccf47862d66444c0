// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The area of a graphical element a point is searched in.
    /// </summary>
    [System.Flags]
    public enum SearchAreas
    {
        Object = 1,
        ObjectArea = 2,
        Border = 4,
        ControlPoints = 8,
        CurveArea = 16,
        ForegroundArea = 32,
        Internal = 64,
        Middle = 128,
        PointerPath = 256,
        SlidableArea = 512,
    }
}
