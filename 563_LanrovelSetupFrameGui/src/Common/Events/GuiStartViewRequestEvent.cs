/*
 * Prism event without payload, told apart from the other events only by its type.
 */
using Prism.Events;

namespace Lanrovel.Setup.Frame.Gui.Common.Events
{
    public class GuiStartViewRequestEvent : PubSubEvent
    {

    }
}
