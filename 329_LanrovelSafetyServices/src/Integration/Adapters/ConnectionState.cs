using System;
using System.IO;

namespace Lanrovel.Safety.Integration.Adapters
{
    public enum ConnectionState
    {
        Offline,
        Online,
        // The names the device communication uses for the same two states.
        ConnectedOffline = Offline,
        ConnectedOnline = Online,
        Connected = Online,
        NotConnected = Offline,
        /// <summary>The communication with a connected device broke off.</summary>
        ConnectionLost = 2,
        /// <summary>Online against the local database only: reads and writes are refused.</summary>
        OnlineLocal = 4851,
        /// <summary>The connection to the device is being set up.</summary>
        Connecting = 4852,
        Stopped = ConnectionLost
    }
}
