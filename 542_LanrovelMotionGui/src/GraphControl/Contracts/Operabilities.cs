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

        // The graph and tappet views (548) name these.
        Edit = VaryPoints,
        HorizontalMove = Move,
        DeviceCapabilityEdit = 32,
        All = Move | Slide | Split | Vary | VaryPoints,
    }
}
