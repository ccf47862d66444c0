/*
 * Prism event whose payload type is the event class itself, which declares no data of its own.
 */
using Prism.Events;

namespace Lanrovel.Safety.Events
{
    public class DeviceParametersetChangedEvent : PubSubEvent<DeviceParametersetChangedEvent> { }
}
