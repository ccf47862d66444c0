/*
 * An enumerable set of the channels of one oscillogram. Callers can add, remove, replace in place
 * and clear channels, and look them up by position or by channel number. Events tell listeners
 * about additions, removals and signal source changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    /// <summary>
    /// A callback that configures the scaling of one scalable signal source and returns a bool
    /// result.
    /// </summary>
    public delegate bool ConfigureScaling(IScalableSignalSource signalSource);

    public interface IChannelCollection : IEnumerable<IChannel>
    {
        void Add(IChannel channel);
        void Remove(IChannel channel);

        void Replace(IChannel channelToReplace, IChannel newChannel);

        void Clear();
        /// <summary>
        /// This indexer and the next differ only in argument type. An int argument selects by
        /// position and a uint selects by channel number, so an int literal such as 2 never looks
        /// up channel number 2.
        /// </summary>
        IChannel this[int i] { get; }
        IChannel this[uint number] { get; }
        int IndexOf(IChannel channel);
        int SignalSourcesCount { get; }
        IOscillogram ParentOscillogram { get; set; }

        event EventHandler<ChannelEventArgs> ChannelAdded;
        event EventHandler<ChannelEventArgs> ChannelRemoved;
        event EventHandler<ChannelEventArgs> ChannelSignalSourceChanged;
    }
}
