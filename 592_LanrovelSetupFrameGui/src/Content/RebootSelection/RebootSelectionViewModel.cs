/*
 * Exposes the controller's reboot approval as a bindable DoAutoReboot flag. Reads come from
 * IsRebootApproved, and writes go through ApproveReboot followed by change notification.
 */
#region Using...
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Gui;
using Prism.Mvvm;
#endregion

namespace Lanrovel.Setup.Frame.Gui.Content.RebootSelection
{
  public class RebootSelectionViewModel : BindableBase
  {
    #region Fields...
    private readonly ISetupController controller;
    #endregion

    #region Constructor(s)...
    public RebootSelectionViewModel(ISetupController controller)
    {
      this.controller = controller;
    }
    #endregion

    #region Properties...
    public bool DoAutoReboot
    {
      // A null controller reads as false.
      get => this.controller?.IsRebootApproved ?? false;
      set
      {
        // Unchanged values are skipped, so ApproveReboot and the notification run only on a real
        // change. Without a controller the set is ignored.
        if (this.DoAutoReboot == value || this.controller == null)
          return;

        this.controller.ApproveReboot(value);
        this.RaisePropertyChanged(nameof(this.DoAutoReboot));
      }
    }
    #endregion
  }
}
