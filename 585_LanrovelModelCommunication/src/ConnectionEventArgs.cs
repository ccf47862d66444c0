/*
 * Event data that carries a single IConnection, set once in the constructor and then fixed.
 */
using System;

namespace Lanrovel.Model.Communication
{
    public class ConnectionEventArgs : EventArgs
    {
        public ConnectionEventArgs(IConnection connection)
        {
            Connection = connection;
        }

        public IConnection Connection { get; private set; }
    }
}
