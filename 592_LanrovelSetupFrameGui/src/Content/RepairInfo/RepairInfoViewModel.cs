/*
 * Supplies the repair information view with a Product string. The string joins the controller's
 * product title and the Middle part of the version helper's display version.
 */
#region Using...
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Gui;
using Prism.Mvvm;
#endregion

namespace Lanrovel.Setup.Frame.Gui.Content.RepairInfo
{
  public class RepairInfoViewModel : BindableBase
  {
    #region Fields...
    private readonly ISetupController controller;
    private readonly IVersionHelper versionHelper;
    #endregion

    #region Constructor(s)...
    // ReSharper disable once UnusedMember.Global
    public RepairInfoViewModel(ISetupController controller, IVersionHelper versionHelper)
        : base()
    {
      this.controller = controller;
      this.versionHelper = versionHelper;
    }
    #endregion

    #region Properties...
    /// <summary>
    /// With a null version helper the version part concatenates as empty, so a title X yields "X "
    /// with a trailing space. The property is virtual so that a subclass can replace it.
    /// </summary>
    public virtual string Product => this.controller?.Messages?.ProductTitle + " " +
             this.versionHelper?.GetDisplayVersion(this.controller).Middle;
    #endregion
  }
}
