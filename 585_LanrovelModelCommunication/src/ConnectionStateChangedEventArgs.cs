/*
 * Event data for a connection state change; IsOpen reads the connection's current state at each
 * access rather than storing it.
 */
using System;

namespace Lanrovel.Model.Communication
{
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionStateChangedEventArgs(IConnection connection)
        {
            Connection = connection;
        }

        public IConnection Connection { get; }

        public bool IsOpen => Connection.IsOpen;
    }
}
