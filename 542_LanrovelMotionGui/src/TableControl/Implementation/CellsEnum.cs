// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.TableControl.Implementation
{
    /// <summary>
    /// The columns of the contactor table: icon, draw mode, then the editable left, right and
    /// length.
    /// </summary>
    internal enum CellsEnum
    {
        Icon = 0,
        DrawMode = 1,
        Left = 2,
        Right = 3,
        Line = 4,
    }
}
