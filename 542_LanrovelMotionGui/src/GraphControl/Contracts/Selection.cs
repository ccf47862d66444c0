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

        // The names the graph views (548) use.
        Added = Selected,
        Removed = Unselected,
        Deselected = Unselected,
        None = Unselected,

        // The derived graph view (548) clears the control point selection (index -1) so.
        ControlPoint = Unselected,
    }
}
