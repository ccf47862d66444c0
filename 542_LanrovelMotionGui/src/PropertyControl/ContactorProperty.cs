// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// An editable property of a contactor (the contactor table's editable columns).
    /// </summary>
    public enum ContactorProperty
    {
        Left = 0,
        Right = 1,
        Length = 2,
    }
}
