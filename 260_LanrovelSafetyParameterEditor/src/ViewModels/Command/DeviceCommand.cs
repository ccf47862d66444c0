/*
 * Base for device commands: it keeps the communication service and, unless a subclass overrides
 * CanExecute, enables the command only while the connection state is Connected.
 */
using Lanrovel.Safety.Common;
using Lanrovel.Safety.Services;
using Adapters = Lanrovel.Safety.Integration.Adapters;

namespace Lanrovel.SafetyParameterEditor.ViewModels.Command
{
  public class DeviceCommand : CommandBase
  {
    public DeviceCommand(IDeviceCommunication deviceCommunication)
    {
      DeviceCommunication = deviceCommunication;
    }

    protected IDeviceCommunication DeviceCommunication { get; }

    protected bool IsConnected => this.DeviceCommunication.ConnectionState == Adapters.ConnectionState.Connected;

    protected override bool CanExecute()
    {
      return IsConnected;
    }
  }
}
