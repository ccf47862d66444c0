// Written from its callers in this part: the motion GUI's contract, declared by no part.
using Lanrovel.Motion.Gui.GraphControl.Implementation;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// An element that holds the transform from real to screen coordinates it is drawn with.
    /// </summary>
    public interface ITransformHolder
    {
        NativeTransform NativeTransform { get; }
    }
}
