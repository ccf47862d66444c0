#region Using Directives


using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>
    /// Covered means the view is open but hidden behind others.
    /// </summary>
    public enum ViewVisibility
    {
        [ReleasedEnumMember]
        Visible,
        [ReleasedEnumMember]
        Covered,
        [ReleasedEnumMember]
        Closed,
        [ReleasedEnumMember]
        Hidden,
        // Read by the library manager editor (573): a view docked in the frame.
        Docked = 4200
    }
}
