// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// What changed in an update of graphical objects.
    /// </summary>
    public enum UpdationType
    {
        NothingChanged = 0,
        FirstUpdate = 1,
        ControlPoint = 2,
        ControlPoints = 3,
        SelectedControlPoint = 4,
        OldNewSelectedControlPoints = 5,
    }
}
