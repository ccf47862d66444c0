/*
 * Event data that hands one IChannel to handlers, fixed once in the constructor.
 */
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
	public class ChannelEventArgs : EventArgs
	{
		public IChannel Channel
		{
			get; private set;
		}

		public ChannelEventArgs( IChannel channel )
		{
			this.Channel = channel;
		}
	}
}
