// Written from its callers in this part: the motion GUI's contract, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Marks a curve drawn over time (the step curve). Nothing calls through it.
    /// </summary>
    public interface ITimeBasedSettings
    {
    }
}
