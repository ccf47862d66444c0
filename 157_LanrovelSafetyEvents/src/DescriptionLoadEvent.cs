/*
 * Prism event-aggregator event whose payload is a single bool value.
 */
using Prism.Events;

namespace Lanrovel.Safety.Events
{
    public class DescriptionLoadEvent : PubSubEvent<bool> { }
}
