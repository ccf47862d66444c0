/*
 * Event data pairing a device with one AxisDriveFaultState, so a handler learns which axis of that
 * device has which fault state.
 */
namespace Lanrovel.Model.Device
{
    public class DriveFaultEventArgs : DeviceEventArgs
    {
        private readonly AxisDriveFaultState driveFaultState;

        public DriveFaultEventArgs(IDevice device, AxisDriveFaultState driveFaultState)
            :
            base(device)
        {
            this.driveFaultState = driveFaultState;
        }

        public AxisDriveFaultState DriveFaultState
        {
            get { return this.driveFaultState; }
        }
    }
}
