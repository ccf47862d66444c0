/*
 * Declares the I/O-Link configuration service for a device. It decides whether the device is a
 * master, lists the terminal functions of a terminal, builds a DeviceConfigurationSet from such a
 * list, and turns that set into a transfer list of parameter values along with the parameter
 * changes it implies. Other members work on a single TerminalFunction: they validate it, complete
 * it or initialise its application configuration, and derive port mappings from it. The rest
 * filter allowed values and the display text of parameters, and create parameter value pools.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.IoLink.Contracts.Services
{
    /// <summary>
    ///     Handles everything concerning I/O-Link configurations
    /// </summary>
    [Service]
    public interface IIoLinkConfigurationManager
    {
        /// <summary>
        ///     True if device is an I/O-Link Master
        /// </summary>
        bool IsIoLinkMaster(IDevice device);

        IList<TerminalFunction> GetTerminalFunctionList(IDevice device, int terminalNumber);
        /// <summary>
        /// Takes a List, but GetTerminalFunctionList returns an IList, so that result may have to
        /// be copied into a List before it is passed here.
        /// </summary>
        DeviceConfigurationSet GetDeviceConfigurationSet(IDevice device, List<TerminalFunction> terminalFunctionList);
        /// <summary>
        /// The values to transfer come back wrapped in IResult, and the ParameterChange entries
        /// come back through the out list. C# requires that list to be assigned before any normal
        /// return, so a caller can read it whenever the call returns without throwing.
        /// </summary>
        IResult<IList<IParameterValue>> GetTransferList(IDevice device, DeviceConfigurationSet deviceConfigurationSet, out List<ParameterChange> parameterChangeList);
        IDictionary<IParameterValue, string> GetFilteredAllowedValues(IDevice device, IParameter parameter);
        string GetValueTextReplacement(IDevice device, IParameterValue parameterValue);
        void ValidateMapping(IDevice device, TerminalFunction terminalFunction);
        bool CheckIfMappingRealizesApplicationConfiguration(IDevice device, TerminalFunction terminalFunction);
        /// <summary>
        /// Both mappings come back through out parameters: one for the input direction and one for
        /// the output direction.
        /// </summary>
        void CalculateMappingFromCfg(IDevice device, TerminalFunction terminalFunction, out PortMapping portMappingIn, out PortMapping portMappingOut);
        IList<ValidationMasterConstraintsError> CheckMasterConstraintsViolations(IDevice device, TerminalFunction terminalFunction);
        /// <summary>
        /// Both flags default to false, so a call that passes only the device and terminal function
        /// reuses neither the old port configuration nor the old signal configuration.
        /// </summary>
        void InitializeDefaultApplicationConfiguration(IDevice device, TerminalFunction terminalFunction, bool useOldPortConfiguration = false, bool useOldSignalConfiguration = false);
        void PreciseAndCompleteApplicationConfiguration(IDevice device, TerminalFunction terminalFunction);
        /// <summary>
        /// Vendor and device IDs are nullable, so the selection value and the IODD file name can be
        /// passed without them.
        /// </summary>
        string GetIoLinkBasedTerminalFunctionIdentifier(int terminalFunctionSelectionDeviceValue, uint? vendorId, uint? deviceId, string ioddFileName);
        /// <summary>
        /// The static type of the signal flow (InputSignalFlow here, OutputSignalFlow in the next
        /// member) picks the overload at compile time. The bit length, data type and terminal
        /// capabilities arguments are the same in both.
        /// </summary>
        void InitializeSignalFlow(IDevice device, Iodd.ApplicationConfiguration.InputSignalFlow signalFlow, int bitLength, Iodd.Abstractions.PdiSignalDescription.SignalDataType dataType, ITerminalCapabilities terminalCapabilities);
        void InitializeSignalFlow(IDevice device, Iodd.ApplicationConfiguration.OutputSignalFlow signalFlow, int bitLength, Iodd.Abstractions.PdiSignalDescription.SignalDataType dataType, ITerminalCapabilities terminalCapabilities);
        /// <summary>
        /// The result is a SortedDictionary, so its int keys enumerate in ascending order.
        /// </summary>
        SortedDictionary<int, string> GetActiveBinaryOutputs(IDevice device, TerminalFunction terminalFunction);

        /// <summary>
        ///     Provides a <see cref="IParameterValuePool"/> for controlling the values of the given <paramref name="parameters"/>.
        /// </summary>
        IParameterValuePool GetParameterValuePool(IDevice device, IEnumerable<IParameter> parameters);

        /// <summary>
        ///     Collects all paramters that indicate values that can be used for signal assignments
        /// </summary>
        IList<IParameter> GetAllowedSelectionParameters(IDevice device, ParameterSelectionScenario parameterSelectionScenario);

        /// <summary>
        /// enforceReadFromDevice defaults to false and save defaults to true, so a plain call
        /// passes those two values.
        /// </summary>
        string GetIdOfActiveProcessData(IDevice device, int terminalNumber, Iodd.Abstractions.IoLinkDeviceDescription ioLinkDeviceDescription, bool enforceReadFromDevice = false, bool save = true);
    }
}
