// Written from its callers in this part: the motion GUI's contract, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// A kind of scale; the scale definitions derive from ScaleBase, which names it. Nothing
    /// calls through it.
    /// </summary>
    public interface IScaleDefinition
    {
    }
}
