/*
 * Drives uninstallation. StartRemovingCommand is enabled only while the controller is Configured,
 * and it asks the user to confirm before Remove runs. Remove marks every removable package and its
 * features Absent, calls InstallNow and switches the view to Progress. A subscription to
 * SetupControllerStateEvent re-evaluates the command on each state change. Exceptions are logged
 * and shown in an error dialog.
 */
#region Using
using System;
using System.Windows.Input;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.EventArguments;
using Lanrovel.Setup.Frame.Gui;
using Lanrovel.Setup.Frame.Gui.Common.Events;
using Lanrovel.Setup.Frame.Gui.Contracts;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
#endregion

namespace Lanrovel.Setup.Frame.Gui.Content.Remove
{
  public class RemoveViewModel : BindableBase
  {
    #region Fields...
    private readonly IViewComposition composition;
    private readonly ISetupController controller;
    private readonly IDialogService dialogService;
    private readonly DelegateCommand removeInstallationCommand;
    #endregion

    #region Constructor(s)...
    public RemoveViewModel(
        ISetupController controller,
        IEventAggregator eventAggregator,
        IViewComposition composition,
        IDialogService dialogService)
    {
      this.dialogService = dialogService;
      this.composition = composition;
      this.controller = controller;
      // CanExecuteRemove gates the command. OnStateChanged calls RaiseCanExecuteChanged so that
      // bound buttons refresh when the state enters or leaves Configured.
      this.removeInstallationCommand = new DelegateCommand(this.OnStartRemove, this.CanExecuteRemove);

      ThreadOption thread = eventAggregator.GetValidThreadOption();
      eventAggregator?.GetEvent<SetupControllerStateEvent>().Subscribe(this.OnStateChanged, thread);
    }
    #endregion

    #region Properties...
    public ICommand StartRemovingCommand => this.removeInstallationCommand;
    #endregion

    #region Event-Handlers...
    private bool CanExecuteRemove()
    {
      return this.controller?.State == ControllerState.Configured;
    }

    private void OnStartRemove()
    {
      // The state is checked again here because the command can be invoked without going through
      // CanExecute.
      if (this.controller.State != ControllerState.Configured)
        return;

      this.dialogService.ShowConfirmationAsync(
          string.Format(TextData.PopupCaption, this.controller.Content.SetupApplicationTitle),
          string.Format(TextData.PopupQuestion, this.controller.Content.SetupShortTitle),
          DialogIcon.Question,
          DialogButtons.Ok | DialogButtons.Cancel | DialogButtons.Close).HandleTaskEnd(this.controller, (res) =>
              {
                // Any result other than Cancel, including Close, goes on with removal.
                if (res != DialogResult.Cancel)
                  this.Remove();
              });
    }

    private void OnStateChanged(StateChangedEventArgs e)
    {
      this.removeInstallationCommand?.RaiseCanExecuteChanged();
    }

    private void Remove()
    {
      try
      {
        // The license terms are marked accepted before InstallNow runs.
        this.controller.SetLicenseTermsAccepted(true);
        foreach (var package in this.controller.Content.Packages)
        {
          // Only packages that pass IsRemovable are changed, and every feature of such a package
          // is also set Absent. Other packages keep their requested state.
          if (package.IsRemovable())
          {
            package.RequestedState = RequestStateType.Absent;
            foreach (var feature in package.Features)
              feature.RequestedState = FeatureStateType.Absent;
          }
        }

        this.controller.InstallNow();
        // The view switches to Progress only if InstallNow returns without throwing. Otherwise the
        // catch block runs and the current view stays.
        this.composition.ComposeView(ViewCompositionType.Progress);
      }
      catch (Exception ex)
      {
        // The full exception text is logged at Error level before the dialog is shown.
        this.controller.Log(ex.ToString(), LogLevelType.Error);
        this.dialogService.ShowErrorAsync(ex).HandleTaskEnd(this.controller);
      }
    }
    #endregion
  }
}
