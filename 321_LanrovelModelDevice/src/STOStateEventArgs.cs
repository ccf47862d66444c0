/*
 * Event data pairing a device with an AxisSTOState, so handlers learn which axis has which STO
 * state.
 */
namespace Lanrovel.Model.Device
{
    public class STOStateEventArgs : DeviceEventArgs
    {
        private readonly AxisSTOState stoState;

        public STOStateEventArgs(IDevice device, AxisSTOState stoState)
            :
            base(device)
        {
            this.stoState = stoState;
        }

        public AxisSTOState STOState
        {
            get { return this.stoState; }
        }
    }
}
