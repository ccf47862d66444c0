/*
 * Event data for a sequence of devices, stored as passed. Deriving from CancelEventArgs gives it a
 * Cancel flag that handlers can set.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Lanrovel.Model.Device
{
    public class DevicesEventArgs : CancelEventArgs
    {
        private readonly IEnumerable<IDevice> devices;

        public DevicesEventArgs(IEnumerable<IDevice> devices)
        {
            this.devices = devices;
        }

        public IEnumerable<IDevice> Devices
        {
            get { return this.devices; }
        }
    }
}
