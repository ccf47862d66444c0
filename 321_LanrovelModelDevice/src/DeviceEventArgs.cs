/*
 * Base event data holding the device an event concerns, set once at construction.
 */
using System;

namespace Lanrovel.Model.Device
{
    public class DeviceEventArgs : EventArgs
    {
        private readonly IDevice device;

        public DeviceEventArgs(IDevice device)
        {
            this.device = device;
        }

        public IDevice Device
        {
            get { return this.device; }
        }
    }
}
