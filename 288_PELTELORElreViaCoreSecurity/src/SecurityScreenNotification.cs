/*
 * Events sent to security screen tabs through ISecurityScreenTab.Notify.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>
    /// The values are implicit, so they number from zero in declaration order, and reordering the
    /// members changes them.
    /// </summary>
    public enum SecurityScreenNotification
    {
        [ReleasedEnumMember]
        ParentHandleCreated,

        [ReleasedEnumMember]
        ParentHandleDestroyed,

        [ReleasedEnumMember]
        PrimaryProjectSwitchedOff,

        [ReleasedEnumMember]
        PrimaryProjectSwitchedOn,

        [ReleasedEnumMember]
        PrimaryProjectLoadFinished,

        [ReleasedEnumMember]
        Visible,

        [ReleasedEnumMember]
        Invisible,

        [ReleasedEnumMember]
        WorkspaceObjectChanged
    }
}
