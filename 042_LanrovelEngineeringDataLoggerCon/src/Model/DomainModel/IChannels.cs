/*
 * Collection of channels addressed by channel number, with creation, lookup, update, removal and a
 * ChannelsUpdated event, plus clipboard text from IClipboardData.
 */
using System;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    public interface IChannels : IClipboardData
    {
        event EventHandler<PropertyChangedEventArgs> ChannelsUpdated;
        bool Contains(int channelNumber);
        int Count { get; }
        /// <summary>
        /// Creation takes a short number while lookup, update and removal take an int, so a number
        /// above 32767 can be asked for but never created.
        /// </summary>
        IChannel CreateChannel(short channelNumber, IVariable variable);
        IChannel CreateChannel(short channelNumber, IDataSet dataSet, IDataSet sourceDataSet, IChannel sourceChannel);
        IChannel GetChannel(int channelNumber);
        /// <summary>
        /// The flag chooses whether a missing channel throws; the one-argument overload leaves that
        /// choice to the implementation.
        /// </summary>
        IChannel GetChannel(int channelNumber, bool throwException);
        /// <summary>
        /// Both removals return a bool instead of throwing.
        /// </summary>
        bool Remove(int channelNumber);
        bool RemoveAll();
        ReadOnlyCollection<IChannel> ToList();
        void Update(int channelNumber, IChannel channel);
        void ResetActualRangeValues();
    }
}
