/*
 * Hands out fresh specification objects for a datalogger data set and turns a trigger type plus a
 * parameter into a trigger source. Each read of TimingSpecifications or TriggerSpecifications
 * builds a new instance, so no two callers share one. A new trigger specification starts with a
 * forced trigger under source key 1.
 */
using Lanrovel.Datalogger.Implementation.Strategies.DomainModel;
using Lanrovel.Datalogger.Implementation.Strategies.TriggerSource;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Engineering.DataLogger.Contracts.Strategies;

namespace Lanrovel.Datalogger.Implementation.Strategies
{
    /// <summary>
    /// Gives new timing and trigger specifications (forced trigger on source 1) and builds trigger sources.
    /// </summary>
    public class DataloggerSpecificationStrategy : IDataLoggerSpecificationStrategy
    {
        public ITimingSpecifications TimingSpecifications
        {
            get { return new TimingSpecifications(); }
        }

        public ITriggerSpecifications TriggerSpecifications
        {
            get
            {
                ITriggerSpecifications triggerSpecifications = new TriggerSpecifications();
                // Key 1 equals TriggerSourceNumber.Second. Going through AddTriggerSource hooks
                // the forced trigger's change event and sets IsTriggerSpecificationChanged, so a
                // freshly built specification already reports itself as changed.
                triggerSpecifications.AddTriggerSource(1, new TriggerForced());
                return triggerSpecifications;
            }
        }

        public string Name
        {
            get { return Strings.DataloggerSpecificationsStrategy; }
        }

        /// <summary>
        /// A channel trigger takes an IChannel, a variable trigger an IVariable; anything else is forced.
        /// </summary>
        public ITriggerSource GetTriggerSource(TriggerType triggerType, object parameter)
        {
            switch (triggerType)
            {
                case TriggerType.Channel:
                    // The as-cast yields null when the parameter is not an IChannel, and
                    // TriggerChannel then throws StrategyException.
                    return new TriggerChannel(parameter as IChannel);
                case TriggerType.Variable:
                    return new TriggerVariable(parameter as IVariable);
                default:
                    return new TriggerForced();
            }
        }
    }
}
