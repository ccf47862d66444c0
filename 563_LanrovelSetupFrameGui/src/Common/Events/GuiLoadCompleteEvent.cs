/*
 * Prism event without payload; its type alone identifies the notification to subscribers.
 */
using Prism.Events;

namespace Lanrovel.Setup.Frame.Gui.Common.Events
{
    public class GuiLoadCompleteEvent : PubSubEvent
    {

    }
}
