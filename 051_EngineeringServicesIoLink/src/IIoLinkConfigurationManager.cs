using Engineering.ComponentModel.FunctionStrategies;
using Engineering.Model.IoLink;
using Engineering.Model.IoLink.Menu;
using Iodd;
using Iodd.Abstractions;
using Iodd.Abstractions.PdiDescription;
using Iodd.Abstractions.PdiSignalDescription;
using Iodd.ApplicationConfiguration;
using Iodd.Repository;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;
using Event = Iodd.Abstractions.Event;
using Menu = Engineering.Model.IoLink.Menu.Menu;
using SignalDataType = Iodd.Abstractions.PdiSignalDescription.SignalDataType;


namespace Engineering.Services.IoLink
{
    /// <summary>
    /// Provides configuration of IO-Link Devices.
    /// </summary>
    [Service]
    public interface IIoLinkConfigurationManager
    {
        /// <summary>
        /// Part of the same service surface as IIoLinkFunctionStrategy.IsIoLinkMaster.
        /// </summary>
        bool IsIoLinkMaster(IDevice device);

        /// <summary>
        /// Returns a list of terminal functions for the specified terminal. Not all entries of the list are based on IO-Link. The returned list
        /// contains the available but supported terminal functions for the given device. 
        /// </summary>
        /// <param name="terminalNumber"></param> 
        /// <returns></returns>
        IList<TerminalFunction> GetTerminalFunctionList(IDevice device, int terminalNumber);

        /// <summary>
        /// Builds the set later passed to GetTransferList.
        /// </summary>
        DeviceConfigurationSet
            GetDeviceConfigurationSet(IDevice device, List<TerminalFunction> terminalFunctionList);

        /// <summary>
        /// Gets the list of parameter value transfer to devices.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        IResult<IList<IParameterValue>> GetTransferList(IDevice device, DeviceConfigurationSet deviceConfigurationSet,
            out List<ParameterChange> parameterChangeList);

       
        /// <summary>
        /// Returns a dictionary of allowed values (key) and their replacement text (value) for a specified index parameter. The replacement text
        /// indicates why the allowed value can not be directly changed.
        /// </summary>
        /// <returns>Returns an empty dictionary, if there are no allowed values, that can not be changed to directly or indirectly.</returns>
        IDictionary<IParameterValue, string> GetFilteredAllowedValues(IDevice device, IParameter parameter);

        /// <summary>
        /// Returns text replacement of specified parameter value that is neither directly nor indirectly allowed, e.g. because it would create an invalid mapping at the moment.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="parameterValue"></param>
        /// <returns>Returns String.Empty, if the specified value is already allowed.</returns>
        string GetValueTextReplacement(IDevice device, IParameterValue parameterValue);

        /// <summary>
        /// Validates whether the combination of the given terminal function (which should be the current one assigned to the terminal, as it may affect the requirements like serial number or ids of active process data)
        /// and the current device Mapping is valid. IO-Link devices (except border case below) only support configurations including the full PDI. The direct signal access parameters of the Lanrovel devices
        /// which apply the corresponding PDI description from IODD only support complete addressing of all PDOs. For Lanrovel parameter manager allows partial addressing and then analogue data
        /// without offset is used (that is specified in IO-Link communication profile).
        /// One border case is detected here - if the terminal function is using IO-Link, the parameter manager supports it for simple signal(s) with maximum 16 Bit
        /// either at the beginning or at the end of PDO. In such case validation is against failure.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="terminalFunction">Must not be null.</param>
        /// <exception cref="ArgumentException">If mapping configuration isn't valid.</exception>
        void ValidateMapping(IDevice device, TerminalFunction terminalFunction);

        /// <summary>
        /// Checks whether the current mapping realizes the current application configuration.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="terminalFunction">Must not be null.</param>
        /// <returns></returns>
		bool CheckIfMappingRealizesApplicationConfiguration(IDevice device, TerminalFunction terminalFunction);
        /// <summary>
        /// Calculates the current Mapping from configuration.
        /// </summary>
        /// <param name="terminalFunction"></param>
        /// <param name="device"></param>
        /// <param name="portMappingIn"></param>
        /// <param name="portMappingOut"></param>
        void CalculateMappingFromCfg(IDevice device, TerminalFunction terminalFunction, out PortMapping portMappingIn, out PortMapping portMappingOut);
        /// <summary>
        /// Checks whether the device-related master constraints are violated.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="terminalFunction">Must not be null.</param>
        /// <returns></returns>
		IList<ValidationMasterConstraintsError> CheckMasterConstraintsViolations(IDevice device, TerminalFunction terminalFunction);

        /// <summary>
        /// Both flags default to false, so a plain call starts from defaults rather than reusing
        /// the old port or signal configuration.
        /// </summary>
        void InitializeDefaultApplicationConfiguration(IDevice device, TerminalFunction terminalFunction, bool useOldPortConfiguration = false, bool useOldSignalConfiguration = false);
	    
		/// <summary>
        /// Corrects the application configuration - denotes initialization with default application configuration and then tries to complete the application configuration.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="terminalFunction"></param>
        void PreciseAndCompleteApplicationConfiguration(IDevice device, TerminalFunction terminalFunction);

		/// <summary>
		/// The result combines the selection value with the vendor id, device id and file name; the
		/// ids are nullable so a function without a known device can still be named.
		/// </summary>
		string GetIoLinkBasedTerminalFunctionIdentifier(int terminalFunctionSelectionDeviceValue, uint? vendorId, uint? deviceId, string ioddFileName);
		/// <summary>
		/// The input and output overloads share the same bit length, data type and capability
		/// arguments; only the signal flow type differs.
		/// </summary>
		void InitializeSignalFlow(IDevice device, InputSignalFlow signalFlow, int bitLength,
			SignalDataType dataType, ITerminalCapabilities terminalCapabilities);
		void InitializeSignalFlow(IDevice device, OutputSignalFlow signalFlow, int bitLength, SignalDataType dataType, ITerminalCapabilities terminalCapabilities);
	    /// <summary>
	    /// Returns dictionary of outputs with activated corresponding mapping.
	    /// </summary>
	    /// <param name="device"></param>
	    /// <param name="terminalFunction">Must not be null.</param>
	    /// <returns></returns>
		SortedDictionary<int, string> GetActiveBinaryOutputs(IDevice device, TerminalFunction terminalFunction);
		/// <summary>
		/// Collects values for the given parameters into one pool.
		/// </summary>
		IParameterValuePool GetParameterValuePool(IDevice device, IEnumerable<IParameter> parameters);
		/// <summary>
		/// The scenario chooses which parameters are offered: direct input mapping, direct output
		/// mapping, or source parameters for an output.
		/// </summary>
		IList<IParameter> GetAllowedSelectionParameters(IDevice device, ParameterSelectionScenario parameterSelectionScenario);
	    /// <inheritdoc cref="ITerminalFunctionIdentification.IdentifyTerminalFunction"/>
	    string GetIdOfActiveProcessData(IDevice device, int terminalNumber,
			IoLinkDeviceDescription ioLinkDeviceDescription, bool enforceReadFromDevice = false, bool save = true);
	}
}
