// Written from its callers in this part: the motion GUI's contract, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// A graphical object drawn as a line through function points.
    /// </summary>
    public interface ILinearGraphicalObject
    {
        bool ShowFunctionPoints { get; set; }
    }
}
