// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// How many objects are selected.
    /// </summary>
    public enum SelectionType
    {
        Zero = 0,
        Single = 1,
        Many = 2,
    }
}
