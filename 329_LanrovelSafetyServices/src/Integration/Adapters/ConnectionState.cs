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
        ConnectedOnline = Online
    }
}
