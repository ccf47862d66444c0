// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// A coordinate of a segment's start or end point (X0/Y0/X1/Y1 are the names the table uses).
    /// </summary>
    public enum PositionParameter
    {
        StartX = 0,
        StartY = 1,
        EndX = 2,
        EndY = 3,
        X0 = StartX,
        Y0 = StartY,
        X1 = EndX,
        Y1 = EndY,
    }
}
