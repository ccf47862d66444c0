/*
 * Describes a trigger bound to one channel. It reads the number, data type and variable from that
 * channel on every access and keeps only its own trigger value, in internal units, and its edge.
 * Either setter raises TriggerSourcePropertiesChanged only on a real change, and
 * TriggerSpecifications forwards that event. The user-unit value is converted through the
 * channel's variable on every access, so it follows any change to that variable.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;

namespace Lanrovel.Datalogger.Implementation.Strategies.TriggerSource
{
    /// <summary>
    /// Provides definition of Trigger on a Channel (on the channel's variable).
    /// </summary>
    public class TriggerChannel : ITriggerSource
    {
        private readonly IChannel channel;

        private double triggerValueIntern;

        /// <summary>
        /// A new channel trigger starts on the falling edge.
        /// </summary>
        private TriggerEdge triggerEdge = TriggerEdge.Falling;

        /// <summary>
        /// Initializes a new instance of TriggerChannel.
        /// </summary>
        /// <param name="channel">The IChannel instance.</param>
        public TriggerChannel(IChannel channel)
        {
            if (channel == null)
            {
                // A DataloggerSpecificationStrategy parameter that is not an IChannel also arrives
                // here as null and is rejected.
                throw new StrategyException("Invalid channel.");
            }

            this.channel = channel;
            // The starting value comes from TriggerVariable.ClampedStartValue for the channel's
            // variable. It is written to the field directly, so construction raises no change
            // event.
            this.triggerValueIntern = TriggerVariable.ClampedStartValue(channel.Variable);
        }

        public event EventHandler<EventArgs> TriggerSourcePropertiesChanged;

        public int ChannelNumber
        {
            get { return this.channel.ChannelNumber; }
        }

        public Type SystemMappedDataType
        {
            get { return this.channel.Variable.SystemMappedDataType; }
        }

        public double TriggerValueIntern
        {
            get
            {
                return this.triggerValueIntern;
            }

            set
            {
                // Doubles are compared exactly, so assigning the same value raises nothing.
                if (this.triggerValueIntern != value)
                {
                    this.triggerValueIntern = value;
                    this.TriggerSourcePropertiesChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public TriggerEdge TriggerEdge
        {
            get
            {
                return this.triggerEdge;
            }

            set
            {
                if (this.triggerEdge != value)
                {
                    this.triggerEdge = value;
                    this.TriggerSourcePropertiesChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public TriggerType TriggerType
        {
            get { return TriggerType.Channel; }
        }

        public IChannel Channel
        {
            get { return this.channel; }
        }

        public IVariable Variable
        {
            get { return this.channel.Variable; }
        }

        public double TriggerValueUser
        {
            get { return this.Variable.TransformInternInUser(this.TriggerValueIntern); }
            // The user value is converted to internal units and goes through TriggerValueIntern's
            // setter, so the event fires only if the converted value differs.
            set { this.TriggerValueIntern = this.Variable.TransformUserInIntern(value, true); }
        }

        public override string ToString()
        {
            string text = Strings.TrigSource + ": " + Strings.Channel + Convert.ToString(this.channel.ChannelNumber, CultureInfo.CurrentCulture) + Environment.NewLine;
            // The device line is left out when the variable's device name is null or empty.
            if (!string.IsNullOrEmpty(this.channel.Variable.DeviceName))
            {
                text += Strings.TrigDevice + ": " + this.channel.Variable.DeviceName + Environment.NewLine;
            }

            // The edge prints by its enum name and the value in the current culture, so a
            // channel-1 trigger reads for example Falling with 2,5 under a comma-decimal culture.
            return text + Strings.TrigLevel + ": " + this.TriggerEdge + ", " + Strings.TrigValueIntern + ": " + Convert.ToString(this.TriggerValueIntern, CultureInfo.CurrentCulture) + Environment.NewLine;
        }
    }
}
