/*
 * Event handler signature taking a sender and ModalViewCancelEventArgs.
 */
#region Using Directives


using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.Core.Views
{
    [ReleasedDelegate]
    public delegate void ModalViewCancelEventHandler(object sender, ModalViewCancelEventArgs e);
}
