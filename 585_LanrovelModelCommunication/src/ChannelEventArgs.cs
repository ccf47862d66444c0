/*
 * Event data that carries the IChannel whose state a handler is told about.
 */
using System;

namespace Lanrovel.Model.Communication
{
    public class ChannelEventArgs : EventArgs
    {
        public ChannelEventArgs(IChannel channel)
        {
            Channel = channel;
        }

        public IChannel Channel { get; private set; }
    }
}
