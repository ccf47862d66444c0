/*
 * Prism event that carries ControllerErrorEventArgs from the publisher to each subscriber.
 */
using Lanrovel.Setup.Frame.Contracts.EventArguments;
using Prism.Events;

namespace Lanrovel.Setup.Frame.Gui.Common.Events
{
    public class SetupControllerErrorEvent : PubSubEvent<ControllerErrorEventArgs>
    {
    }
}
