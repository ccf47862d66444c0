/*
 * Prism event delivering an ISafetyParameter payload to subscribers.
 */
using Lanrovel.Safety.Model;
using Prism.Events;

namespace Lanrovel.Safety.Events
{
    public class ParameterValueChangedEvent : PubSubEvent<ISafetyParameter> { }
}
