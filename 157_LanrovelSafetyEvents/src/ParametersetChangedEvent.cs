/*
 * Prism event whose payload is a Checksum value.
 */
using Lanrovel.Safety.Model;
using Prism.Events;

namespace Lanrovel.Safety.Events
{
    public class ParametersetChangedEvent : PubSubEvent<Checksum> { }
}
