// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The stage of an update of graphical objects.
    /// </summary>
    public enum UpdationState
    {
        StartUpdation = 0,
        Updating = 1,
        InDrag = 2,
        CommitUpdation = 3,
        Updated = 4,
        End = 5,
    }
}
