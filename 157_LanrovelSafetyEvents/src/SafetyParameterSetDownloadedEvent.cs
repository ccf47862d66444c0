/*
 * Prism event whose payload type is itself, with no data of its own.
 */
using Prism.Events;

namespace Lanrovel.Safety.Events
{
    public class SafetyParameterSetDownloadedEvent : PubSubEvent<SafetyParameterSetDownloadedEvent> { }
}
