/*
 * Prism event-aggregator event whose subscribers receive a ConnectionState value each time it is
 * published.
 */
using Lanrovel.Safety.Integration.Adapters;
using Prism.Events;

namespace Lanrovel.Safety.Events
{
    public class ConnectionStateChangedEvent : PubSubEvent<ConnectionState> { }
}
