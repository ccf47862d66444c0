/*
 * Prism event that delivers a MutingAliveEventArgs payload to its subscribers.
 */
using Lanrovel.Safety.Model;
using Prism.Events;

namespace Lanrovel.Safety.Events
{
    public class MutingAliveEvent : PubSubEvent<MutingAliveEventArgs> { }
}
