// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The operations a graphical object allows.
    /// </summary>
    [System.Flags]
    public enum Operabilities
    {
        None = 0,
        Move = 1,
        Slide = 2,
        Split = 4,
        Vary = 8,
        VaryPoints = 16,
    }
}
