/*
 * A connection on a channel, identified by Id, with open state, a property bag and credentials
 * that can be set and then written.
 */
using System.Collections.Generic;

namespace Lanrovel.Model.Communication
{
    public interface IConnection
    {
        IChannel Channel { get; }

        string Id { get; }

        bool IsOpen { get; }

        IDictionary<string, object> Properties { get; }

        Credentials Credentials { get; set; }

        bool StoreCredentials { get; }

        void WriteCredentials();
    }
}
