using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Strategies
{
    /// <summary>
    /// Reads and sets the controller state of the device it was handed out for.
    /// </summary>
    public interface IControllerState
    {
        bool HasControllerState { get; }

        IControllerStateResult ReadControllerState();

        IControllerStateResult SetControllerState(ControllerState controllerState);
    }
}
