/*
 * Kind of access to a process value, none, read or write, each stored under a fixed number.
 */
namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.TypeGuid("{88453C7D-D652-4A27-A1B0-A1953BE49A5C}")]
    public enum ProcessValueAccess
    {
        [Core.Components.ReleasedEnumMember]
        None = 0,
        [Core.Components.ReleasedEnumMember]
        Read = 1,
        [Core.Components.ReleasedEnumMember]
        Write = 2
    }
}
