// Written from its callers in this part: the motion GUI's contract, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The capability module that slides an element.
    /// </summary>
    public interface ISlidable : IOperatable
    {
        bool CanSlide { get; set; }
    }
}
