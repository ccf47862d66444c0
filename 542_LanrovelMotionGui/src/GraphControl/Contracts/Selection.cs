// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Whether an element is selected.
    /// </summary>
    public enum Selection
    {
        Unselected = 0,
        Selected = 1,
    }
}
