/*
 * Prism event delivering a TransferEventArgs payload to subscribers.
 */
using Lanrovel.Safety.Model;
using Prism.Events;

namespace Lanrovel.Safety.Events
{
    public class TransferCompletedEvent : PubSubEvent<TransferEventArgs> { }
}
