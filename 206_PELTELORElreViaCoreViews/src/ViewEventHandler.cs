/*
 * Event handler signature taking a sender and ViewEventArgs.
 */
#region Using Directives


using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.Core.Views
{
    [ReleasedDelegate]
    public delegate void ViewEventHandler(object sender, ViewEventArgs e);
}
