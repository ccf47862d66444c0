/*
 * Exposes device settings and lookups by resolving the matching strategy or adapter from the
 * session, set through SystemService, on every call. Nothing is cached, so results follow whatever
 * the session currently returns. The file extension and channel limit come from the device
 * operation strategy. Timing, trigger and trigger-source lookups come from the data logger
 * specification strategy, and the parameter hierarchy and variable lookups come from the
 * controller adapter.
 */
using System.Xml;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Strategies;

namespace Lanrovel.Engineering.Trend.Implementation.Services
{
    public class DeviceOperations : SystemService, IDeviceOperations
    {
        public string DataLoggerFileExtension => Session.GetStrategy<IDeviceOperationStrategy>().DataLoggerFileExtension;

        /// <summary>
        /// Timing and trigger specifications are the objects the specification strategy holds; this
        /// class keeps no copy.
        /// </summary>
        public ITimingSpecifications TimingSpecifications => Session.GetStrategy<IDataLoggerSpecificationStrategy>().TimingSpecifications;

        public ITriggerSpecifications TriggerSpecifications => Session.GetStrategy<IDataLoggerSpecificationStrategy>().TriggerSpecifications;

        public short MaximumChannels => Session.GetStrategy<IDeviceOperationStrategy>().MaximumChannels;

        public ITriggerSource GetTriggerSource(TriggerType triggerType, object parameter)
        {
            return Session.GetStrategy<IDataLoggerSpecificationStrategy>().GetTriggerSource(triggerType, parameter);
        }

        public XmlDocument GetParametersHierarchy(IDeviceIdentity deviceIdentity)
        {
            return Session.GetAdapter<IControllerAdapter>().GetParametersHierarchy(deviceIdentity);
        }

        public IVariable GetCodeIndexedVariable(string deviceDisplayName, string deviceSystemName, IDeviceIdentity deviceReferenceId, int code, int subCode, bool isBitMeaning, int bitNumber, bool isCodeVariable)
        {
            return Session.GetAdapter<IControllerAdapter>().GetCodeIndexedVariable(deviceDisplayName, deviceSystemName, deviceReferenceId, code, subCode, isBitMeaning, bitNumber, isCodeVariable);
        }

        /// <summary>
        /// Takes the device identity last and forwards it with a fixed false as the adapter's final
        /// argument, unlike the other overload, which passes display and system names.
        /// </summary>
        public IVariable GetCodeIndexedVariable(int code, int subCode, bool isBitMeaning, int bitNumber, bool isCodeVariable, IDeviceIdentity deviceIdentity)
        {
            return Session.GetAdapter<IControllerAdapter>().GetCodeIndexedVariable(code, subCode, isBitMeaning, bitNumber, isCodeVariable, deviceIdentity, false);
        }

        public IParameter GetAssociatedParameter(IVariable variable)
        {
            return Session.GetAdapter<IControllerAdapter>().GetAssociatedParameter(variable);
        }
    }
}
