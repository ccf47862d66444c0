// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// How the horizontal scale may be traversed.
    /// </summary>
    public enum TraverseType
    {
        Fixed = 0,
        Start = 1,
        Limited = 2,
        Unlimited = 3,
        Modulo = 4,
    }
}
