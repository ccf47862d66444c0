/*
 * Carries one channel property change to event handlers: the property, the channel number and an
 * untyped value, all set once in the constructor and read-only afterwards.
 */
namespace Lanrovel.Datalogger.Core {
    using System;

    public class ChannelPropertyChangedEventArgs : EventArgs {
        private ChannelProperty property;
        private short channelNumber;
        private object value;

        public ChannelPropertyChangedEventArgs(ChannelProperty property, short channelNumber, object value) {
            this.property = property;
            this.channelNumber = channelNumber;
            this.value = value;
        }

        public ChannelProperty Property { get { return this.property; } }

        public short ChannelNumber { get { return this.channelNumber; } }

        /// <summary>
        /// Typed as object, so handlers must cast it themselves; null is passed through unchanged.
        /// </summary>
        public object Value { get { return this.value; } }
    }
}
