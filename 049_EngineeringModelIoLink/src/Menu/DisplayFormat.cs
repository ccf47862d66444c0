/*
 * Number formats a menu entry can be shown in; Undefined is the default value.
 */
namespace Engineering.Model.IoLink.Menu
{
    public enum DisplayFormat
    {
        Undefined,
        Bin,
        Hex,
        Dec,
        DecX
    }
}
