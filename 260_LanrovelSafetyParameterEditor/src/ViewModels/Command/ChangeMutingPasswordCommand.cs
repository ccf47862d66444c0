/*
 * Opens the muting-password change dialog, and is enabled only while its own flag is set and the
 * device connection state is anything other than NotConnected. The flag starts from the
 * constructor argument and flips each time the muting toggle event is published, for example by
 * StartMutingProcedureCommand as it opens the muting window. Each flip raises CanExecuteChanged so
 * bound controls query CanExecute again.
 */
using System;
using Lanrovel.Safety.Common;
using Lanrovel.Safety.Events;
using Lanrovel.Safety.Services;
using Prism.Events;
using Adapters = Lanrovel.Safety.Integration.Adapters;

namespace Lanrovel.SafetyParameterEditor.ViewModels.Command
{
  internal class ChangeMutingPasswordCommand : DeviceCommand
  {
    private readonly IDialogFactory dialogFactory;
    private bool canExecute;
    private readonly IEventAggregator eventsAggregator;

    public ChangeMutingPasswordCommand(IDeviceCommunication deviceCommunication, IEventAggregator eventAggregator, IDialogFactory dialogFactory, bool canExecute) : base(deviceCommunication)
    {
      // A null factory makes the constructor return before anything is stored, leaving the flag
      // false and no event subscription made.
      if (dialogFactory == null)
      {
        return;
      }

      this.dialogFactory = dialogFactory;
      eventsAggregator = eventAggregator;
      this.canExecute = canExecute;

      eventsAggregator?.GetEvent<ToggleDeviceFunctionsOnMutingEvent>()?.Subscribe(OnToggleDeviceFunctionsEvent);
    }

    protected override void Execute()
    {
      IDialogControl dialogControl = dialogFactory.GetDialogControl(DialogType.ChangeMutingPasswordWindow);
      dialogControl?.ShowControl();
    }

    protected override bool CanExecute()
    {
      bool isConnected = this.DeviceCommunication.ConnectionState == Adapters.ConnectionState.NotConnected;
      return canExecute && !isConnected;
    }

    private void OnToggleDeviceFunctionsEvent(EventArgs obj)
    {
      // Flipping rather than setting means two publications restore the flag to its starting
      // value.
      canExecute = !canExecute;
      InvokeCanExecuteChanged();
    }
  }
}
