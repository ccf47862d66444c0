/*
 * Event data for a transport connection change: the constructor stores the transport that reports
 * it and its new connection state, both read-only afterwards.
 */
using System;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionStateChangedEventArgs(IDataTransport transport, ConnectionState stateOfConnection)
        {
            Transport = transport;
            StateOfConnection = stateOfConnection;
        }

        public ConnectionState StateOfConnection { get; }
        public IDataTransport Transport { get; }
    }
}
