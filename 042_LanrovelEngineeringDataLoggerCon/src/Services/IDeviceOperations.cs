/*
 * Device-level system service supplying timing and trigger specifications, the data logger file
 * extension, the channel limit and a parameter hierarchy as XML, and building trigger sources,
 * code-indexed variables and associated parameters.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using System.Xml;

namespace Lanrovel.Engineering.DataLogger.Contracts.Services
{
    public interface IDeviceOperations : ISystemService
    {
        ITimingSpecifications TimingSpecifications { get; }
        ITriggerSpecifications TriggerSpecifications { get; }
        string DataLoggerFileExtension { get; }
        /// <summary>
        /// The parameter is an untyped object next to the trigger type, so what it must hold is
        /// left to the implementation.
        /// </summary>
        ITriggerSource GetTriggerSource(Model.TriggerType triggerType, object parameter);
        /// <summary>
        /// A short, the same type IChannels.CreateChannel takes for channel numbers.
        /// </summary>
        short MaximumChannels { get; }
        XmlDocument GetParametersHierarchy(IDeviceIdentity deviceIdentity);
        /// <summary>
        /// Both overloads take code, subCode, bit meaning, bit number and the code-variable flag;
        /// this one also takes device display and system names and puts the identity before code.
        /// </summary>
        IVariable GetCodeIndexedVariable(string deviceDisplayName, string deviceSystemName, IDeviceIdentity deviceReferenceId, int code,
        int subCode, bool isBitMeaning, int bitNumber, bool isCodeVariable);
        /// <summary>
        /// This overload drops the device names and takes the identity last.
        /// </summary>
        IVariable GetCodeIndexedVariable(int code,
        int subCode, bool isBitMeaning, int bitNumber, bool isCodeVariable, IDeviceIdentity deviceIdentity);
        IParameter GetAssociatedParameter(IVariable variable);
    }
}
