/*
 * Prism event that delivers StateChangedEventArgs payloads to subscribed handlers.
 */
using Lanrovel.Setup.Frame.Contracts.EventArguments;
using Prism.Events;

namespace Lanrovel.Setup.Frame.Gui.Common.Events
{
    public class SetupControllerStateEvent : PubSubEvent<StateChangedEventArgs>
    {

    }
}
