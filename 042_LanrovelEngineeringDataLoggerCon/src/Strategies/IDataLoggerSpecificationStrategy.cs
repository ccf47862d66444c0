/*
 * Strategy supplying timing and trigger specifications and building trigger sources from a trigger
 * type and an untyped parameter, the same three members IDeviceOperations offers as a service.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.DataLogger.Contracts.Strategies
{
    public interface IDataLoggerSpecificationStrategy : IStrategy
    {
        ITimingSpecifications TimingSpecifications { get; }
        ITriggerSpecifications TriggerSpecifications { get; }
        ITriggerSource GetTriggerSource(TriggerType triggerType, object parameter);
    }
}
