// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The role of a control point of an element.
    /// </summary>
    public enum ElementType
    {
        Start = 0,
        End = 1,
        Reference = 2,
        UpperLimit = 3,
    }
}
