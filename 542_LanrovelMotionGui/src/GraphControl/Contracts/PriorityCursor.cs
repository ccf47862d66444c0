// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The cursor shown, by priority.
    /// </summary>
    public enum PriorityCursor
    {
        Low = 0,
        Standard = 1,
        Pre = 2,
        Active = 3,
        Add = 4,
        Remove = 5,
        Selected = 6,
        Unselect = 7,
        Unselected = 8,
        ReadOnlyMode = 9,
    }
}
