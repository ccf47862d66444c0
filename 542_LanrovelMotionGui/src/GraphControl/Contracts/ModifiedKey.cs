// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The modifier key held while selecting.
    /// </summary>
    public enum ModifiedKey
    {
        None = 0,
        CTRL = 1,
        SHIFT = 2,
    }
}
