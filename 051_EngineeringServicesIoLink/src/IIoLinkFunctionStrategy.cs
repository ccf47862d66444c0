using Engineering.ComponentModel.FunctionStrategies;
using Engineering.Model.IoLink;
using Iodd.ApplicationConfiguration;
using Lanrovel.Model.Device;

using System.Collections.Generic;
using Lanrovel.Model.Parameter;


namespace Engineering.Services.IoLink
{
	/// <summary>
	/// Device-specific strategy behind terminal function handling for IO-Link and non-IO-Link
	/// signal flows.
	/// </summary>
	public interface IIoLinkFunctionStrategy : IFunctionStrategy
	{
		bool IsIoLinkMaster(IDevice device);

		IList<TerminalFunction> GetTerminalFunctionList(IDevice device, int terminalNumber);

        /// <summary>
        /// Capabilities of the whole device, as opposed to one terminal.
        /// </summary>
        IDeviceCapabilities GetDeviceCapabilities(IDevice device);

		/// <summary>
		/// Returns a string rather than throwing, so callers must inspect the result for a reported
		/// problem.
		/// </summary>
		string CompleteConfigurationSet(IDevice device, IList<TerminalFunction> terminalFunctionList,
			DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue);

		/// <summary>
		/// Like CompleteConfigurationSet but limited to the non-IO-Link signal flows of one
		/// terminal function.
		/// </summary>
		string CompleteConfigurationSetForNonIoLinkSignalFlows(IDevice device, TerminalFunction terminalFunction,
			DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue);

		/// <summary>
		/// Resets the signal consumers.
		/// </summary>
		/// <remarks>
		/// The signal consumers may address digital outputs that are neither configured as IO-Link binary data item nor nonIO-Link digital output.
		/// This results in PLC-Messages when reading any parameter. This method shall reveal those signal consumers and restore them to a working value.
		/// The affectedTerminals parameter restricts this action to the specified terminals (reset for DO only).
		/// </remarks>
		/// <param name="device"></param>
		/// <param name="deviceConfigurationSet"></param>
		/// <param name="createParameterValueDelegate"></param>
		/// <param name="affectedTerminals">Null or empty means no restrictions.</param>
		void ResetSignalConsumersIfUsingNonIoLinkSignalFlows(IDevice device, DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValueDelegate, IList<int> affectedTerminals);

        /// <summary>
        /// Destination usages touched when the given terminal function is applied.
        /// </summary>
        IList<IndexId> GetAffectedDestinationUsages(IDevice device, TerminalFunction terminalFunction);

		string GetTerminalNamePrefix(IDevice device, int terminalNumber);
		/// <summary>
		/// A null selection value is accepted.
		/// </summary>
		bool FunctionSelectionUsesIoLink(IDevice device, int terminalNumber, int? terminalFunctionSelectionValue);
		/// <summary>
		/// Decides from the terminal function alone, without a device.
		/// </summary>
		bool TerminalFunctionIsBasedOnExtensionBox(TerminalFunction terminalFunction);
		/// <summary>
		/// Decides from the vendor and device ids alone.
		/// </summary>
		bool IoLinkIdentifierIndicateExtensionBox(uint vendorId, uint deviceId);

		/// <summary>
		/// The actual input mapping is passed in, so results depend on the mapping supplied, not
		/// only on the device.
		/// </summary>
		IDictionary<IParameterValue, string> GetFilteredAllowedValuesOfSignalConsumer(IDevice device, IParameter parameter, Dictionary<int, PortMapping> actualInputMapping, SignalPoolType signalPoolType);
		/// <summary>
		/// Takes the input mapping explicitly, unlike
		/// IIoLinkConfigurationManager.GetValueTextReplacement.
		/// </summary>
		string GetValueTextReplacement(IDevice device, IParameterValue parameterValue, Dictionary<int, PortMapping> actualInputMapping);
		IEnumerable<IParameter> GetBinarySignalConsumer(IDevice device);
		IEnumerable<IParameter> GetAnalogSignalConsumer(IDevice device);
		/// <summary>
		/// Both flag maps are optional; they are keyed by an int and then by signal flow.
		/// </summary>
		IEnumerable<IParameter> GetNonIoLinkSignalFlowParameters(IDevice device, Dictionary<int, Dictionary<NonIoLinkInputSignalFlow, NonIoLinkSignalFlowFlags>> nonIoLinkInputSignalFlowData = null,
				Dictionary<int, Dictionary<NonIoLinkOutputSignalFlow, NonIoLinkSignalFlowFlags>> nonIoLinkOutputSignalFlowData = null);
		string GetTerminalFunctionDisplayName(IParameterValue parameterValue);
		IEnumerable<IParameter> GetTerminalConfigurationParameter(IDevice device, int terminalNumber);
		/// <summary>
		/// Takes the non-IO-Link settings and the signal consumer values as separate pools.
		/// </summary>
		void UpdateNonIoLinkSignalFlows(IDevice device, TerminalFunction terminalFunction, IParameterValuePool nonIoLinkSignalFlowSettings, IParameterValuePool signalConsumerValues);

	    /// <summary>
	    /// Adds non-IO-Link signal flows for the terminal function to the device.
	    /// </summary>
	    void AddNonIoLinkSignalFlows(IDevice device, TerminalFunction terminalFunction);

        /// <summary>
        /// According to IO-Link specs the first 5 bit of terminal function selection reserved for function class (usually function code), the remaining 9 bit can be used for
        /// meta-information of the device configuration (this special part is transparent for tool and device when applying new terminal function selection).
        /// As first usage of this meta-information is the device master profile compatibility.
        /// </summary>
        /// <param name="functionSelectionParameterDeviceValue"></param>
        /// <param name="terminalNumber"></param>
        /// <returns></returns>
	    bool IsSupportedByPresentToolVersion(int functionSelectionParameterDeviceValue, int terminalNumber);
    }
}
