/*
 * Reports a new connection state for one device, which is given as the host's untyped device
 * object, as the communication adapter's calls take it.
 */
using System;
using System.IO;

namespace Lanrovel.Safety.Integration.Adapters
{
    public class ConnectionStateEventArgs : EventArgs
    {
        public ConnectionStateEventArgs(object engineeringDevice, ConnectionState connectionState)
        {
            EngineeringDevice = engineeringDevice;
            ConnectionState = connectionState;
        }

        public object EngineeringDevice { get; private set; }

        public ConnectionState ConnectionState { get; private set; }
    }
}
