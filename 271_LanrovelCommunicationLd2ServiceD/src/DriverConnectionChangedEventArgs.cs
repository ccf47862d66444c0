/*
 * Event data for a driver connection change, holding the connection address, whether it is open,
 * and whether the device was exchanged.
 */
using Lanrovel.Communication.Ld2.Service.Contracts;
using System;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public class DriverConnectionChangedEventArgs : EventArgs
    {
        public DriverConnectionChangedEventArgs(bool isOpen, IConnectionAddress connection, bool isExchangedDevice)
        {
            IsOpen = isOpen;
            Connection = connection;
            // A closed connection never reports an exchanged device, because a false isOpen forces
            // this flag to false.
            IsExchangedDevice = isOpen && isExchangedDevice;
        }

        public IConnectionAddress Connection { get; }
        public bool IsExchangedDevice { get; }
        public bool IsOpen { get; }
    }
}
