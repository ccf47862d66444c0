/*
 * Represents a trigger that fires on a logged channel's value, keeping a trigger level and an edge
 * and reading scaling and limits through the channel's variable. The level is stored in internal
 * units; the user-unit property converts on each read and write through the variable's transform
 * methods, so the user setter always ends in TriggerValueIntern. Edge and level changes raise
 * TriggerSourcePropertiesChanged only when the new value differs from the stored one.
 */
using System;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using System.Globalization;

namespace Lanrovel.Engineering.Trend.Implementation.Strategies.TriggerSource
{
    /// <summary>
    /// Provides definition of Trigger on Channel.
    /// </summary>
    public class TriggerChannel : ITriggerSource
    {
        /// <summary>
        /// The event to be raised during value changes.
        /// </summary>
        public event EventHandler<EventArgs> TriggerSourcePropertiesChanged;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of TriggerChannel.
        /// </summary>
        /// <param name="channel">The IChannel instance.</param>
        public TriggerChannel(IChannel channel)
        {
            // A channel is required because every later member, including the clamping below,
            // reads through it.
            if (channel == null)
            {
                throw new StrategyException("Invalid channel.");
            }

            this.channel = channel;

            // Variable reads this.channel, so this must come after the assignment above. The field
            // is still its default of 0 here, so the starting level is internal 0 expressed in
            // user units.
            double newUserValue = Variable.TransformInternInUser(this.triggerValueIntern);
            // Clamps into the variable's user range; for example, if internal 0 converts to user 0
            // and the range is 10 to 100, the level becomes 10.
            if (newUserValue < this.Variable.UserMinValue)
            {
                newUserValue = this.Variable.UserMinValue;
            }

            if (newUserValue > this.Variable.UserMaxValue)
            {
                newUserValue = this.Variable.UserMaxValue;
            }

            // Written to the field directly, so constructing the trigger raises no change event.
            this.triggerValueIntern = Variable.TransformUserInIntern(newUserValue, true);
        }

        #endregion Constructor

        #region Local Variable
        /// <summary>
        /// Local instance of TriggerEdge.
        /// </summary>
        private TriggerEdge triggerEdge = TriggerEdge.Falling;

        /// <summary>
        /// Local instance of IChannel.
        /// </summary>
        private IChannel channel;

        /// <summary>
        /// Local instance of triggerValueIntern.
        /// </summary>
        private double triggerValueIntern;

        #endregion Local Variable

        #region Public Properties        
        
        /// <summary>
        /// Gets Channel Number.
        /// </summary>
        public int ChannelNumber
        {
            get
            {
                return this.channel.ChannelNumber;
            }
        }

        public Type SystemMappedDataType
        {
            get
            {
                // Taken from the channel's variable, so it follows whatever variable the channel
                // currently holds.
                return this.channel.Variable.SystemMappedDataType;
            }
        }

        /// <summary>
        /// Gets or sets the value of the trigger.
        /// </summary>
        public double TriggerValueIntern
        {
            get
            {
                return this.triggerValueIntern;
            }

            set
            {
                // Exact double comparison: only a differing value is stored and reported, and no
                // range check is made here, unlike TriggerVariable.
                if (this.triggerValueIntern != value)
                {
                    this.triggerValueIntern = value;
                    if (this.TriggerSourcePropertiesChanged != null)
                    {
                        this.TriggerSourcePropertiesChanged(this, new EventArgs());
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the edge of the trigger.
        /// </summary>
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
                    if (this.TriggerSourcePropertiesChanged != null)
                    {
                        this.TriggerSourcePropertiesChanged(this, new EventArgs());
                    }
                }
            }
        }
        #endregion Public Properties

        #region ITriggerSource Members
        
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
            get
            {
                return this.Channel.Variable;
            }
        }

        public double TriggerValueUser
        {
            get
            {
                // Recomputed on every read from the stored internal value rather than cached.
                return this.Variable.TransformInternInUser(TriggerValueIntern);
            }

            set
            {
                // Goes through the TriggerValueIntern setter so the change check and event apply
                // to user-unit writes as well.
                this.TriggerValueIntern = this.Variable.TransformUserInIntern(value, true);
            }
        }

        #endregion ITriggerSource Members

        /// <summary>
        /// To String definition.
        /// </summary>
        /// <returns>Returns the Channel, Device and Value.</returns>
        public override string ToString()
        {
            string strTriggerSourceChannel = Strings.TrigSource + ": " + Strings.Channel + Convert.ToString(this.Channel.ChannelNumber, CultureInfo.CurrentCulture) + Environment.NewLine;

            // The device line is included only when the variable names a device; the rest is
            // always written, formatted with the current culture.
            if (!string.IsNullOrEmpty(this.Channel.Variable.DeviceName))
            {
                strTriggerSourceChannel += Strings.TrigDevice + ": " + this.Channel.Variable.DeviceName + Environment.NewLine;
            }
            strTriggerSourceChannel += Strings.TrigLevel + ": " + Convert.ToString(this.TriggerEdge, CultureInfo.CurrentCulture) + ", " +
                                        Strings.TrigValueIntern + ": " + Convert.ToString(this.TriggerValueIntern, CultureInfo.CurrentCulture) + Environment.NewLine;
            return strTriggerSourceChannel;
        }
    }
}
