/*
 * Event data that pairs a device with a protection state, both fixed once at construction and
 * exposed through read-only properties.
 */
using Lanrovel.Model.Device;
using System;

namespace Lanrovel.Model.Password
{
    public class ProtectionStateEventArgs : EventArgs
    {
        private readonly IDevice _device;
        private readonly ProtectionState _protectionState;

        /// <summary>
        /// Neither argument is checked, so Device may hold null.
        /// </summary>
        public ProtectionStateEventArgs(IDevice device, ProtectionState protectionState)
        {
            _device = device;
            _protectionState = protectionState;
        }

        public IDevice Device
        {
            get
            {
                return _device;
            }
        }
        public ProtectionState ProtectionState
        {
            get
            {
                return _protectionState;
            }
        }
    }
}
