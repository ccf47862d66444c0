/*
 * Horizontal or vertical orientation, stored as 0 and 1.
 */
namespace PELTELOR.ElreVia.CFCObject
{
    public enum Orientation
    {
        [Core.Components.ReleasedEnumMember]
        Horizontal = 0,
        [Core.Components.ReleasedEnumMember]
        Vertical = 1
    }
}
