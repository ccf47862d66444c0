// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The priority of a tool tip; lower ones are not shown.
    /// </summary>
    public enum ToolTipPriority
    {
        Low = 0,
        Normal = 1,
        High = 2,

        Moderate = Normal,
    }
}
