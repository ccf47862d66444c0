/*
 * Reasons a view gets opened: unknown, by user interaction, or by implicit restore.
 */
#region Using Directives

using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.Core.Views
{
    public enum OpenViewReason
    {
        [ReleasedEnumMember]
        Unknown,
        [ReleasedEnumMember]
        ByUserInteraction,
        [ReleasedEnumMember]
        ByImplicitRestore
    }
}
