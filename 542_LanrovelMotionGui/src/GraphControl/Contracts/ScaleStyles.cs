// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// What a scale draws.
    /// </summary>
    public enum ScaleStyles
    {
        TicksAndTexts = 0,
        Ticks = 1,
        None = 2,
    }
}
