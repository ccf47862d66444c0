/*
 * Event handler signature taking a sender and ViewCancelEventArgs.
 */
#region Using Directives


using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.Core.Views
{
    [ReleasedDelegate]
    public delegate void ViewCancelEventHandler(object sender, ViewCancelEventArgs e);
}
