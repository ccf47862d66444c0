/*
 * Prism pub/sub event without payload; subscribers receive only the notification itself.
 */
using Prism.Events;

namespace Lanrovel.Setup.Frame.Gui.Common.Events
{
    public class GuiClosingEvent : PubSubEvent
    {

    }
}
