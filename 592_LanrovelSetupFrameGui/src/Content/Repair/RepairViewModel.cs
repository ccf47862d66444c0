/*
 * Drives repair. StartRepairingCommand is enabled only while the controller is Configured. When
 * executed, it requests Repair for failed packages and, if IsInstallAllSelected is set, Install
 * for missing ones. It then calls InstallNow and switches to the Progress view. State change
 * events refresh whether the command can run, and exceptions are logged and shown in an error
 * dialog.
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

namespace Lanrovel.Setup.Frame.Gui.Content.Repair
{
  public class RepairViewModel : BindableBase
  {
    #region Fields...
    private readonly IViewComposition composition;
    private readonly ISetupController controller;
    private readonly IDialogService dialogService;
    /// <summary>
    /// Backs IsInstallAllSelected. When true, missing packages are installed as part of the repair.
    /// </summary>
    private bool isInstallAllSelected;

    private readonly DelegateCommand repairInstallationCommand;
    #endregion

    #region Constructor(s)...
    public RepairViewModel(
        ISetupController controller,
        IEventAggregator eventAggregator,
        IViewComposition composition,
        IDialogService dialogService)
    {
      this.dialogService = dialogService;
      this.composition = composition;
      this.controller = controller;
      // OnStateChanged raises CanExecuteChanged so that the command's enabled state follows the
      // controller state.
      this.repairInstallationCommand = new DelegateCommand(this.OnStartRepair, this.CanExecuteRepair);

      ThreadOption thread = eventAggregator.GetValidThreadOption();
      eventAggregator?.GetEvent<SetupControllerStateEvent>().Subscribe(this.OnStateChanged, thread);
    }
    #endregion

    #region Properties...
    public bool IsInstallAllSelected
    {
      get => this.isInstallAllSelected;
      set => this.SetProperty(ref this.isInstallAllSelected, value);
    }

    public ICommand StartRepairingCommand => this.repairInstallationCommand;
    #endregion

    #region Event-Handlers...
    private void OnStateChanged(StateChangedEventArgs e)
    {
      this.repairInstallationCommand?.RaiseCanExecuteChanged();
    }

    private bool CanExecuteRepair()
    {
      return this.controller?.State == ControllerState.Configured;
    }

    private void OnStartRepair()
    {
      // No confirmation dialog is shown here, so the repair starts as soon as the state check
      // passes.
      if (this.controller.State != ControllerState.Configured)
        return;

      try
      {
        // The license terms are marked accepted before any package state is requested.
        this.controller.SetLicenseTermsAccepted(true);
        foreach (var packet in this.controller.Content.Packages)
        {
          // With IsInstallAllSelected false, a Failed package gets Repair and a Missing one keeps
          // its requested state. When it is true, the Missing one gets Install. Packages in any
          // other state are untouched.
          if (packet.CurrentState == PackageStateType.Failed)
            packet.RequestedState = RequestStateType.Repair;

          if (this.IsInstallAllSelected && packet.CurrentState == PackageStateType.Missing)
            packet.RequestedState = RequestStateType.Install;
        }

        this.controller.InstallNow();
        // Switching to Progress happens only after InstallNow returns without an exception.
        this.composition.ComposeView(ViewCompositionType.Progress);
      }
      catch (Exception ex)
      {
        // The exception is logged at Error level, then shown to the user.
        this.controller.Log(ex.ToString(), LogLevelType.Error);
        this.dialogService.ShowErrorAsync(ex).HandleTaskEnd(this.controller);
      }
    }
    #endregion
  }
}
