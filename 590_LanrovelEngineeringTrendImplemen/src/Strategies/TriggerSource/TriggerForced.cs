using System;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;

namespace Lanrovel.Engineering.Trend.Implementation.Strategies.TriggerSource
{
    /// <summary>
    /// Provides definition of Forced Trigger.
    /// </summary>
    public class TriggerForced : ITriggerSource
    {
        /// <summary>
        /// The event to be raised during value changes.
        /// </summary>
        private EventHandler<EventArgs> triggerSourcePropertiesChanged;

        /// <summary>
        /// The event to be raised during value changes.
        /// </summary>
        public event EventHandler<EventArgs> TriggerSourcePropertiesChanged
        {
            // An explicit backing field is used, but nothing in this class ever raises the event,
            // because a forced trigger has no settable properties.
            add
            {
                this.triggerSourcePropertiesChanged += value;
            }

            remove
            {
                this.triggerSourcePropertiesChanged -= value;
            }
        }

        #region ITriggerSource Members

        /// <summary>
        /// Gets Trigger Type.
        /// </summary>
        public TriggerType TriggerType
        {
            get { return TriggerType.Forced; }
        }

        /// <summary>
        /// Gets Channel Number.
        /// </summary>
        public int ChannelNumber
        {
            get
            {
                // -1 means no channel, the same value TriggerVariable uses.
                return -1;
            }
        }

        public System.Type SystemMappedDataType 
        {
            get
            {
                // A forced trigger has no data type, so callers must handle null.
                return null;
            }
        }

        /// <summary>
        /// Gets or sets Trigger value.
        /// </summary>
        public double TriggerValueIntern
        {
            get
            {
                // Always 0, because a forced trigger has no level.
                return 0;
            }

            set
            {
                // All setters of a forced trigger throw, so callers must check TriggerType before
                // writing values.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets or sets Trigger Edge.
        /// </summary>
        public TriggerEdge TriggerEdge
        {
            get
            {
                // None is the only edge a forced trigger reports.
                return TriggerEdge.None;
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets Variable.
        /// </summary>
        public Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IVariable Variable
        {
            get
            {
                // There is no variable behind a forced trigger, so callers must handle null.
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the trigger value.
        /// </summary>
        public double TriggerValueUser
        {
            get
            {
                return 0;
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion ITriggerSource Members

        /// <summary>
        /// To String definition.
        /// </summary>
        /// <returns>Returns the Forced trigger string.</returns>
        public override string ToString()
        {
            // The text is a single line: the source label, then the forced trigger text.
            return Strings.TrigSource + ": " +Strings.ForceTrigger + Environment.NewLine;
        }
    }
}
