/*
 * Carries a data-change notification: the channel it came from and a read-only collection of
 * per-item results. Both are set once in the constructor, kept in readonly fields and exposed only
 * through getters.
 */
using System;
using Lanrovel.Engineering;

namespace Lanrovel.Model.Communication
{
    public class OnDataChangeEventArgs : EventArgs
    {
        private readonly IChannel channel;
        private readonly ReadOnlyCollection<IResult<IItem, object>> itemResults;

        public OnDataChangeEventArgs(IChannel channel, ReadOnlyCollection<IResult<IItem, object>> itemResults)
        {
            this.channel = channel;
            this.itemResults = itemResults;
        }

        public IChannel Channel => channel;

        public ReadOnlyCollection<IResult<IItem, object>> ItemResults => itemResults;
    }
}
