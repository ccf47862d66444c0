/*
 * Bundles a device with a protection state as event data; both are fixed by the constructor and
 * exposed through read-only properties.
 */
using System;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Password.Contracts.Model
{
    public class ProtectionStateEventArgs : EventArgs
    {
        private readonly IDevice _device;
        private readonly ProtectionState _protectionState;

        /// <summary>
        /// Neither argument is checked, so null reaches Device unchanged.
        /// </summary>
        public ProtectionStateEventArgs(IDevice device, ProtectionState protectionState)
        {
            _device = device;
            _protectionState = protectionState;
        }
       
        public IDevice Device => _device;
        public ProtectionState ProtectionState => _protectionState;
    }
}
