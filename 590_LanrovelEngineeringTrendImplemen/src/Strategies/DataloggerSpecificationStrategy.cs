/*
 * Supplies the trigger and timing specification objects for the datalogger and turns a trigger
 * type plus an argument into a concrete trigger source. Both specification properties build a
 * fresh object on every read, so changes made to one returned instance are not seen by the next
 * caller. GetTriggerSource likewise creates a new TriggerChannel, TriggerVariable or TriggerForced
 * on each call.
 */
using System;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Strategies;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Lanrovel.Engineering.Trend.Implementation.Strategies.TriggerSource;
using Lanrovel.Engineering.Trend.Implementation.DomainModel;

namespace Lanrovel.Engineering.Trend.Implementation.Strategies
{
    /// <summary>
    /// Provides strategy for DataLogger specifications.
    /// </summary>
    public class DataloggerSpecificationStrategy : IDataLoggerSpecificationStrategy
    {
        /// <summary>
        /// Gets Timing Specifications.
        /// </summary>
        public ITimingSpecifications TimingSpecifications
        {
            get
            {
                TimingSpecifications timingSpecifications = new TimingSpecifications();
                
                return timingSpecifications;
            }
        }

        /// <summary>
        /// Gets Trigger Specifications.
        /// </summary>
        public ITriggerSpecifications TriggerSpecifications
        {
            get
            {
                ITriggerSpecifications triggerSpecifications = new TriggerSpecifications();
                // Registers a forced trigger under key 1, so each returned specification already
                // offers the forced source.
                triggerSpecifications.AddTriggerSource(1, new TriggerForced());
                return triggerSpecifications;
            }
        }

        /// <summary>
        ///  Gets Trigger Source
        /// </summary>
        /// <param name="triggerType">trigger type</param>
        /// <param name="parameter">parameter values</param>
        /// <returns>Trigger Source Object</returns>
        public ITriggerSource GetTriggerSource(TriggerType triggerType, object parameter)
        {
            switch (triggerType)
            {
                case TriggerType.Channel:
                    // The parameter is cast with as, so anything that is not an IChannel arrives
                    // as null and the TriggerChannel constructor throws a StrategyException.
                    return new TriggerChannel(parameter as IChannel);
                case TriggerType.Variable:
                    return new TriggerVariable(parameter as IVariable);
                case TriggerType.Forced:
                // Forced and any unlisted TriggerType value both give a TriggerForced, and the
                // parameter is then ignored.
                default:
                    return new TriggerForced();
            }
        }

        /// <summary>
        /// Gets name of the system service.
        /// </summary>
        public string Name
        {
            get 
            {
                return Strings.DataloggerSpecificationsStrategy;
            }
        }
    }
}
