/*
 * Adds terminal function selection members on top of IFunctionStrategy. It lists terminal
 * functions, reports device capabilities, and completes a DeviceConfigurationSet for IO-Link
 * signal flows and for non-IO-Link signal flows. It also names, filters and describes the
 * parameters that act as signal consumers or terminal settings. The completion and reset methods
 * take a CreateParameterValueDelegate alongside the set they work on.
 */
using System.Collections.Generic;
using Engineering.ComponentModel.FunctionStrategies;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows;

namespace Lanrovel.Engineering.IoLink.Contracts.Services
{
    /// <summary>
    ///     Provides properties related to function selection that are independent on the version of LXD (extension box based
    ///     or not).
    /// </summary>
    public interface IIoLinkFunctionStrategy : IFunctionStrategy
    {
        /// <summary>
        /// Has the same signatures as IsIoLinkMaster and GetTerminalFunctionList on
        /// IIoLinkConfigurationManager.
        /// </summary>
        bool IsIoLinkMaster(IDevice device);
        IList<TerminalFunction> GetTerminalFunctionList(IDevice device, int terminalNumber);

        IDeviceCapabilities GetDeviceCapabilities(IDevice device);

        /// <summary>
        /// Takes an IList of terminal functions, whereas GetDeviceConfigurationSet on the
        /// configuration manager takes a List.
        /// </summary>
        string CompleteConfigurationSet(IDevice device, IList<TerminalFunction> terminalFunctionList, DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue);

        /// <summary>
        /// Works on one TerminalFunction rather than a list, with the same set and delegate.
        /// </summary>
        string CompleteConfigurationSetForNonIoLinkSignalFlows(IDevice device, TerminalFunction terminalFunction, DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue);

        /// <summary>
        /// affectedTerminals comes from the caller as a list of ints, together with the same set
        /// and delegate as the completion methods.
        /// </summary>
        void ResetSignalConsumersIfUsingNonIoLinkSignalFlows(IDevice device, DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue, IList<int> affectedTerminals);

        string GetTerminalNamePrefix(IDevice device, int terminalNumber);

        /// <summary>
        /// terminalFunctionSelectionValue is nullable, so the question can be asked without a
        /// selection value.
        /// </summary>
        bool FunctionSelectionUsesIoLink(IDevice device, int terminalNumber, int? terminalFunctionSelectionValue);

        /// <summary>
        /// backupMethodValue is nullable in the same way as the selection value above.
        /// </summary>
        bool DataStorageIsEnabled(IDevice device, int terminalNumber, int? backupMethodValue);

        bool TerminalFunctionIsBasedOnExtensionBox(TerminalFunction terminalFunction);

        /// <summary>
        /// Decides from the vendor ID and device ID alone, with no device argument, whereas the
        /// method above works from a TerminalFunction.
        /// </summary>
        bool IoLinkIdentifierIndicateExtensionBox(uint vendorId, uint deviceId);

        /// <summary>
        /// Compared with GetFilteredAllowedValues on the configuration manager, this also takes the
        /// input mappings keyed by int and a SignalPoolType.
        /// </summary>
        IDictionary<IParameterValue, string> GetFilteredAllowedValuesOfSignalConsumer(IDevice device, IParameter parameter, Dictionary<int, PortMapping> actualInputMapping, SignalPoolType signalPoolType);

        /// <summary>
        /// Matches the configuration manager's GetValueTextReplacement, plus the input mapping
        /// dictionary as an extra argument.
        /// </summary>
        string GetValueTextReplacement(IDevice device, IParameterValue parameterValue, Dictionary<int, PortMapping> actualInputMapping);

        IEnumerable<IParameter> GetBinaryIoLinkSignalConsumer(IDevice device);

        IEnumerable<IParameter> GetAnalogIoLinkSignalConsumer(IDevice device);

        /// <summary>
        /// Both dictionaries are optional and default to null. Each maps an int key to
        /// NonIoLinkSignalFlowFlags per flow, and that enum is [Flags], so bits combine:
        /// DigitalInput | PulseIn is 0x0001 | 0x0010 = 0x0011.
        /// </summary>
        IEnumerable<IParameter> GetNonIoLinkSignalFlowParameters(IDevice device, Dictionary<int, Dictionary<NonIoLinkInputSignalFlow, NonIoLinkSignalFlowFlags>> nonIoLinkInputSignalFlowData = null, Dictionary<int, Dictionary<NonIoLinkOutputSignalFlow, NonIoLinkSignalFlowFlags>> nonIoLinkOutputSignalFlowData = null);

        string GetTerminalFunctionDisplayName(IParameterValue parameterValue);
        IEnumerable<IParameter> GetTerminalConfigurationParameter(IDevice device, int terminalNumber);

        /// <summary>
        /// Takes two separate pools: one for the non-IO-Link signal flow settings and one for the
        /// signal consumer values.
        /// </summary>
        void UpdateNonIoLinkSignalFlows(IDevice device, TerminalFunction terminalFunction, IParameterValuePool nonIoLinkSignalFlowSettings, IParameterValuePool signalConsumerValues);

        void AddNonIoLinkSignalFlows(IDevice device, TerminalFunction terminalFunction);

        /// <summary>
        /// Checks an int function selection device value and a terminal number, with no device
        /// argument.
        /// </summary>
        bool IsSupportedByPresentToolVersion(int functionSelectionParameterDeviceValue, int terminalNumber);

        /// <summary>
        /// Used to determine possible destinations for analog input terminal.
        /// </summary>
        /// <param name="analogInputNumber">Zero based</param>
        IDictionary<IParameter, int> GetAnalogInputTerminalDestinationCandidates(IDevice device, int analogInputNumber);

        /// <summary>
        /// Collects all interconnection parameters that might be influenced by a setting of the analog input terminals.
        /// </summary>
        IList<IParameter> GetAllAnalogInputTerminalDestinationCandidates(IDevice device);
    }
}
