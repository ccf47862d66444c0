/*
 * Holds the settings for triggering on one channel: the edge, the delay in time points, the
 * trigger index and the value to compare against. Assigning TriggerChannel re-expresses
 * TriggerValue in that channel's number set, and Clone copies all settings into a new instance.
 */
using System.Globalization;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    internal sealed class ChannelTrigger : IChannelTrigger
    {
        private IChannel _channel;

        internal ChannelTrigger()
        {
            // New triggers default to a rising edge, no delay and a TriggerIndex of -1.
            TriggerEdge = TriggerEdge.Rising;
            Delay = 0;
            TriggerIndex = -1;
        }

        public string DisplayText
        {
            get
            {
                // Shows the channel number through the localized Resources.Channel format, or an
                // empty string when no channel is set.
                return TriggerChannel != null
                    ? string.Format(CultureInfo.CurrentCulture, Resources.Channel, TriggerChannel.Number)
                    : string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the delay (in time points) for triggering.
        /// </summary>
        public int Delay { get; set; }

        public ITrigger Clone()
        {
            // Makes a shallow copy that shares the channel and number references. The initializer
            // sets TriggerChannel before TriggerValue, so the copied value overwrites whatever the
            // setter produced.
            return new ChannelTrigger
            {
                Delay = Delay,
                TriggerChannel = TriggerChannel,
                TriggerValue = TriggerValue,
                TriggerSetPointValue = TriggerSetPointValue,
                TriggerEdge = TriggerEdge,
                TriggerIndex = TriggerIndex,
            };
        }

        /// <summary>
        /// Gets or sets the trigger value.
        /// </summary>
        public INumber TriggerValue { get; set; }

        /// <summary>
        /// Gets or sets the trigger edge.
        /// </summary>
        public TriggerEdge TriggerEdge { get; set; }

        public int TriggerIndex { get; set; }

        /// <summary>
        /// Gets or sets the trigger channel.
        /// </summary>
        public IChannel TriggerChannel 
        {
            get { return _channel; }
            set
            {
                // Setting null, or a channel with no signal source or number set, stores the
                // channel and leaves TriggerValue unchanged.
                _channel = value;

                if (_channel == null)
                {
                    return;
                }

                if (_channel.SignalSource == null)
                {
                    return;
                }

                if (_channel.SignalSource.NumberSet == null)
                {
                    return;
                }

                // Boolean channels always trigger on One and discard any earlier value. Other
                // channels start at Zero, or convert the current value into the channel's number
                // set.
                if (_channel.SignalSource.NumberSet.IsBool)
                {
                    TriggerValue = _channel.SignalSource.NumberSet.CreateNumber(NumberSymbol.One);
                }
                else
                {
                    if (TriggerValue == null)
                    {
                        TriggerValue = _channel.SignalSource.NumberSet.CreateNumber(NumberSymbol.Zero);
                    }
                    else
                    {
                        TriggerValue = _channel.SignalSource.NumberSet.CreateNumber(TriggerValue);
                    }
                }
            }
        }

        public INumber TriggerSetPointValue { get; set; }
    }
}
