/*
 * Event data that pairs a device, held by the DeviceEventArgs base, with one ApplicationState
 * value fixed at construction and returned unchanged.
 */
namespace Lanrovel.Model.Device
{
    public class ApplicationStateEventArgs : DeviceEventArgs
    {
        private readonly ApplicationState applicationState;

        public ApplicationStateEventArgs(IDevice device, ApplicationState applicationState)
            :
            base(device)
        {
            this.applicationState = applicationState;
        }

        public ApplicationState ApplicationState
        {
            get { return this.applicationState; }
        }
    }
}
