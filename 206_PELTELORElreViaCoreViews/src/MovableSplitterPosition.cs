/*
 * Splitter states for IViewHasMovableSplitter: not applicable, restored, or either of the two
 * panes minimized.
 */
#region Using Directives

using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.Core.Views
{
    public enum MovableSplitterPosition
    {
        [ReleasedEnumMember]
        NotApplicable,
        [ReleasedEnumMember]
        Restored,
        [ReleasedEnumMember]
        Pane1Minimized,
        [ReleasedEnumMember]
        Pane2Minimized
    }
}
