using System;
using System.Xml;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Strategies;
using Lanrovel.Engineering.DataLogger.Contracts.Model;

namespace Lanrovel.Datalogger.Implementation.Services
{
    /// <summary>
    /// The DeviceOperations class for managing datalogger and parameter specifications
    /// </summary>
    public class DeviceOperations : SystemService, IDeviceOperations
    {
        /// <summary>
        ///gets the file extension of the DataLogger Configuration file type.
        /// </summary>
        public string DataLoggerFileExtension
        {
            get { return Session.GetStrategy<IDeviceOperationStrategy>().DataLoggerFileExtension; }
        }

        /// <summary>
        /// get TimingSpecifications
        /// </summary>
        public ITimingSpecifications TimingSpecifications
        {
            get
            {
                return Session.GetStrategy<IDataLoggerSpecificationStrategy>().TimingSpecifications;
            }
        }

        /// <summary>
        /// get TriggerSpecification.
        /// </summary>
        public ITriggerSpecifications TriggerSpecifications
        {
            get
            {
                return Session.GetStrategy<IDataLoggerSpecificationStrategy>().TriggerSpecifications;
            }
        }

        /// <summary>
        /// It gives maximum number of channels in Datalogger
        /// </summary>
        public short MaximumChannels
        {
            get
            {
                // The strategy supplies this limit as a short; EngineerService widens it to int
                // before passing it on to the adapter.
                return Session.GetStrategy<IDeviceOperationStrategy>().MaximumChannels;
            }
        }

        /// <summary>
        /// Get Trigger Source.
        /// </summary>
        /// <param name="triggerType">trigger Type</param>
        /// <param name="parameter">parameter.</param>
        /// <returns>iTriggerSource</returns>
        public ITriggerSource GetTriggerSource(TriggerType triggerType, object parameter)
        {
            // How parameter is interpreted depends on triggerType and is decided by the strategy.
            return Session.GetStrategy<IDataLoggerSpecificationStrategy>().GetTriggerSource(triggerType, parameter);
        }

        /// <summary>
        /// Function to read parameter hierarchy.
        /// </summary>
        /// <param name="deviceIdentity">device reference id</param>
        /// <returns>XmlDocument</returns>
        public XmlDocument GetParametersHierarchy(IDeviceIdentity deviceIdentity)
        {
            return Session.GetAdapter<IControllerAdapter>().GetParametersHierarchy(deviceIdentity);
        }

        /// <summary>
        /// This function to get the IVariable from Code and Subcode mentioned.
        /// </summary>
        /// <param name="deviceDisplayName">device Display Name</param>
        /// <param name="deviceSystemName">system name of Device</param>
        /// <param name="deviceReferenceId">unique Identity of Device</param>
        /// <param name="code">Parameter Code</param>
        /// <param name="subCode">Parameter Subcode</param>
        /// <param name="isBitMeaning">decides the variable is Bit Meaning</param>
        /// <param name="bitNumber">the bit number of the variable</param>
        /// <param name='isCodeVariable'>whether it code variable or bit meaning</param>
        /// <returns>the first occurrence of variable object of given code and sub code</returns>
        public IVariable GetCodeIndexedVariable(string deviceDisplayName, string deviceSystemName, IDeviceIdentity deviceReferenceId, int code, int subCode, bool isBitMeaning, int bitNumber, bool isCodeVariable)
        {
            // This overload identifies the device by display name, system name and reference id;
            // the overload below identifies it by identity alone.
            return Session.GetAdapter<IControllerAdapter>().GetCodeIndexedVariable(deviceDisplayName, deviceSystemName, deviceReferenceId, code, subCode, isBitMeaning, bitNumber, isCodeVariable);
        }

        /// <summary>
        /// This function to get the IVariable from Code and Subcode mentioned.
        /// </summary>
        /// <param name="code">ParameterCode</param>
        /// <param name="subCode">ParameterSubcode</param>
        /// <param name="isBitMeaning">decides the variable is Bit Meaning</param>
        /// <param name="bitNumber">bitNumber</param>
        /// <param name="isCodeVariable">it may code variable or bitmeaning</param>
        /// <param name="deviceIdentity">device Identity.</param>
        /// <returns>the first occurrence of variable object of given code and sub code</returns>
        public IVariable GetCodeIndexedVariable(int code, int subCode, bool isBitMeaning, int bitNumber, bool isCodeVariable, IDeviceIdentity deviceIdentity)
        {
            // The trailing false is fixed here, so callers of this overload cannot change it.
            return Session.GetAdapter<IControllerAdapter>().GetCodeIndexedVariable(code, subCode, isBitMeaning, bitNumber, isCodeVariable, deviceIdentity, false);
        }

        /// <summary>
        /// GetAssociatedParameter
        /// </summary>
        /// <param name="variable">IVariable</param>
        /// <returns>parameter</returns>
        public IParameter GetAssociatedParameter(IVariable variable)
        {
            return Session.GetAdapter<IControllerAdapter>().GetAssociatedParameter(variable);
        }
    }
}
