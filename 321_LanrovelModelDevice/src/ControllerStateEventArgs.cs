/*
 * Event data that pairs a device, held by the DeviceEventArgs base, with one ControllerState value
 * fixed at construction and returned unchanged.
 */
namespace Lanrovel.Model.Device
{
    public class ControllerStateEventArgs : DeviceEventArgs
    {
        private readonly ControllerState controllerState;

        public ControllerStateEventArgs(IDevice device, ControllerState controllerState)
            :
            base(device)
        {
            this.controllerState = controllerState;
        }

        public ControllerState ControllerState
        {
            get { return this.controllerState; }
        }
    }
}
