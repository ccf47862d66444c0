using System;
using System.IO;

namespace Lanrovel.Safety.Integration.Adapters
{
    public enum ConnectionState
    {
        Offline,
        Online,
        ConnectedOffline,
        ConnectedOnline
    }
}
