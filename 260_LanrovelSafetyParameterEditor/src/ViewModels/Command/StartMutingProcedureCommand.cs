/*
 * Starts the muting procedure. The user must first pass a password check dialog; the command then
 * publishes the muting toggle event and opens the muting parameter window, keeping that window in
 * a field until it closes. While the window is open, invoking the command again only brings it to
 * the front, with no second password prompt. Both steps cast the dialog control to a WPF Window,
 * so the factory must return Window-derived controls for these dialog types.
 */
using Lanrovel.Safety.Events;
using Lanrovel.Safety.Services;
using Prism.Events;
using System;
using System.Windows;

namespace Lanrovel.SafetyParameterEditor.ViewModels.Command
{
  internal class StartMutingProcedureCommand : DeviceCommand
  {
    private readonly IDialogFactory dialogFactory;
    private readonly IEventAggregator eventAggregator;
    private readonly bool isStartMutingProcedureAvailable;
    private IDialogControl mutingDialog;

    public bool IsMutingDialogOpened => mutingDialog != null;

    public StartMutingProcedureCommand(IDeviceCommunication deviceCommunication, IDialogFactory dialogFactory, IEventAggregator eventAggregator, bool isStartMutingProcedureAvailable): base(deviceCommunication)
    {
      if (dialogFactory == null)
      {
        return;
      }

      this.dialogFactory = dialogFactory;
      this.eventAggregator = eventAggregator;

      this.isStartMutingProcedureAvailable = isStartMutingProcedureAvailable;
    }

    protected override void Execute()
    {             
      if (mutingDialog != null)
      {
        ((Window)mutingDialog).Activate();
        return;
      }

      if (!ValidatePassword())
      {
        return;
      }

      ShowMutingDialog();
    }

    protected override bool CanExecute()
    {
      // Replaces the base rule and needs both the availability flag fixed at construction and a
      // Connected state.
      return this.isStartMutingProcedureAvailable && IsConnected;
    }

    private bool ValidatePassword()
    {
      IDialogControl passwordForMutingDialog = dialogFactory.GetDialogControl(DialogType.VerifyMutingPasswordWindow);
      passwordForMutingDialog.ShowControl();

      bool isPasswordValid = false;

      // A null result counts as a failed check, the same as false.
      if (passwordForMutingDialog.ControlResult.HasValue)
      {
        isPasswordValid = passwordForMutingDialog.ControlResult.Value;
      }

      return isPasswordValid;
    }

    private void ShowMutingDialog()
    {
      eventAggregator.GetEvent<ToggleDeviceFunctionsOnMutingEvent>()?.Publish(EventArgs.Empty);

      mutingDialog = dialogFactory.GetDialogControl(DialogType.MutingParameterSetWindow);
      ((Window)mutingDialog).Closed += StartMutingProcedureCommand_WindowClosed;
      mutingDialog.ShowControl();
    }

    private void StartMutingProcedureCommand_WindowClosed(object sender, EventArgs e)
    {
      ((Window)mutingDialog).Closed -= StartMutingProcedureCommand_WindowClosed;
      this.mutingDialog = null;
    }
  }
}
