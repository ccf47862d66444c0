/*
 * Prism event whose payload is typed as EventArgs.
 */
using Prism.Events;
using System;

namespace Lanrovel.Safety.Events
{
    public class PrepareMutingCommandAbortedEvent : PubSubEvent<EventArgs> { }
}
