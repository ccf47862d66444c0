/*
 * Keeps an ordered list of channels, passes the owning oscillogram down to them, and raises
 * ChannelAdded, ChannelRemoved and ChannelSignalSourceChanged events when the list or a channel's
 * SignalSource changes. Every channel in the list is subscribed to channel_PropertyChanged, and
 * Add, Remove, Replace and Clear keep that subscription matched to membership. Channels given to
 * the constructor keep their current ParentOscillogram until ParentOscillogram is set here, while
 * Add and Replace assign it at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    internal sealed class ChannelList : IChannelCollection
    {
        private readonly List<IChannel> _channels = new List<IChannel>();

        public ChannelList(IEnumerable<IChannel> channels)
        {
            // Reads the sequence only once, even if it is a lazy query, and uses that result for
            // both copying and subscribing.
            var channeArrayl = channels as IChannel[] ?? channels.ToArray();
            _channels.AddRange(channeArrayl);

            foreach (var channel in channeArrayl)
            {
                channel.PropertyChanged += channel_PropertyChanged;
            }
        }

        private IOscillogram _parentOscillogram;
        public IOscillogram ParentOscillogram
        {
            get { return _parentOscillogram; }
            set
            {
                // Assigning the same oscillogram again returns early, so the channels are not
                // reassigned.
                if (_parentOscillogram == value)
                {
                    return;
                }

                _parentOscillogram = value;

                foreach (var channel in _channels)
                {
                    channel.ParentOscillogram = value;
                }
            }
        }
        public IChannel this[int i]
        {
            get
            {
                // Out-of-range positions, including negative ones, return null instead of
                // throwing.
                if (i < 0 || i >= _channels.Count)
                {
                    return null;
                }

                return _channels[i];
            }
        }

        public IChannel this[uint number]
        {
            // Looks up by channel Number rather than by position and returns the first match, or
            // null when no channel has that number.
            get { return _channels.FirstOrDefault(ch => ch.Number == number); }
        }

        public event EventHandler<ChannelEventArgs> ChannelAdded;       
        public event EventHandler<ChannelEventArgs> ChannelRemoved;
        public event EventHandler<ChannelEventArgs> ChannelSignalSourceChanged;

        private void channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only SignalSource changes are forwarded, and the sender arrives as null if it is not
            // an IChannel.
            if (ChannelSignalSourceChanged != null && e.PropertyName == "SignalSource")
            {
                ChannelSignalSourceChanged(this, new ChannelEventArgs(sender as IChannel));
            }
        }

        public void Add(IChannel channel)
        {
            if (channel == null)
            {
                return;
            }

            _channels.Add(channel);
            channel.ParentOscillogram = ParentOscillogram;

            channel.PropertyChanged += channel_PropertyChanged;

            if (ChannelAdded != null)
            {
                ChannelAdded(this, new ChannelEventArgs(channel));
            }
        }

        public void Remove(IChannel channel)
        {
            if (channel == null)
            {
                return;
            }

            _channels.Remove(channel);

            channel.PropertyChanged -= channel_PropertyChanged;

            if (ChannelRemoved != null)
            {
                ChannelRemoved(this, new ChannelEventArgs(channel));
            }
        }

        public void Replace(IChannel channelToReplace, IChannel newChannel)
        {
             // Builds the new order first by walking this list and swapping every reference-equal
             // occurrence, so the new channel takes the old one's position. The backing list is
             // rebuilt only after the walk ends, because changing it during enumeration would
             // throw.
             var replaceChannelNumbers = this.Select(
                channel => (channel == channelToReplace) ? newChannel : channel
             ).ToList();

            newChannel.ParentOscillogram = ParentOscillogram;

            newChannel.PropertyChanged += channel_PropertyChanged;
            if (_channels.Contains(channelToReplace))
            {
                channelToReplace.PropertyChanged -= channel_PropertyChanged;
            }

            _channels.Clear();
            _channels.AddRange(replaceChannelNumbers);

            // Removed is raised before Added, so listeners see the old channel leave before the
            // new one arrives.
            if (ChannelRemoved != null)
            {
                ChannelRemoved(this, new ChannelEventArgs(channelToReplace));
            }

            if (ChannelAdded != null)
            {
                ChannelAdded(this, new ChannelEventArgs(newChannel));
            }
        }

        public void Clear()
        {
            // Takes a snapshot so the events can be raised after the backing list is empty, which
            // means handlers see an empty collection.
            var toRemove = new List<IChannel>();
            toRemove.AddRange(_channels);

            _channels.Clear();

            foreach (var channel in toRemove)
            {
                channel.PropertyChanged -= channel_PropertyChanged;
            }

            if (ChannelRemoved == null)
            {
                return;
            }

            foreach (var channel in toRemove)
            {
                ChannelRemoved(this, new ChannelEventArgs(channel));
            }
        }

        public int IndexOf(IChannel channel)
        {
            return _channels.IndexOf(channel);
        }

        public int SignalSourcesCount
        {
            get { return _channels.Count(c => c.SignalSource != null); }
        }

        public IEnumerator<IChannel> GetEnumerator()
        {
            // Callers get a read-only view, and changing the collection while enumerating makes
            // the enumerator throw.
            return _channels.AsReadOnly().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
