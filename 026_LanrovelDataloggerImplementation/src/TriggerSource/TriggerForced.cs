using System;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;

namespace Lanrovel.Datalogger.Implementation.Strategies.TriggerSource
{
    /// <summary>
    /// Provides definition of Forced Trigger: it has no source, level or edge.
    /// </summary>
    public class TriggerForced : ITriggerSource
    {
        /// <summary>
        /// Never raised: a forced trigger has no settable properties.
        /// </summary>
        public event EventHandler<EventArgs> TriggerSourcePropertiesChanged
        {
            add { }
            remove { }
        }

        public TriggerType TriggerType
        {
            get { return TriggerType.Forced; }
        }

        /// <summary>
        /// Gets Channel Number; -1 means no channel.
        /// </summary>
        public int ChannelNumber
        {
            get { return -1; }
        }

        public Type SystemMappedDataType
        {
            get { return null; }
        }

        public double TriggerValueIntern
        {
            get { return 0; }
            set { throw new NotSupportedException(); }
        }

        public double TriggerValueUser
        {
            get { return 0; }
            set { throw new NotSupportedException(); }
        }

        public TriggerEdge TriggerEdge
        {
            get { return TriggerEdge.None; }
            set { throw new NotSupportedException(); }
        }

        public IVariable Variable
        {
            get { return null; }
        }

        public override string ToString()
        {
            return Strings.TrigSource + ": " + Strings.ForceTrigger + Environment.NewLine;
        }
    }
}
