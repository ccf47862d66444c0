using Engineering.ComponentModel.FunctionStrategies;
using Iodd.Abstractions;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    using Encoder = Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows.Encoder;

    public class IoLinkFunctionStrategy : IIoLinkFunctionStrategy
    {
        /// <summary>
        /// Identifier of the passive extension-box terminal function. CompleteConfigurationSet
        /// compares TerminalFunction.Identifier against it with the instance string Equals, so the
        /// match is ordinal and case-sensitive.
        /// </summary>
        private const string ConstTerminalFunctionEBoxBId = "TerminalFunctionEboxBId";
        /// <summary>
        /// Lookup list consulted by TerminalFunctionIsBasedOnExtensionBox. As declared, it holds
        /// just the identifier above.
        /// </summary>
        private static readonly List<string> identifiersOfPassiveExtensionBoxes = new List<string>() { ConstTerminalFunctionEBoxBId };
        /// <summary>
        /// An IO-Link device counts as an extension box only when its vendor ID is in this list and
        /// its device ID is in the next one; the two tests are independent. For example, vendor
        /// 0x0106 with device 0xEB05 matches, while the same vendor with any device ID outside the
        /// next list does not.
        /// </summary>
        private static readonly List<uint> vendorIdsOfIoLinkBasedExtensionBoxes = new List<uint>() { 0x0106 };
        private static readonly List<uint> deviceIdsOfIoLinkBasedExtensionBoxes = new List<uint>() { 0xEB05, 0xEB06 };
        /// <summary>
        /// Function selection device values accepted per terminal: X31 for terminal 1, X32 for 2,
        /// X33 for 3 and X34 for 4, read by IsSupportedByPresentToolVersion. A value missing here
        /// still becomes a TerminalFunction but is flagged as unsupported. These values are the
        /// cases handled by the switch in AddNonIoLinkSignalFlows; for example, 52 on terminal 1
        /// yields an analog input plus a pulse output.
        /// </summary>
        private static readonly int[] SupportedValuesX31 = new int[] { 1, 2, 3, 4, 32, 33, 34, 35, 48, 49, 52 };
        private static readonly int[] SupportedValuesX32 = new int[] { 0, 1, 2, 3, 15, 16, 17, 18, 19 };
        private static readonly int[] SupportedValuesX33 = new int[] { 0, 1, 2, 3, 15, 16, 17, 18, 19, 48, 49, 50, 51 };
        private static readonly int[] SupportedValuesX34 = new int[] { 1, 2, 3, 64, 65 };
        /// <summary>
        /// Each encoded-type pattern is anchored at the start: a literal prefix, then any two
        /// characters, then one variant digit. A type that begins with IOFW67, two arbitrary
        /// characters and then 6 matches the ISM550 application-IO pattern. Each pattern is paired
        /// with a minimum firmware Version that is compared against the identity's Version.
        /// </summary>
        internal static readonly Regex Ism550StdIoEncodedTypeRegex = new Regex(@"^IOFW67..1");
        internal static readonly Version Ism550StdIoMinimumFirmwareVersion = new Version(3, 1, 0, 5);
        internal static readonly Regex Ism550ApplIoEncodedTypeRegex = new Regex(@"^IOFW67..6");
        internal static readonly Version Ism550ApplIoMinimumFirmwareVersion = new Version(4, 1, 0, 2);
        internal static readonly Version Ism550ApplIoWithInputFloatSupportFirmwareVersion = new Version(4, 4, 0, 6);
        internal static readonly Regex Ism650ApplIoEncodedTypeRegex = new Regex(@"^IOFW68..6");
        internal static readonly Version Ism650ApplIoMinimumFirmwareVersion = new Version(3, 1, 0, 5);
        internal static readonly Version Ism650ApplIoWithInputFloatSupportFirmwareVersion = new Version(4, 4, 0, 6);
        internal static readonly Regex Ism550ExtIoEncodedTypeRegex = new Regex(@"^IOFW67..5");
        internal static readonly Version Ism550ExtIoMinimumFirmwareVersion = new Version(4, 7, 0, 5);
        internal static readonly Regex Ism650ExtIoEncodedTypeRegex = new Regex(@"^IOFW68..5");
        internal static readonly Version Ism650ExtIoMinimumFirmwareVersion = new Version(4, 7, 0, 5);
        public object Context { get; set; }

        public bool IsIoLinkMaster(IDevice device)
        {
            var devDescr = GetDeviceDescription(device);
            // GetDeviceDescription already yields null when the description service is missing, so
            // this single test covers a missing service, a missing description and a missing
            // identity.
            if (devDescr?.Identity == null)
            {
                return false;
            }

            if (Ism550ApplIoEncodedTypeRegex.IsMatch(devDescr.Identity.EncodedType) && devDescr.Identity.Version >= Ism550ApplIoMinimumFirmwareVersion)
            {
                return true;
            }

            if (Ism650ApplIoEncodedTypeRegex.IsMatch(devDescr.Identity.EncodedType) && devDescr.Identity.Version >= Ism650ApplIoMinimumFirmwareVersion)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Builds the candidate functions for one terminal from the allowed values of its function
        /// selection parameter. Any missing piece (capabilities, terminal capabilities, parameter
        /// service, parameter or allowed-value list) returns an empty list, never null. The result
        /// first holds one IoLinkDescription function per embedded IODD that has an application
        /// configuration, all built on selection value 3. After those come one PreInstalled
        /// function per convertible allowed value, in ascending device-value order.
        /// </summary>
        public IList<TerminalFunction> GetTerminalFunctionList(IDevice device, int terminalNumber)
        {
            List<TerminalFunction> terminalFunctions = new List<TerminalFunction>();
            var deviceCapabilities = GetDeviceCapabilities(device);
            if (null == deviceCapabilities)
            {
                return terminalFunctions;
            }

            var terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(terminalNumber);
            if (null == terminalCapabilities)
            {
                return terminalFunctions;
            }

            var parameterManager = SystemManager.GetService<IIndexParameterManager>();
            if (null == parameterManager)
            {
                return terminalFunctions;
            }

            var parameter = parameterManager.GetIndexParameter(device, terminalCapabilities.TerminalFunctionSelectionAddress.Index, terminalCapabilities.TerminalFunctionSelectionAddress.SubIndex);
            if (null == parameter)
            {
                return terminalFunctions;
            }

            var allowedValueList = parameter.Option as IAllowedValueList;
            if (null == allowedValueList)
            {
                return terminalFunctions;
            }

            // Remembers the allowed entry with device value 3, if present; only then are embedded
            // IODDs turned into functions. The SortedDictionary makes the second loop run in
            // ascending key order whatever order AllowedValues yields.
            KeyValuePair<int, KeyValuePair<IParameterValue, string>>? presentlyActiveAllowedValue = null;
            SortedDictionary<int, KeyValuePair<IParameterValue, string>> sortedDictionary = new SortedDictionary<int, KeyValuePair<IParameterValue, string>>();
            foreach (var item in allowedValueList.AllowedValues)
            {
                // A DeviceValue that cannot convert to int throws and is swallowed, dropping that
                // entry. A repeated key throws inside Add and is swallowed too, so the sorted list
                // keeps the first entry for each key.
                try
                {
                    int key = Convert.ToInt32(item.Key.DeviceValue);
                    if (3 == key)
                    {
                        presentlyActiveAllowedValue = new KeyValuePair<int, KeyValuePair<IParameterValue, string>>(key, item);
                    }
                    sortedDictionary.Add(key, item);
                }
                catch
                {
                }
            }
            // Fetched without a null check and dereferenced in both loops below, so building a
            // list with a value-3 entry or an IO-Link based key requires this service to be
            // registered.
            var ioLinkConfigurationManager = SystemManager.GetService<IIoLinkConfigurationManager>();
            if (presentlyActiveAllowedValue.HasValue)
            {
                var ioLinkDeviceDescriptionManager = SystemManager.GetService<IIoLinkDeviceDescriptionManager>();
                // The null-conditional call makes a missing description manager behave like a
                // device without embedded IODDs.
                IList<Iodd.Abstractions.IoLinkDeviceDescription> embeddedIoddCollection = ioLinkDeviceDescriptionManager?.GetEmbeddedIodd(device);
                if (null != embeddedIoddCollection && 0 < embeddedIoddCollection.Count)
                {
                    foreach (Iodd.Abstractions.IoLinkDeviceDescription embeddedIodd in embeddedIoddCollection)
                    {
                        // IODDs that have no application configuration for this device are
                        // skipped, so there can be fewer IoLinkDescription functions than embedded
                        // IODDs.
                        ApplicationConfiguration appConfig = ioLinkDeviceDescriptionManager.GetConfigurationForEmbeddedIodd(device, embeddedIodd.Identifier);
                        if (null != appConfig)
                        {
                            // The identifier is derived by the configuration manager from
                            // selection value 3, the IODD's vendor and device IDs, and the IODD
                            // file name. The file name is passed as null when FileInfo is null.
                            string terminalFunctionIdentifier = ioLinkConfigurationManager.GetIoLinkBasedTerminalFunctionIdentifier(
                                presentlyActiveAllowedValue.Value.Key, embeddedIodd.Identifier.VendorId, embeddedIodd.Identifier.DeviceId, embeddedIodd.FileInfo?.Name);
                            // Validity and the supported flag come from the value-3 allowed entry.
                            // The display name comes from the IODD's DeviceName rather than the
                            // allowed-value text, and the function starts on the IODD's default
                            // process data.
                            TerminalFunction terminalFunction = new TerminalFunction(
                                terminalNumber, TerminalFunction.FunctionSource.IoLinkDescription, presentlyActiveAllowedValue.Value.Key,
                                IsSupportedByPresentToolVersion(presentlyActiveAllowedValue.Value.Key, terminalNumber),
                                presentlyActiveAllowedValue.Value.Value.Key.IsValid, terminalFunctionIdentifier,
                                true, GetTerminalFunctionDisplayName(embeddedIodd), embeddedIodd.Identifier.VendorId, embeddedIodd.Identifier.DeviceId, embeddedIodd, appConfig)
                            {
                                IdOfCurrentProcessData = ioLinkDeviceDescriptionManager.GetIdOfDefaultProcessData(embeddedIodd)
                            };
                            // The order matters. First the port mappings are computed from the
                            // configuration and stored, then they are validated, which yields the
                            // two nullable flags read next. Only if both flags are true is the
                            // mapping checked against the application configuration. Completing
                            // the application configuration runs either way, so an invalid mapping
                            // still gets a completed configuration.
                            ioLinkConfigurationManager.CalculateMappingFromCfg(device, terminalFunction, out PortMapping actualInputMapping, out PortMapping actualOutputMapping);
                            terminalFunction.InputMapping = actualInputMapping;
                            terminalFunction.OutputMapping = actualOutputMapping;
                            ioLinkConfigurationManager.ValidateMapping(device, terminalFunction);
                            if (terminalFunction.InputMappingIsValid.HasValue && terminalFunction.InputMappingIsValid.Value && terminalFunction.OutputMappingIsValid.HasValue && terminalFunction.OutputMappingIsValid.Value)
                            {
                                ioLinkConfigurationManager.CheckIfMappingRealizesApplicationConfiguration(device, terminalFunction);
                            }
                            ioLinkConfigurationManager.PreciseAndCompleteApplicationConfiguration(device, terminalFunction);
                            // The function selection value here is 3, which in
                            // AddNonIoLinkSignalFlows attaches one digital input on pin 2.
                            AddNonIoLinkSignalFlows(parameterManager, device, deviceCapabilities, terminalFunction);
                            terminalFunctions.Add(terminalFunction);
                        }
                    }
                }
            }
            // Every sorted allowed value becomes a PreInstalled function, value 3 included. A
            // terminal with embedded IODDs therefore lists the IODD-based entries and also a
            // generic value-3 entry.
            if (0 < sortedDictionary.Count)
            {
                foreach (int key in sortedDictionary.Keys)
                {
                    var item = sortedDictionary[key];
                    // Same rule as FunctionSelectionUsesIoLink: 3 on any terminal, 34 on terminal
                    // 1, and 18 on terminals 2 and 3 count as IO-Link based. For example, key 18
                    // on terminal 2 is IO-Link based, while key 18 on terminal 4 is not.
                    bool isBasedOnIoLinkDescription = 3 == key;
                    if (!isBasedOnIoLinkDescription)
                    {
                        if (1 == terminalNumber && 34 == key)
                        {
                            isBasedOnIoLinkDescription = true;
                        }
                        else if (2 == terminalNumber && 18 == key)
                        {
                            isBasedOnIoLinkDescription = true;
                        }
                        else if (3 == terminalNumber && 18 == key)
                        {
                            isBasedOnIoLinkDescription = true;
                        }
                    }
                    // Plain functions use the device value as identifier, formatted with invariant
                    // culture (key 48 gives "48"). IO-Link-based ones instead get the
                    // configuration manager's identifier, with vendor ID, device ID and file name
                    // left at their default values.
                    string terminalFunctionIdentifier = key.ToString(CultureInfo.InvariantCulture);
                    if (isBasedOnIoLinkDescription)
                    {
                        terminalFunctionIdentifier = ioLinkConfigurationManager.GetIoLinkBasedTerminalFunctionIdentifier(key, default, default, default);
                    }
                    // Here the allowed-value text (item.Value) becomes the display name. Its
                    // validity flag comes from the allowed value itself.
                    TerminalFunction terminalFunction = new TerminalFunction(terminalNumber, TerminalFunction.FunctionSource.PreInstalled, key,
                        IsSupportedByPresentToolVersion(key, terminalNumber), item.Key.IsValid, terminalFunctionIdentifier,
                        isBasedOnIoLinkDescription, item.Value);
                    AddNonIoLinkSignalFlows(parameterManager, device, deviceCapabilities, terminalFunction);
                    terminalFunctions.Add(terminalFunction);
                }
            }
            return terminalFunctions;
        }
        /// <summary>
        /// Single entry point for capability lookups; the callers in this class treat a null result
        /// as nothing to do or as false.
        /// </summary>
        public IDeviceCapabilities GetDeviceCapabilities(IDevice device)
        {
            return IoLinkCapabilitiesFactory.GetDeviceCapabilities(device);
        }
        /// <summary>
        /// For each function whose source is ExtensionBox, whose identifier is the passive one and
        /// whose terminal has a configuration set, this writes fixed binary signal consumer values:
        /// 9777.1, 9777.2 and 9777.37 get 1, and 9777.4 gets 0. Null entries in the list are
        /// skipped, but the list and the configuration set themselves must not be null. Every path
        /// returns null, the same success result the non-IO-Link completion method uses.
        /// </summary>
        public string CompleteConfigurationSet(IDevice device, IList<TerminalFunction> terminalFunctionList,
            DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue)
        {
            foreach (TerminalFunction terminalFunction in terminalFunctionList)
            {
                if (null != terminalFunction)
                {
                    var terminalConfigurationSet = deviceConfigurationSet.GetTerminalConfigurationSet(terminalFunction.TerminalNumber);
                    if (null != terminalConfigurationSet)
                    {
                        // Identifier.Equals is called on the instance, so a function with
                        // ExtensionBox source must carry a non-null Identifier.
                        if (TerminalFunction.FunctionSource.ExtensionBox == terminalFunction.Source && terminalFunction.Identifier.Equals(ConstTerminalFunctionEBoxBId)) //TerminalFunctionEboxBId
                        {
                            AddBinarySignalConsumerValue(deviceConfigurationSet, 9777, 1, 1, createParameterValue); //9777.1; Terminal name; X3.1; Signal selection X3.1 DI1; 
                            AddBinarySignalConsumerValue(deviceConfigurationSet, 9777, 2, 1, createParameterValue); //9777.2; Terminal name; X3.2; Signal selection X3.2 DI1; 
                            AddBinarySignalConsumerValue(deviceConfigurationSet, 9777, 37, 1, createParameterValue);
                            AddBinarySignalConsumerValue(deviceConfigurationSet, 9777, 4, 0, createParameterValue); //9777.4; Terminal name; X3.1; Signal selection X3.1 DI2; 
                        }
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Writes the flow values gathered by UpdateNonIoLinkSignalFlows back into the
        /// configuration set. It returns an error text when any argument is null, and null on
        /// success or when there are no flows. Input flows write their destination usages (binary
        /// consumers, or analog consumers for AnalogInput) and, where they have settings, their own
        /// parameters; output flows write signal selection and settings. Temperature sensors
        /// contribute settings only, and pulse inputs and touch probes contribute usages only.
        /// </summary>
        public string CompleteConfigurationSetForNonIoLinkSignalFlows(IDevice device, TerminalFunction terminalFunction,
            DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue)
        {
            if (null == device || null == terminalFunction || null == deviceConfigurationSet || null == createParameterValue)
            {
                return "Incomplete arguments for completion of device configuration set";
            }

            // Two null or empty flow lists count as nothing to complete, not as an error.
            if ((null == terminalFunction.NonIoLinkInputSignalFlowList || 0 == terminalFunction.NonIoLinkInputSignalFlowList.Count)
                && (null == terminalFunction.NonIoLinkOutputSignalFlowList || 0 == terminalFunction.NonIoLinkOutputSignalFlowList.Count))
            {
                return null;
            }

            if (null != terminalFunction.NonIoLinkInputSignalFlowList)
            {
                foreach (NonIoLinkInputSignalFlow nonIoLinkInputSignalFlow in terminalFunction.NonIoLinkInputSignalFlowList)
                {
                    // The type tests form an if-else chain, so each flow is handled by the first
                    // matching branch, and flow types not listed are ignored.
                    if (nonIoLinkInputSignalFlow is DigitalInput digitalInput)
                    {
                        CompleteDeviceConfigurationSetDestinationUsageList(deviceConfigurationSet, createParameterValue, digitalInput);
                        CompleteDeviceConfigurationSetDi(deviceConfigurationSet, createParameterValue, digitalInput);
                    }
                    else if (nonIoLinkInputSignalFlow is AnalogInput analogInput)
                    {
                        CompleteDeviceConfigurationSetDestinationUsageListAnalogInput(deviceConfigurationSet, createParameterValue, analogInput);
                        CompleteDeviceConfigurationSetAi(deviceConfigurationSet, createParameterValue, analogInput);
                    }
                    else if (nonIoLinkInputSignalFlow is PulseIn pulseIn)
                    {
                        CompleteDeviceConfigurationSetDestinationUsageList(deviceConfigurationSet, createParameterValue, pulseIn);
                    }
                    else if (nonIoLinkInputSignalFlow is PulseInAndPulseDirection pulseInAndPulseDirection)
                    {
                        CompleteDeviceConfigurationSetDestinationUsageList(deviceConfigurationSet, createParameterValue, pulseInAndPulseDirection);
                    }
                    else if (nonIoLinkInputSignalFlow is Encoder encoder)
                    {
                        CompleteDeviceConfigurationSetDestinationUsageList(deviceConfigurationSet, createParameterValue, encoder);
                        CompleteDeviceConfigurationSetEncoder(deviceConfigurationSet, createParameterValue, encoder);
                    }
                    else if (nonIoLinkInputSignalFlow is LowResHtlEncoder lowResHtlEncoder)
                    {
                        CompleteDeviceConfigurationSetDestinationUsageList(deviceConfigurationSet, createParameterValue, lowResHtlEncoder);
                        CompleteDeviceConfigurationSetLowResHtlEncoder(deviceConfigurationSet, createParameterValue, lowResHtlEncoder);
                    }
                    else if (nonIoLinkInputSignalFlow is TouchProbe touchProbe)
                    {
                        CompleteDeviceConfigurationSetDestinationUsageList(deviceConfigurationSet, createParameterValue, touchProbe);
                    }
                    else if (nonIoLinkInputSignalFlow is TemperatureSensor temperatureSensor)
                    {
                        CompleteDeviceConfigurationSetTemperatureSensor(deviceConfigurationSet, createParameterValue, temperatureSensor);
                    }
                }
            }
            // Output flows: every handled type writes its signal selection parameter, and only
            // digital and analog outputs also write settings.
            if (null != terminalFunction.NonIoLinkOutputSignalFlowList)
            {
                foreach (NonIoLinkOutputSignalFlow nonIoLinkOutputSignalFlow in terminalFunction.NonIoLinkOutputSignalFlowList)
                {
                    if (nonIoLinkOutputSignalFlow is DigitalOutput digitalOutput)
                    {
                        CompleteDeviceConfigurationSetSignalSelection(deviceConfigurationSet, createParameterValue, digitalOutput);
                        CompleteDeviceConfigurationSetDo(deviceConfigurationSet, createParameterValue, digitalOutput);
                    }
                    else if (nonIoLinkOutputSignalFlow is AnalogOutput analogOutput)
                    {
                        CompleteDeviceConfigurationSetSignalSelection(deviceConfigurationSet, createParameterValue, analogOutput);
                        CompleteDeviceConfigurationSetAo(deviceConfigurationSet, createParameterValue, analogOutput);
                    }
                    else if (nonIoLinkOutputSignalFlow is PulseOut pulseOut)
                    {
                        CompleteDeviceConfigurationSetSignalSelection(deviceConfigurationSet, createParameterValue, pulseOut);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// First clears binary consumers that point at digital inputs of the affected terminals,
        /// then clears analog consumers that still point at an analog input. Values 11 to 18 are
        /// the digital-input selection values built by AddDi as 10 + (terminal - 1) * 2 + adder,
        /// where adder is 1 for pin 4 and 2 for pin 2. For example, terminal 3 gives 15 for pin 4
        /// and 16 for pin 2. A matching consumer is set to device value 0.
        /// </summary>
        public void ResetSignalConsumersIfUsingNonIoLinkSignalFlows(IDevice device, DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValueDelegate, IList<int> affectedTerminals)
        {
            foreach (IParameter signalConsumerParameter in GetBinaryIoLinkSignalConsumer(device) ?? Enumerable.Empty<IParameter>())
            {
                // Only consumers with an IndexId that appears in ActualValues are examined. A
                // value that cannot convert, or a failure while creating or setting the new value,
                // is swallowed and leaves that consumer unchanged.
                if (signalConsumerParameter.Id is IndexId indexId && deviceConfigurationSet.ActualValues.TryGetValue(indexId, out IParameterValue parameterValue))
                {
                    try
                    {
                        int actualSinkValue = Convert.ToInt32(parameterValue.DeviceValue);
                        if (((11 == actualSinkValue || 12 == actualSinkValue) && affectedTerminals.Contains(1))
                            || ((13 == actualSinkValue || 14 == actualSinkValue) && affectedTerminals.Contains(2))
                            || ((15 == actualSinkValue || 16 == actualSinkValue) && affectedTerminals.Contains(3))
                            || ((17 == actualSinkValue || 18 == actualSinkValue) && affectedTerminals.Contains(4)))
                        {
                            ConfigurationSetParameterValue configurationSetParameterValue = createParameterValueDelegate.Invoke(signalConsumerParameter, null, 0, ParameterValuePurpose.Default);
                            deviceConfigurationSet.SetNewBinarySignalConsumerValue(configurationSetParameterValue, null, createParameterValueDelegate);
                        }
                    }
                    catch { }
                }
            }

            // The analog pass does not consult affectedTerminals. Every destination candidate of
            // every analog input whose actual value equals its selection value is reset.
            IDeviceCapabilities deviceCapabilities = GetDeviceCapabilities(device);
            if (null != deviceCapabilities?.AllNumbersOfAnalogInputTerminals && 0 < deviceCapabilities.AllNumbersOfAnalogInputTerminals.Count)
            {
                foreach (int analogInputNumber in deviceCapabilities.AllNumbersOfAnalogInputTerminals)
                {
                    foreach (KeyValuePair<IParameter, int> keyValuePair in GetAnalogInputTerminalDestinationCandidates(device, analogInputNumber) ?? new Dictionary<IParameter, int>())
                    {
                        if (keyValuePair.Key.Id is IndexId indexId && deviceConfigurationSet.ActualValues.TryGetValue(indexId, out IParameterValue parameterValue))
                        {
                            try
                            {
                                if (Convert.ToInt32(parameterValue.DeviceValue) == keyValuePair.Value)
                                {
                                    // Device value 0 is tried first. If the created value is not
                                    // valid, the parameter's default device value is used instead;
                                    // if there is no default, the value built for 0 is what gets
                                    // written.
                                    ConfigurationSetParameterValue configurationSetParameterValue = createParameterValueDelegate.Invoke(keyValuePair.Key, null, 0, ParameterValuePurpose.Default);
                                    if (!configurationSetParameterValue.IsValid)
                                    {
                                        object defaultValue = keyValuePair.Key.DefaultValue?.DeviceValue;
                                        if (null != defaultValue)
                                        {
                                            int defaultIntValue = Convert.ToInt32(defaultValue);
                                            configurationSetParameterValue = createParameterValueDelegate.Invoke(keyValuePair.Key, null, defaultIntValue, ParameterValuePurpose.Default);
                                        }
                                    }
                                    deviceConfigurationSet.SetNewAnalogSignalConsumerValue(configurationSetParameterValue, null, createParameterValueDelegate);
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Membership test in the table for the terminal. For example, value 48 is supported on
        /// terminal 3 but not on terminal 2, and terminal numbers outside 1 to 4 give false.
        /// </summary>
        public bool IsSupportedByPresentToolVersion(int functionSelectionParameterDeviceValue, int terminalNumber)
        {
            switch (terminalNumber)
            {
                case 1:
                    return SupportedValuesX31.Contains(functionSelectionParameterDeviceValue);
                case 2:
                    return SupportedValuesX32.Contains(functionSelectionParameterDeviceValue);
                case 3:
                    return SupportedValuesX33.Contains(functionSelectionParameterDeviceValue);
                case 4:
                    return SupportedValuesX34.Contains(functionSelectionParameterDeviceValue);
                default:
                    return false;
            }
        }
        /// <summary>
        /// The device argument is not consulted. Numbers other than 1 to 4 give an empty string, so
        /// callers can concatenate the prefix without a null check.
        /// </summary>
        public string GetTerminalNamePrefix(IDevice device, int terminalNumber)
        {
            if (1 == terminalNumber)
            {
                return "X3.1: ";
            }
            else if (2 == terminalNumber)
            {
                return "X3.2: ";
            }
            else if (3 == terminalNumber)
            {
                return "X3.3: ";
            }
            else if (4 == terminalNumber)
            {
                return "X3.4: ";
            }
            return string.Empty;
        }
        /// <summary>
        /// Applies the same value rule as GetTerminalFunctionList. A supplied value is used as is;
        /// otherwise the selection parameter at the terminal's selection address is read. A missing
        /// piece, a failed read or any exception yields false, and a missing parameter service
        /// throws inside the try and ends the same way. Examples: terminal 1 with 34 gives true,
        /// terminal 4 with 34 gives false, and any terminal with 3 gives true.
        /// </summary>
        public bool FunctionSelectionUsesIoLink(IDevice device, int terminalNumber, int? terminalFunctionSelectionValue)
        {
            try
            {
                int functionSelection;
                if (terminalFunctionSelectionValue.HasValue)
                {
                    functionSelection = terminalFunctionSelectionValue.Value;
                }
                else if (null != device)
                {
                    var terminalCapabilities = GetDeviceCapabilities(device)?.GetTerminalCapabilities(terminalNumber);
                    if (null == terminalCapabilities)
                    {
                        return false;
                    }

                    var parameterManager = SystemManager.GetService<IIndexParameterManager>();
                    var parameterFunctionSelection = parameterManager.GetParameter(device, terminalCapabilities.TerminalFunctionSelectionAddress);
                    if (null == parameterFunctionSelection)
                    {
                        return false;
                    }

                    // A result without a device value, or one flagged HasError, is answered with
                    // false rather than surfacing an error.
                    var parameterResult = parameterManager.Read(parameterFunctionSelection);
                    if ((null == parameterResult?.ParameterValue?.DeviceValue) || parameterResult.HasError)
                    {
                        return false;
                    }

                    // Convert.ToInt32 on a non-numeric value throws and is caught below, giving
                    // false.
                    functionSelection = Convert.ToInt32(parameterResult.ParameterValue.DeviceValue);
                }
                else
                {
                    return false;
                }

                if (3 == functionSelection || (1 == terminalNumber && 34 == functionSelection)
                     || (2 == terminalNumber && 18 == functionSelection) || (3 == terminalNumber && 18 == functionSelection))
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Uses the same fallback pattern as FunctionSelectionUsesIoLink, applied to the terminal's
        /// backup method parameter. Backup method 1 or 2 means enabled. Any other value, missing
        /// data, a failed read or any exception means disabled. The initial 0 is always replaced
        /// before the final test is reached.
        /// </summary>
        public bool DataStorageIsEnabled(IDevice device, int terminalNumber, int? backupMethodValue)
        {
            try
            {
                int backupMethod = 0;
                if (backupMethodValue.HasValue)
                {
                    backupMethod = backupMethodValue.Value;
                }
                else if (null != device)
                {
                    var terminalCapabilities = GetDeviceCapabilities(device)?.GetTerminalCapabilities(terminalNumber);
                    if (null == terminalCapabilities)
                    {
                        return false;
                    }

                    var parameterManager = SystemManager.GetService<IIndexParameterManager>();
                    var parameterBackupMethod = parameterManager.GetParameter(device, terminalCapabilities.BackupMethodAddress);
                    if (null == parameterBackupMethod)
                    {
                        return false;
                    }

                    var parameterResult = parameterManager.Read(parameterBackupMethod);
                    if ((null == parameterResult?.ParameterValue?.DeviceValue) || parameterResult.HasError)
                    {
                        return false;
                    }
                    backupMethod = Convert.ToInt32(parameterResult.ParameterValue.DeviceValue);
                }
                else
                {
                    return false;
                }

                return 1 == backupMethod || 2 == backupMethod;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Two ways to qualify. One is source ExtensionBox, which with the identifier list as
        /// declared passes on its own. The other is source IoLinkDescription with an IODD
        /// identifier whose vendor and device IDs are both in the extension-box tables. A null
        /// function, or an IODD-based function without an identifier, gives false.
        /// </summary>
        public bool TerminalFunctionIsBasedOnExtensionBox(TerminalFunction terminalFunction)
        {
            if (null == terminalFunction)
            {
                return false;
            }

            if (TerminalFunction.FunctionSource.ExtensionBox == terminalFunction.Source && identifiersOfPassiveExtensionBoxes.Contains(ConstTerminalFunctionEBoxBId))
            {
                return true;
            }

            if (TerminalFunction.FunctionSource.IoLinkDescription == terminalFunction.Source && (null != terminalFunction.IoLinkDeviceDescription?.Identifier))
            {
                if (IoLinkIdentifierIndicateExtensionBox(terminalFunction.IoLinkDeviceDescription.Identifier.VendorId, terminalFunction.IoLinkDeviceDescription.Identifier.DeviceId))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Both IDs must be listed. Vendor 0x0106 with device 0xEB06 gives true, while vendor
        /// 0x0106 with a device ID outside the list gives false.
        /// </summary>
        public bool IoLinkIdentifierIndicateExtensionBox(uint vendorId, uint deviceId)
        {
            return (vendorIdsOfIoLinkBasedExtensionBoxes.Contains(vendorId) && deviceIdsOfIoLinkBasedExtensionBoxes.Contains(deviceId));
        }
        /// <summary>
        /// Builds the selection list shown for a signal consumer. Values outside the mapping window
        /// (224 to 255 for binary pools, 210 to 217 otherwise) pass through as "text [value]".
        /// Values inside the window are kept only when capabilities map them to an object that is
        /// currently mapped on some port, and then they are labelled with the port and input signal
        /// name, for example "X3.2: name [value]". A parameter without an allowed-value list gives
        /// null, and missing capabilities give an empty dictionary.
        /// </summary>
        public IDictionary<IParameterValue, string> GetFilteredAllowedValuesOfSignalConsumer(IDevice device, IParameter parameter, Dictionary<int, PortMapping> actualInputMapping, SignalPoolType signalPoolType)
        {
            IAllowedValueList allowedValues = parameter?.Option as IAllowedValueList;
            if (null == allowedValues?.AllowedValues)
            {
                return null;
            }

            // actualInputMapping must not be null, because its keys are enumerated directly. The
            // returned dictionary is empty rather than null when nothing is mapped, and in that
            // case every value inside the window is dropped.
            Dictionary<PortMapping, List<MappingEntry>> actuallyMappedObjects = GetActuallyMappedObjects(actualInputMapping);
            if (null == actuallyMappedObjects)
            {
                return allowedValues.AllowedValues;
            }

            Dictionary<IParameterValue, string> filteredAllowedValues = new Dictionary<IParameterValue, string>();
            IDeviceCapabilities deviceCapabilities = GetDeviceCapabilities(device);
            if (null == deviceCapabilities)
            {
                return filteredAllowedValues;
            }

            IIoLinkConfigurationManager ioLinkConfigurationManager = SystemManager.GetService<IIoLinkConfigurationManager>();
            IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager = SystemManager.GetService<IIoLinkDeviceDescriptionManager>();

            IDictionary<int, IndexId> selectionValuesForMapping = (SignalPoolType.Binary == signalPoolType) ? deviceCapabilities.SelectionValuesForBinaryInputMapping : deviceCapabilities.SelectionValuesForAnalogInputMapping;
            // Both bounds are inclusive: for a binary pool, 224 and 255 are both looked up in the
            // mapping table.
            int actualInOutSelectionValueMin = (SignalPoolType.Binary == signalPoolType) ? 224 : 210;
            int actualInOutSelectionValueMax = (SignalPoolType.Binary == signalPoolType) ? 255 : 217;

            foreach (KeyValuePair<IParameterValue, string> keyValuePair in allowedValues.AllowedValues)
            {
                // A conversion failure here is not caught and propagates to the caller.
                int deviceValue = Convert.ToInt32(keyValuePair.Key.DeviceValue);
                if (deviceValue < actualInOutSelectionValueMin || deviceValue > actualInOutSelectionValueMax)
                {
                    filteredAllowedValues.Add(keyValuePair.Key, string.Format(CultureSettings.RegionalSettings, "{0} [{1}]", keyValuePair.Value, keyValuePair.Key.Value));
                    continue;
                }
                // A window value with no entry in the capability table is dropped without a label.
                if (selectionValuesForMapping.TryGetValue(deviceValue, out IndexId selectedObject))
                {
                    foreach (PortMapping portMapping in actuallyMappedObjects.Keys)
                    {
                        List<MappingEntry> mappingEntryList = actuallyMappedObjects[portMapping];
                        if (null != mappingEntryList)
                        {

                            // The port's active process data, resolved with the IODD assigned to
                            // that port, and the mapping entry's bit offset are what
                            // GetInputSignalName uses to find the signal name.
                            string activeProcessData = ioLinkConfigurationManager.GetIdOfActiveProcessData(device, portMapping.PortNumber, ioLinkDeviceDescriptionManager.GetAssignedIodd(device, portMapping.PortNumber), false, true);
                            foreach (MappingEntry mappingEntry in mappingEntryList)
                            {
                                if (mappingEntry.Parameter.Index == selectedObject.Index && mappingEntry.Parameter.SubIndex == selectedObject.SubIndex)
                                {
                                    string inputSignalName = ioLinkDeviceDescriptionManager.GetInputSignalName(device, portMapping.PortNumber, activeProcessData, portMapping.GetBitOffset(mappingEntry));
                                    // When the signal has no name, the value falls back to the
                                    // same "text [value]" format used for values outside the
                                    // window.
                                    filteredAllowedValues.Add(keyValuePair.Key, !string.IsNullOrEmpty(inputSignalName)
                                        ? string.Format(CultureSettings.RegionalSettings, "X3.{0}: {1} [{2}]", portMapping.PortNumber, inputSignalName, keyValuePair.Key.Value)
                                        : string.Format(CultureSettings.RegionalSettings, "{0} [{1}]", keyValuePair.Value, keyValuePair.Key.Value));

                                }
                            }
                        }
                    }
                }
            }
            return filteredAllowedValues;
        }
        /// <summary>
        /// Single-value counterpart of the filter above. The device value is looked up in the
        /// binary table first, then in the analog table, so a value in both resolves as binary. The
        /// first currently mapped entry with a non-empty signal name gives "X3.port: name [value]",
        /// for example "X3.1: name [212]" for selection 212 on port 1. In every other case the
        /// parameter's own ValueText is returned unchanged.
        /// </summary>
        public string GetValueTextReplacement(IDevice device, IParameterValue parameterValue, Dictionary<int, PortMapping> actualInputMapping)
        {
            string valueText = parameterValue.ValueText;
            Dictionary<PortMapping, List<MappingEntry>> actuallyMappedObjects = GetActuallyMappedObjects(actualInputMapping);
            if (null == actuallyMappedObjects)
            {
                return valueText;
            }

            IDeviceCapabilities deviceCapabilities = GetDeviceCapabilities(device);
            if (null == deviceCapabilities)
            {
                return valueText;
            }

            IIoLinkConfigurationManager ioLinkConfigurationManager = SystemManager.GetService<IIoLinkConfigurationManager>();
            IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager = SystemManager.GetService<IIoLinkDeviceDescriptionManager>();

            // The selection value itself, formatted with D, is placed in the brackets, not the
            // parameter's Value.
            int selectionValue = Convert.ToInt32(parameterValue.DeviceValue);
            IndexId selectedObject;
            if (deviceCapabilities.SelectionValuesForBinaryInputMapping.TryGetValue(selectionValue, out IndexId indexId))
            {
                selectedObject = indexId;
            }
            else if (deviceCapabilities.SelectionValuesForAnalogInputMapping.TryGetValue(selectionValue, out IndexId indexId1))
            {
                selectedObject = indexId1;
            }
            else
            {
                return valueText;
            }

            foreach (PortMapping portMapping in actuallyMappedObjects.Keys)
            {
                List<MappingEntry> mappingEntryList = actuallyMappedObjects[portMapping];
                if (null != mappingEntryList)
                {

                    string activeProcessData = ioLinkConfigurationManager.GetIdOfActiveProcessData(device, portMapping.PortNumber, ioLinkDeviceDescriptionManager.GetAssignedIodd(device, portMapping.PortNumber), false, true);
                    foreach (MappingEntry mappingEntry in mappingEntryList)
                    {
                        if (mappingEntry.Parameter.Index == selectedObject.Index && mappingEntry.Parameter.SubIndex == selectedObject.SubIndex)
                        {
                            string inputSignalName = ioLinkDeviceDescriptionManager.GetInputSignalName(device, portMapping.PortNumber, activeProcessData, portMapping.GetBitOffset(mappingEntry));
                            if (!string.IsNullOrEmpty(inputSignalName))
                            {
                                return string.Format(CultureSettings.RegionalSettings, "X3.{0}: {1} [{2:D}]", portMapping.PortNumber, inputSignalName, selectionValue);
                            }
                        }
                    }
                }
            }

            return valueText;
        }
        /// <summary>
        /// Resolves the capability list of binary signal-pool consumer addresses into writable
        /// parameters. The LXD object list is needed to expand whole-record addresses. The method
        /// returns null when the LXD object list or the capabilities are missing, and callers such
        /// as ResetSignalConsumersIfUsingNonIoLinkSignalFlows substitute an empty sequence. The LXD
        /// service itself is dereferenced without a check.
        /// </summary>
        public IEnumerable<IParameter> GetBinaryIoLinkSignalConsumer(IDevice device)
        {
            var lxdManager = SystemManager.GetService<Engineering.Device.Contracts.Services.ILxdDescriptionManager>();
            var lxdDevice = lxdManager.GetLxd(device);
            if (null == lxdDevice?.ObjectList)
            {
                return null;
            }

            var deviceCapabilities = GetDeviceCapabilities(device);
            if (null == deviceCapabilities)
            {
                return null;
            }

            return GetSignalConsumer(device, lxdDevice.ObjectList, deviceCapabilities.BinarySignalPoolConsumerList);
        }
        /// <summary>
        /// Analog twin of GetBinaryIoLinkSignalConsumer, reading the analog signal-pool consumer
        /// list instead.
        /// </summary>
        public IEnumerable<IParameter> GetAnalogIoLinkSignalConsumer(IDevice device)
        {
            var lxdManager = SystemManager.GetService<Engineering.Device.Contracts.Services.ILxdDescriptionManager>();
            var lxdDevice = lxdManager.GetLxd(device);
            if (null == lxdDevice?.ObjectList)
            {
                return null;
            }

            var deviceCapabilities = GetDeviceCapabilities(device);
            if (null == deviceCapabilities)
            {
                return null;
            }

            return GetSignalConsumer(device, lxdDevice.ObjectList, deviceCapabilities.AnalogSignalPoolConsumerList);
        }
        /// <summary>
        /// Lists the device parameters behind non-IO-Link flows. Without input or output flow data,
        /// all terminals up to CountOfTerminals are enumerated and every possible flow parameter is
        /// added. With flow data, only flows whose type flag is set contribute, for the terminals
        /// given as keys. Input and output sides are decided independently, and parameters reached
        /// twice are added twice.
        /// </summary>
        public IEnumerable<IParameter> GetNonIoLinkSignalFlowParameters(IDevice device, Dictionary<int, Dictionary<NonIoLinkInputSignalFlow, NonIoLinkSignalFlowFlags>> nonIoLinkInputSignalFlowData = null, Dictionary<int, Dictionary<NonIoLinkOutputSignalFlow, NonIoLinkSignalFlowFlags>> nonIoLinkOutputSignalFlowData = null)
        {
            List<IParameter> nonIoLinkSignalFlowParameters = new List<IParameter>();
            var parameterManager = SystemManager.GetService<IParameterManager>();
            if (null == nonIoLinkInputSignalFlowData)
            {
                IDeviceCapabilities deviceCapabilities = GetDeviceCapabilities(device);
                if (null != deviceCapabilities)
                {
                    // Each terminal T contributes digital inputs 2T-1 and 2T (terminal 2 gives
                    // inputs 3 and 4). Encoders are added on terminals 2 and 3, analog inputs on 1
                    // and 3, and the temperature sensor on 4.
                    for (int terminalNumber = 1; terminalNumber <= deviceCapabilities.CountOfTerminals; terminalNumber++)
                    {
                        AddDigitalInputParameter(device, parameterManager, terminalNumber * 2 - 1, nonIoLinkSignalFlowParameters);
                        AddDigitalInputParameter(device, parameterManager, terminalNumber * 2, nonIoLinkSignalFlowParameters);
                        if (2 == terminalNumber || 3 == terminalNumber)
                        {
                            AddEncoderParameter(device, parameterManager, terminalNumber, nonIoLinkSignalFlowParameters);
                        }
                        if (1 == terminalNumber || 3 == terminalNumber)
                        {
                            AddAnalogInputParameter(device, parameterManager, terminalNumber, nonIoLinkSignalFlowParameters);
                        }
                        if (4 == terminalNumber)
                        {
                            AddTemperatureSensorParameter(device, parameterManager, terminalNumber, nonIoLinkSignalFlowParameters);
                        }
                    }
                }
            }
            else
            {
                foreach (int terminalNumber in nonIoLinkInputSignalFlowData.Keys)
                {
                    Dictionary<NonIoLinkInputSignalFlow, NonIoLinkSignalFlowFlags> nonIoLinkInputSignalFlows = nonIoLinkInputSignalFlowData[terminalNumber];
                    if (null != nonIoLinkInputSignalFlows && 0 < nonIoLinkInputSignalFlows.Count)
                    {
                        foreach (NonIoLinkInputSignalFlow nonIoLinkInputSignalFlow in nonIoLinkInputSignalFlows.Keys)
                        {
                            var flags = nonIoLinkInputSignalFlows[nonIoLinkInputSignalFlow];
                            // Pin 2 maps to input 2T and pin 4 to input 2T-1, the numbering AddDi
                            // uses. For example, terminal 3 pin 4 gives input 5. Other pins add
                            // nothing.
                            if (nonIoLinkInputSignalFlow is DigitalInput digitalInput && (flags & NonIoLinkSignalFlowFlags.DigitalInput) != 0)
                            {
                                foreach (int pin in digitalInput.PinsAndSignalSelectionValues.Keys)
                                {
                                    if (2 == pin)
                                    {
                                        AddDigitalInputParameter(device, parameterManager, terminalNumber * 2, nonIoLinkSignalFlowParameters);
                                    }
                                    else if (4 == pin)
                                    {
                                        AddDigitalInputParameter(device, parameterManager, terminalNumber * 2 - 1, nonIoLinkSignalFlowParameters);
                                    }
                                }
                            }
                            if (nonIoLinkInputSignalFlow is Encoder && (flags & NonIoLinkSignalFlowFlags.Encoder) != 0)
                            {
                                AddEncoderParameter(device, parameterManager, terminalNumber, nonIoLinkSignalFlowParameters);
                            }
                            if (nonIoLinkInputSignalFlow is AnalogInput && (flags & NonIoLinkSignalFlowFlags.AnalogInput) != 0)
                            {
                                AddAnalogInputParameter(device, parameterManager, terminalNumber, nonIoLinkSignalFlowParameters);
                            }
                            if (nonIoLinkInputSignalFlow is TemperatureSensor && (flags & NonIoLinkSignalFlowFlags.TemperatureSensor) != 0)
                            {
                                AddTemperatureSensorParameter(device, parameterManager, terminalNumber, nonIoLinkSignalFlowParameters);
                            }
                        }
                    }
                }
            }
            // Output side: without data, every terminal adds its digital-output parameters and
            // terminal 4 also adds the analog-output ones.
            if (null == nonIoLinkOutputSignalFlowData)
            {
                IDeviceCapabilities deviceCapabilities = GetDeviceCapabilities(device);
                if (null != deviceCapabilities)
                {
                    for (int terminalNumber = 1; terminalNumber <= deviceCapabilities.CountOfTerminals; terminalNumber++)
                    {
                        AddDigitalOutputParameter(device, parameterManager, terminalNumber, nonIoLinkSignalFlowParameters);
                        if (4 == terminalNumber)
                        {
                            AddAnalogOutputParameter(device, parameterManager, nonIoLinkSignalFlowParameters);
                        }
                    }
                }
            }
            else
            {
                foreach (int terminalNumber in nonIoLinkOutputSignalFlowData.Keys)
                {
                    Dictionary<NonIoLinkOutputSignalFlow, NonIoLinkSignalFlowFlags> nonIoLinkOutputSignalFlows = nonIoLinkOutputSignalFlowData[terminalNumber];
                    if (null != nonIoLinkOutputSignalFlows && 0 < nonIoLinkOutputSignalFlows.Count)
                    {
                        foreach (NonIoLinkOutputSignalFlow nonIoLinkOutputSignalFlow in nonIoLinkOutputSignalFlows.Keys)
                        {
                            var flags = nonIoLinkOutputSignalFlows[nonIoLinkOutputSignalFlow];
                            // Each output flow adds parameters only if its matching flag is set in
                            // the flags value.
                            if (nonIoLinkOutputSignalFlow is DigitalOutput && (flags & NonIoLinkSignalFlowFlags.DigitalOutput) != 0)
                            {
                                AddDigitalOutputParameter(device, parameterManager, terminalNumber, nonIoLinkSignalFlowParameters);
                            }
                            if (nonIoLinkOutputSignalFlow is AnalogOutput && (flags & NonIoLinkSignalFlowFlags.AnalogOutput) != 0)
                            {
                                // The analog-output parameters do not depend on the terminal, so
                                // several flagged analog outputs add the same parameters
                                // repeatedly.
                                AddAnalogOutputParameter(device, parameterManager, nonIoLinkSignalFlowParameters);
                            }
                        }
                    }
                }
            }
            return nonIoLinkSignalFlowParameters;
        }
        /// <summary>
        /// Returns the writable parameters at six fixed subindices of the terminal's configuration
        /// index. Absent or read-only parameters are left out, and missing capabilities or a
        /// missing service give an empty list.
        /// </summary>
        public IEnumerable<IParameter> GetTerminalConfigurationParameter(IDevice device, int terminalNumber)
        {
            List<IParameter> parameters = new List<IParameter>();
            var terminalCapabilities = GetDeviceCapabilities(device)?.GetTerminalCapabilities(terminalNumber);
            if (null == terminalCapabilities)
            {
                return parameters;
            }
            List<ParameterId> addresses = new List<ParameterId>()
            {
                new IndexId(terminalCapabilities.ConfigurationIndex, 13), //X31.ActualCode1_13644
                new IndexId(terminalCapabilities.ConfigurationIndex, 14),//X31.ActualCode2_13643
                new IndexId(terminalCapabilities.ConfigurationIndex, 15),//X31.ActualCode3_13642
                new IndexId(terminalCapabilities.ConfigurationIndex, 16),//X31.ActualCode4_13641
                new IndexId(terminalCapabilities.ConfigurationIndex, 47),//X31.ActualCode1_IODD_10596
                new IndexId(terminalCapabilities.ConfigurationIndex, 48),//X31.ActualCode2_IODD_10595
            };
            var parameterManager = SystemManager.GetService<IParameterManager>();
            if (null == parameterManager)
            {
                return parameters;
            }
            foreach (ParameterId id in addresses)
            {
                IParameter param = parameterManager.GetParameter(device, id);
                if ((null != param) && param.Attributes.HasWriteAccess())
                {
                    parameters.Add(param);
                }
            }
            return parameters;
        }
        /// <summary>
        /// Returns the allowed-value text that matches the parameter value's device value, falling
        /// back to ValueText when there is no allowed-value list or no match. A null value gives
        /// null.
        /// </summary>
        public string GetTerminalFunctionDisplayName(IParameterValue parameterValue)
        {
            if (null == parameterValue)
            {
                return null;
            }
            string terminalFunctionDisplayName = parameterValue.ValueText;
            IAllowedValueList functionSelectionAllowedValues = parameterValue.Parameter?.Option as IAllowedValueList;
            if (null == functionSelectionAllowedValues)
            {
                return terminalFunctionDisplayName;
            }
            int actualDeviceValueOfFunctionSelectionParameter;
            try
            {
                // An unconvertible current value returns null, not the ValueText fallback.
                actualDeviceValueOfFunctionSelectionParameter = Convert.ToInt32(parameterValue.DeviceValue);
            }
            catch
            {
                return null;
            }

            // The first allowed entry with an equal device value wins. Entries whose device value
            // cannot convert are skipped.
            foreach (KeyValuePair<IParameterValue, string> selectionEntry in functionSelectionAllowedValues.AllowedValues)
            {
                try
                {
                    if (Convert.ToInt32(selectionEntry.Key.DeviceValue) == actualDeviceValueOfFunctionSelectionParameter)
                    {
                        return selectionEntry.Value;
                    }
                }
                catch
                {

                }
            }
            return terminalFunctionDisplayName;
        }
        /// <summary>
        /// Fills the flows of a terminal function from two pools. nonIoLinkSignalFlowSettings
        /// supplies each flow's own settings, and signalConsumerValues tells which consumers
        /// currently select each pin. Binary-consumer flows check the device's binary signal
        /// consumers, while analog inputs check their own destination candidates. The
        /// PinsAndDestinationUsages filled here are what
        /// CompleteConfigurationSetForNonIoLinkSignalFlows writes back later. terminalFunction must
        /// not be null.
        /// </summary>
        public void UpdateNonIoLinkSignalFlows(IDevice device, TerminalFunction terminalFunction, IParameterValuePool nonIoLinkSignalFlowSettings, IParameterValuePool signalConsumerValues)
        {
            // Looked up once and shared by all flows; a null result leaves every binary
            // destination usage list untouched.
            IEnumerable<IParameter> signalConsumer = GetBinaryIoLinkSignalConsumer(device);
            if (null != terminalFunction.NonIoLinkInputSignalFlowList)
            {
                foreach (NonIoLinkInputSignalFlow nonIoLinkInputSignalFlow in terminalFunction.NonIoLinkInputSignalFlowList)
                {
                    if (nonIoLinkInputSignalFlow is DigitalInput digitalInput)
                    {
                        UpdateDestinationUsageListOfNonIoLinkSignalFlow(signalConsumer, signalConsumerValues, digitalInput);
                        UpdateDi(nonIoLinkSignalFlowSettings, digitalInput);
                    }
                    else if (nonIoLinkInputSignalFlow is AnalogInput analogInput)
                    {
                        UpdateDestinationUsageListOfAnalogInputSignalFlow(analogInput.DestinationCandidatesAndSelectionValues, signalConsumerValues, analogInput);
                        UpdateAi(nonIoLinkSignalFlowSettings, analogInput);
                    }
                    else if (nonIoLinkInputSignalFlow is PulseIn pulseIn)
                    {
                        UpdateDestinationUsageListOfNonIoLinkSignalFlow(signalConsumer, signalConsumerValues, pulseIn);
                    }
                    else if (nonIoLinkInputSignalFlow is PulseInAndPulseDirection pulseInAndPulseDirection)
                    {
                        UpdateDestinationUsageListOfNonIoLinkSignalFlow(signalConsumer, signalConsumerValues, pulseInAndPulseDirection);
                    }
                    else if (nonIoLinkInputSignalFlow is Encoder encoder)
                    {
                        UpdateDestinationUsageListOfNonIoLinkSignalFlow(signalConsumer, signalConsumerValues, encoder);
                        UpdateEncoder(nonIoLinkSignalFlowSettings, encoder);
                    }
                    else if (nonIoLinkInputSignalFlow is LowResHtlEncoder lowResHtlEncoder)
                    {
                        UpdateDestinationUsageListOfNonIoLinkSignalFlow(signalConsumer, signalConsumerValues, lowResHtlEncoder);
                        UpdateLowResHtlEncoder(nonIoLinkSignalFlowSettings, lowResHtlEncoder);
                    }
                    else if (nonIoLinkInputSignalFlow is TouchProbe touchProbe)
                    {
                        UpdateDestinationUsageListOfNonIoLinkSignalFlow(signalConsumer, signalConsumerValues, touchProbe);
                    }
                    else if (nonIoLinkInputSignalFlow is TemperatureSensor temperatureSensor)
                    {
                        UpdateTemperatureSensor(nonIoLinkSignalFlowSettings, temperatureSensor);
                    }
                }
            }

            if (null != terminalFunction.NonIoLinkOutputSignalFlowList)
            {
                foreach (NonIoLinkOutputSignalFlow nonIoLinkOutputSignalFlow in terminalFunction.NonIoLinkOutputSignalFlowList)
                {
                    if (nonIoLinkOutputSignalFlow is DigitalOutput digitalOutput)
                    {
                        UpdateSignalSelectionsOfNonIoLinkSignalFlow(nonIoLinkSignalFlowSettings, digitalOutput);
                        UpdateDo(nonIoLinkSignalFlowSettings, digitalOutput);
                    }
                    else if (nonIoLinkOutputSignalFlow is AnalogOutput analogOutput)
                    {
                        UpdateSignalSelectionsOfNonIoLinkSignalFlow(nonIoLinkSignalFlowSettings, analogOutput);
                        UpdateAo(nonIoLinkSignalFlowSettings, analogOutput);
                    }
                    else if (nonIoLinkOutputSignalFlow is PulseOut pulseOut)
                    {
                        UpdateSignalSelectionsOfNonIoLinkSignalFlow(nonIoLinkSignalFlowSettings, pulseOut);
                    }
                }
            }
        }
        /// <summary>
        /// Attaches flows to an existing function; a missing parameter service or missing
        /// capabilities leave it unchanged. Each call appends new flow objects without clearing
        /// existing lists.
        /// </summary>
        public void AddNonIoLinkSignalFlows(IDevice device, TerminalFunction terminalFunction)
        {
            var parameterManager = SystemManager.GetService<IIndexParameterManager>();
            if (null == parameterManager)
            {
                return;
            }
            IDeviceCapabilities deviceCapabilities = GetDeviceCapabilities(device);
            if (null == deviceCapabilities)
            {
                return;
            }
            AddNonIoLinkSignalFlows(parameterManager, device, deviceCapabilities, terminalFunction);
        }
        /// <summary>
        /// Resolves the capability map of destination addresses to selection values for one analog
        /// input into writable parameters. Only parameters whose allowed values contain their
        /// selection value are kept. The result is null when the LXD, the candidate map or the
        /// resolved set is missing or empty, and empty when none pass the filter.
        /// </summary>
        public IDictionary<IParameter, int> GetAnalogInputTerminalDestinationCandidates(IDevice device, int analogInputNumber)
        {
            var lxdManager = SystemManager.GetService<Engineering.Device.Contracts.Services.ILxdDescriptionManager>();
            var lxdDevice = lxdManager.GetLxd(device);
            if (null == lxdDevice?.ObjectList)
            {
                return null;
            }
            var terminalCapabilities = GetDeviceCapabilities(device);
            var destinationCandidatesAndSelectionValues = terminalCapabilities?.GetAnalogInputTerminalDestinationCandidates(analogInputNumber);
            if (null == destinationCandidatesAndSelectionValues)
            {
                return null;
            }

            IDictionary<IParameter, int> signalSinkCandidates = GetSignalConsumer(device, lxdDevice.ObjectList, destinationCandidatesAndSelectionValues);
            if (null == signalSinkCandidates || 0 == signalSinkCandidates.Count)
            {
                return null;
            }

            Dictionary<IParameter, int> supportedSignalSinkCandidates = new Dictionary<IParameter, int>();
            foreach (KeyValuePair<IParameter, int> keyValuePair in signalSinkCandidates)
            {
                // This second filter covers record-expanded members, which GetSignalConsumer adds
                // without the selection-value test.
                if (ParameterSupportsSelectionValue(keyValuePair.Key, keyValuePair.Value))
                {
                    supportedSignalSinkCandidates.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }
            return supportedSignalSinkCandidates;
        }
        /// <summary>
        /// Union of destination candidates over all analog inputs, deduplicated by IndexId with the
        /// first parameter kept. Parameters whose Id is not an IndexId are dropped. The result is
        /// null without capabilities, otherwise a possibly empty list.
        /// </summary>
        public IList<IParameter> GetAllAnalogInputTerminalDestinationCandidates(IDevice device)
        {

            IDeviceCapabilities deviceCapabilities = GetDeviceCapabilities(device);
            if (null == deviceCapabilities)
            {
                return null;
            }

            Dictionary<IndexId, IParameter> destinationCandidatesAndSelectionValues = new Dictionary<IndexId, IParameter>();
            foreach (int analogInputNumber in deviceCapabilities.AllNumbersOfAnalogInputTerminals)
            {
                IDictionary<IParameter, int> terminalDestinations = GetAnalogInputTerminalDestinationCandidates(device, analogInputNumber);
                if (null == terminalDestinations)
                {
                    continue;
                }
                foreach (KeyValuePair<IParameter, int> keyValuePair in terminalDestinations)
                {
                    if (keyValuePair.Key.Id is IndexId indexId && !destinationCandidatesAndSelectionValues.TryGetValue(indexId, out IParameter iParameter))
                    {
                        destinationCandidatesAndSelectionValues[indexId] = keyValuePair.Key;
                    }
                }
            }

            return destinationCandidatesAndSelectionValues.Values.ToList();
        }
        #region Private methods
        /// <summary>
        /// Static twin of GetAnalogInputTerminalDestinationCandidates that takes capabilities the
        /// caller already holds; AddAi uses it from the static helpers.
        /// </summary>
        private static IDictionary<IParameter, int> GetAnalogInputTerminalDestinations(IDevice device, IDeviceCapabilities deviceCapabilities, int analogTerminalIndex)
        {
            if (null == deviceCapabilities)
            {
                return null;
            }
            var lxdManager = SystemManager.GetService<Engineering.Device.Contracts.Services.ILxdDescriptionManager>();
            var lxdDevice = lxdManager.GetLxd(device);
            if (null == lxdDevice?.ObjectList)
            {
                return null;
            }

            var destinationCandidatesAndSelectionValues = deviceCapabilities.GetAnalogInputTerminalDestinationCandidates(analogTerminalIndex);
            if (null == destinationCandidatesAndSelectionValues)
            {
                return null;
            }

            IDictionary<IParameter, int> signalSinkCandidates = GetSignalConsumer(device, lxdDevice.ObjectList, destinationCandidatesAndSelectionValues);
            if (null == signalSinkCandidates || 0 == signalSinkCandidates.Count)
            {
                return null;
            }

            Dictionary<IParameter, int> supportedSignalSinkCandidates = new Dictionary<IParameter, int>();
            foreach (KeyValuePair<IParameter, int> keyValuePair in signalSinkCandidates)
            {
                if (ParameterSupportsSelectionValue(keyValuePair.Key, keyValuePair.Value))
                {
                    supportedSignalSinkCandidates.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }
            return supportedSignalSinkCandidates;
        }
        /// <summary>
        /// Writes only consumers the configuration set already knows. An unknown address, a null
        /// set, a null delegate or a null created value leaves the set unchanged.
        /// </summary>
        private static void AddBinarySignalConsumerValue(DeviceConfigurationSet deviceConfigurationSet, int index, int subIndex, int deviceValue, CreateParameterValueDelegate createParameterValue)
        {
            if (null == deviceConfigurationSet || null == createParameterValue)
            {
                return;
            }
            deviceConfigurationSet.BinarySignalConsumerParameters.TryGetValue(new IndexId(index, subIndex), out IParameter parameter);
            if (null != parameter)
            {
                ConfigurationSetParameterValue configurationSetParameterValue = createParameterValue.Invoke(parameter, null, deviceValue, ParameterValuePurpose.Default);
                if (null != configurationSetParameterValue)
                {
                    deviceConfigurationSet.SetNewBinarySignalConsumerValue(configurationSetParameterValue, null, createParameterValue);
                }
            }
        }
        /// <summary>
        /// For digital input n (2T-1 or 2T), adds the parameters at 9779.n and then 9778.n in that
        /// order, skipping any that are absent.
        /// </summary>
        private static void AddDigitalInputParameter(IDevice device, IParameterManager parameterManager, int digitalInputNumber, List<IParameter> nonIoLinkSignalFlowParameters)
        {
            IParameter parameter = parameterManager.GetParameter(device, new IndexId(9779, digitalInputNumber));
            if (null != parameter)
            {
                nonIoLinkSignalFlowParameters.Add(parameter);
            }
            parameter = parameterManager.GetParameter(device, new IndexId(9778, digitalInputNumber));
            if (null != parameter)
            {
                nonIoLinkSignalFlowParameters.Add(parameter);
            }
        }
        /// <summary>
        /// Terminal 1 uses 9783.1 and terminal 3 uses 9782.1, the same index choice as AddAi; other
        /// terminals add nothing.
        /// </summary>
        private static void AddAnalogInputParameter(IDevice device, IParameterManager parameterManager, int terminalNumber, List<IParameter> nonIoLinkSignalFlowParameters)
        {
            int index;
            if (1 == terminalNumber)
            {
                index = 9783;
            }
            else if (3 == terminalNumber)
            {
                index = 9782;
            }
            else
            {
                return;
            }

            IParameter parameter = parameterManager.GetParameter(device, new IndexId(index, 1));
            if (null != parameter)
            {
                nonIoLinkSignalFlowParameters.Add(parameter);
            }
        }
        /// <summary>
        /// The subindex formulas match AddDo. For terminal 2 this yields 9780.3, 9781.3, 16410.11
        /// and 16410.12.
        /// </summary>
        private static void AddDigitalOutputParameter(IDevice device, IParameterManager parameterManager, int terminalNumber, List<IParameter> nonIoLinkSignalFlowParameters)
        {
            IParameter parameter = parameterManager.GetParameter(device, new IndexId(9780, terminalNumber + 1));
            if (null != parameter)
            {
                nonIoLinkSignalFlowParameters.Add(parameter);
            }
            parameter = parameterManager.GetParameter(device, new IndexId(9781, terminalNumber + 1));
            if (null != parameter)
            {
                nonIoLinkSignalFlowParameters.Add(parameter);
            }
            parameter = parameterManager.GetParameter(device, new IndexId(16410, (terminalNumber - 1) * 10 + 1));
            if (null != parameter)
            {
                nonIoLinkSignalFlowParameters.Add(parameter);
            }
            parameter = parameterManager.GetParameter(device, new IndexId(16410, (terminalNumber - 1) * 10 + 2));
            if (null != parameter)
            {
                nonIoLinkSignalFlowParameters.Add(parameter);
            }
        }
        /// <summary>
        /// Adds 9785.1 and 9785.2, independent of terminal, the same pair AddAo reads.
        /// </summary>
        private static void AddAnalogOutputParameter(IDevice device, IParameterManager parameterManager, List<IParameter> nonIoLinkSignalFlowParameters)
        {
            IParameter parameter = parameterManager.GetParameter(device, new IndexId(9785, 1));
            if (null != parameter)
            {
                nonIoLinkSignalFlowParameters.Add(parameter);
            }
            parameter = parameterManager.GetParameter(device, new IndexId(9785, 2));
            if (null != parameter)
            {
                nonIoLinkSignalFlowParameters.Add(parameter);
            }
        }
        /// <summary>
        /// Terminal 2 uses 11330.1 and terminal 3 uses 11346.1, the same lookups as AddEncoder and
        /// AddLowResHtlEncoder. Other terminals leave the parameter null and add nothing.
        /// </summary>
        private static void AddEncoderParameter(IDevice device, IParameterManager parameterManager, int terminalNumber, List<IParameter> nonIoLinkSignalFlowParameters)
        {
            IParameter parameter = null;
            if (2 == terminalNumber)
            {
                parameter = parameterManager.GetParameter(device, new IndexId(11330, 1));
            }
            else if (3 == terminalNumber)
            {
                parameter = parameterManager.GetParameter(device, new IndexId(11346, 1));
            }
            if (null == parameter)
            {
                return;
            }
            nonIoLinkSignalFlowParameters.Add(parameter);
        }
        /// <summary>
        /// Only terminal 4 contributes subindices 2 to 7 of 9784, the same six parameters
        /// AddTemperatureSensor requires; a null manager adds nothing.
        /// </summary>
        private static void AddTemperatureSensorParameter(IDevice device, IParameterManager parameterManager, int terminalNumber, List<IParameter> nonIoLinkSignalFlowParameters)
        {
            if (4 == terminalNumber)
            {
                IParameter parameter = parameterManager?.GetParameter(device, new IndexId(9784, 2));
                if (null != parameter)
                {
                    nonIoLinkSignalFlowParameters.Add(parameter);
                }
                parameter = parameterManager?.GetParameter(device, new IndexId(9784, 3));
                if (null != parameter)
                {
                    nonIoLinkSignalFlowParameters.Add(parameter);
                }
                parameter = parameterManager?.GetParameter(device, new IndexId(9784, 4));
                if (null != parameter)
                {
                    nonIoLinkSignalFlowParameters.Add(parameter);
                }
                parameter = parameterManager?.GetParameter(device, new IndexId(9784, 5));
                if (null != parameter)
                {
                    nonIoLinkSignalFlowParameters.Add(parameter);
                }
                parameter = parameterManager?.GetParameter(device, new IndexId(9784, 6));
                if (null != parameter)
                {
                    nonIoLinkSignalFlowParameters.Add(parameter);
                }
                parameter = parameterManager?.GetParameter(device, new IndexId(9784, 7));
                if (null != parameter)
                {
                    nonIoLinkSignalFlowParameters.Add(parameter);
                }
            }
        }
        /// <summary>
        /// A non-negative subindex is a single address. A negative subindex stands for the whole
        /// record at that index and is expanded from the LXD object list. Only writable parameters
        /// are kept, in address order.
        /// </summary>
        private static IEnumerable<IParameter> GetSignalConsumer(IDevice device, LXDObjectList lxdObjectList, IList<IndexId> consumerAddressList)
        {
            var parameterManager = SystemManager.GetService<IParameterManager>();
            List<IParameter> result = new List<IParameter>();
            foreach (IndexId indexId in consumerAddressList)
            {
                if (0 <= indexId.SubIndex)
                {
                    var parameter = parameterManager.GetParameter(device, indexId);
                    if ((null != parameter) && parameter.Attributes.HasWriteAccess())
                    {
                        result.Add(parameter);
                    }
                }
                else
                {
                    InitializeParametersFromRecord(device, result, lxdObjectList, indexId.Index, parameterManager.GetParameter);
                }
            }
            return result;
        }
        /// <summary>
        /// Single addresses must also list their selection value among allowed values, but record
        /// members are added with the record's selection value untested. That is why the analog
        /// candidate methods filter the result again.
        /// </summary>
        private static IDictionary<IParameter, int> GetSignalConsumer(IDevice device, LXDObjectList lxdObjectList, IDictionary<IndexId, int> consumerAddressList)
        {
            var parameterManager = SystemManager.GetService<IParameterManager>();
            Dictionary<IParameter, int> result = new Dictionary<IParameter, int>();
            foreach (IndexId indexId in consumerAddressList.Keys)
            {
                int value = consumerAddressList[indexId];
                if (0 <= indexId.SubIndex)
                {
                    var parameter = parameterManager.GetParameter(device, indexId);
                    if ((null != parameter) && parameter.Attributes.HasWriteAccess() && ParameterSupportsSelectionValue(parameter, value))
                    {
                        result.Add(parameter, value);
                    }
                }
                else
                {
                    InitializeParametersFromRecord(device, result, lxdObjectList, indexId.Index, value, parameterManager.GetParameter);
                }
            }
            return result;
        }
        /// <summary>
        /// True as soon as any allowed device value converts to selectionValue; for example,
        /// allowed values {0, 210, 211} with selection 211 give true. A parameter without an
        /// allowed-value list, or a conversion failure before a match, gives false.
        /// </summary>
        private static bool ParameterSupportsSelectionValue(IParameter parameter, int selectionValue)
        {
            bool result = false;
            try
            {
                if (parameter.Option is IAllowedValueList allowedValueList)
                {
                    foreach (IParameterValue supportedValue in allowedValueList.AllowedValues.Keys)
                    {
                        if (Convert.ToInt32(supportedValue.DeviceValue) == selectionValue)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Only members with subindex 1 to 255 are used. Each is looked up through the supplied
        /// delegate and kept only if writable. A missing object or record adds nothing.
        /// </summary>
        private static void InitializeParametersFromRecord(IDevice device, IList<IParameter> result, LXDObjectList lxdObjectList, int index, GetParameterDelegate getParameter)
        {
            var lxdObject = lxdObjectList.GetObject(index);
            if (null == lxdObject?.SubObjectRecord)
            {
                return;
            }

            foreach (DorsaVo.LXDSingleRecordSubObject subObject in lxdObject.SubObjectRecord.SubObjects)
            {
                if (0 != subObject.SubIndex && 1 <= subObject.SubIndex && 255 >= subObject.SubIndex)
                {
                    IndexId indexId = new IndexId(index, subObject.SubIndex);
                    var parameter = getParameter(device, indexId);
                    if ((null != parameter) && parameter.Attributes.HasWriteAccess())
                    {
                        result.Add(parameter);
                    }
                }
            }
        }
        /// <summary>
        /// Every member is added with the same selection value as the record address. Dictionary
        /// Add throws if a parameter is already present as a key.
        /// </summary>
        private static void InitializeParametersFromRecord(IDevice device, IDictionary<IParameter, int> result, LXDObjectList lxdObjectList, int index, int selectionValue, GetParameterDelegate getParameter)
        {
            var lxdObject = lxdObjectList.GetObject(index);
            if (null == lxdObject?.SubObjectRecord)
            {
                return;
            }

            foreach (DorsaVo.LXDSingleRecordSubObject subObject in lxdObject.SubObjectRecord.SubObjects)
            {
                if (0 != subObject.SubIndex && 1 <= subObject.SubIndex && 255 >= subObject.SubIndex)
                {
                    IndexId indexId = new IndexId(index, subObject.SubIndex);
                    var parameter = getParameter(device, indexId);
                    if ((null != parameter) && parameter.Attributes.HasWriteAccess())
                    {
                        result.Add(parameter, selectionValue);
                    }
                }
            }
        }
        /// <summary>
        /// Collects, per port mapping, the entries actually in use. ValueOfSubObjectZero is the
        /// count of active entries, so a mapping with 0 is skipped. The scan stops at the first
        /// entry id above the count or at the first empty entry, while stuffing entries are skipped
        /// without stopping it. For example, with count 3 and entries 1 data, 2 stuffing, 3 data, 4
        /// data, only entries 1 and 3 are kept.
        /// </summary>
        private static Dictionary<PortMapping, List<MappingEntry>> GetActuallyMappedObjects(Dictionary<int, PortMapping> mappingData)
        {
            Dictionary<PortMapping, List<MappingEntry>> actuallyMappedObjects = new Dictionary<PortMapping, List<MappingEntry>>();

            foreach (int index in mappingData.Keys)
            {
                PortMapping portMapping = mappingData[index];
                if (null != portMapping)
                {
                    if (0 == portMapping.ValueOfSubObjectZero)
                    {
                        continue;
                    }
                    // The early breaks rely on MappingEntryList yielding entry ids in ascending
                    // order.
                    foreach (int entryId in portMapping.MappingEntryList.Keys)
                    {
                        if (portMapping.ValueOfSubObjectZero < entryId)
                        {
                            break;
                        }
                        var mappingEntry = portMapping.MappingEntryList[entryId];
                        if (null != mappingEntry)
                        {
                            if (mappingEntry.IsEmpty)
                            {
                                break;
                            }
                            if (!mappingEntry.IsStuffing)
                            {
                                // Ports whose active entries are all stuffing get no key, so the
                                // result can be empty but is never null.
                                if (!actuallyMappedObjects.ContainsKey(portMapping))
                                {
                                    actuallyMappedObjects.Add(portMapping, new List<MappingEntry>());
                                }
                                actuallyMappedObjects[portMapping].Add(mappingEntry);                                
                            }
                        }
                    }
                }
            }
            return actuallyMappedObjects;
        }
        /// <summary>
        /// IODD-based functions are named after the description's DeviceName.
        /// </summary>
        private static string GetTerminalFunctionDisplayName(Iodd.Abstractions.IoLinkDeviceDescription ioLinkDeviceDescription)
        {
            return ioLinkDeviceDescription.DeviceName;
        }
        /// <summary>
        /// A missing description service gives null instead of throwing, which IsIoLinkMaster
        /// treats as not a master.
        /// </summary>
        private static Model.Device.IDeviceDescription GetDeviceDescription(IDevice device)
        {
            var descriptionManager = SystemManager.GetService<Engineering.Device.Contracts.Services.IDescriptionManager>();
            return descriptionManager?.GetDescription(device);
        }
        /// <summary>
        /// Chooses flows from the function selection value. Terminal number 0 adds nothing, and
        /// values without a case (for example 5) add nothing either. Helpers limited to certain
        /// terminals return early elsewhere, so 18 on terminal 1 adds no pulse input. Examples: 1
        /// adds digital inputs on pins 2 and 4, 17 adds a pulse input plus a digital output, and 48
        /// or 50 add an analog input plus a digital input on pin 4.
        /// </summary>
        private static void AddNonIoLinkSignalFlows(IIndexParameterManager parameterManager, IDevice device, IDeviceCapabilities deviceCapabilities, TerminalFunction terminalFunction)
        {
            if (0 == terminalFunction.TerminalNumber)
            {
                return;
            }
            switch (terminalFunction.FunctionSelectionParameterDeviceValue)
            {
                case 0:
                    AddEncoder(parameterManager, device, terminalFunction);
                    break;
                case 1:
                    AddDi(parameterManager, device, terminalFunction, 2);
                    AddDi(parameterManager, device, terminalFunction, 4);
                    break;
                case 2:
                    AddDi(parameterManager, device, terminalFunction, 2);
                    AddDo(parameterManager, device, terminalFunction);
                    break;
                case 3:
                    AddDi(parameterManager, device, terminalFunction, 2);
                    break;
                case 4:
                    AddDi(parameterManager, device, terminalFunction, 2);
                    AddPulseOut(parameterManager, device, terminalFunction);
                    break;
                case 15:
                    AddLowResHtlEncoder(parameterManager, device, terminalFunction);
                    break;
                case 16:
                    AddPulseIn(terminalFunction);
                    AddDi(parameterManager, device, terminalFunction, 4);
                    break;
                case 17:
                    AddPulseIn(terminalFunction);
                    AddDo(parameterManager, device, terminalFunction);
                    break;
                case 18:
                    AddPulseIn(terminalFunction);
                    break;
                case 19:
                    AddPulseInAndPulseDirection(terminalFunction);
                    break;
                case 32:
                    AddTouchProbe(terminalFunction);
                    AddDi(parameterManager, device, terminalFunction, 4);
                    break;
                case 33:
                    AddTouchProbe(terminalFunction);
                    AddDo(parameterManager, device, terminalFunction);
                    break;
                case 34:
                    AddTouchProbe(terminalFunction);
                    break;
                case 35:
                    AddTouchProbe(terminalFunction);
                    AddPulseOut(parameterManager, device, terminalFunction);
                    break;
                case 48:
                case 50:
                    AddAi(parameterManager, device, deviceCapabilities, terminalFunction);
                    AddDi(parameterManager, device, terminalFunction, 4);
                    break;
                case 49:
                case 51:
                    AddAi(parameterManager, device, deviceCapabilities, terminalFunction);
                    AddDo(parameterManager, device, terminalFunction);
                    break;
                case 52:
                    AddAi(parameterManager, device, deviceCapabilities, terminalFunction);
                    AddPulseOut(parameterManager, device, terminalFunction);
                    break;
                case 64:
                    AddAo(parameterManager, device, terminalFunction);
                    break;
                case 65:
                    AddTemperatureSensor(parameterManager, device, terminalFunction);
                    break;
            }
        }
        /// <summary>
        /// Adds a digital input for pin 2 or pin 4 of the terminal; every caller passes one of
        /// these two pins.
        /// </summary>
        private static void AddDi(IIndexParameterManager parameterManager, IDevice device, TerminalFunction terminalFunction, int pin)
        {
            if (null == terminalFunction.NonIoLinkInputSignalFlowList)
            {
                terminalFunction.NonIoLinkInputSignalFlowList = new List<NonIoLinkInputSignalFlow>();
            }

            // Pin 2 gives adder 2 and pin 4 gives adder 1. For terminal 2, pin 2 uses subindex
            // (2-1)*2+2 = 4 with selection value 10+2+2 = 14, and pin 4 uses subindex 3 with
            // selection 13. ResetSignalConsumersIfUsingNonIoLinkSignalFlows depends on these
            // values.
            int inputNumberAdder = (2 == pin) ? 2 : 1;
            IIndexParameter enableParameter = parameterManager.GetIndexParameter(device, 9778, ((terminalFunction.TerminalNumber - 1) * 2) + inputNumberAdder);
            IIndexParameter debounceTimeParameter = parameterManager.GetIndexParameter(device, 9779, ((terminalFunction.TerminalNumber - 1) * 2) + inputNumberAdder);
            // Both parameters are required; if either is missing no flow is added, although the
            // list has already been created.
            if (null == enableParameter || null == debounceTimeParameter)
            {
                return;
            }

            DigitalInput digitalInput = new DigitalInput(enableParameter, debounceTimeParameter, pin, (10 + (terminalFunction.TerminalNumber - 1) * 2 + inputNumberAdder));
            terminalFunction.NonIoLinkInputSignalFlowList.Add(digitalInput);
        }
        /// <summary>
        /// Terminal 1 uses index 9783 with the destinations of analog input 2, and terminal 3 uses
        /// 9782 with those of analog input 1. This must stay in step with AddAnalogInputParameter.
        /// Other terminals add nothing.
        /// </summary>
        private static void AddAi(IIndexParameterManager parameterManager, IDevice device, IDeviceCapabilities deviceCapabilities, TerminalFunction terminalFunction)
        {
            if (null == terminalFunction.NonIoLinkInputSignalFlowList)
            {
                terminalFunction.NonIoLinkInputSignalFlowList = new List<NonIoLinkInputSignalFlow>();
            }

            int index;
            IDictionary<IParameter, int> destinations;
            if (1 == terminalFunction.TerminalNumber)
            {
                index = 9783;
                destinations = GetAnalogInputTerminalDestinations(device, deviceCapabilities, 2);
            }
            else if (3 == terminalFunction.TerminalNumber)
            {
                index = 9782;
                destinations = GetAnalogInputTerminalDestinations(device, deviceCapabilities, 1);
            }
            else
            {
                return;
            }

            IIndexParameter enableParameter = parameterManager.GetIndexParameter(device, index, 1);
            if (null == enableParameter)
            {
                return;
            }

            // destinations may be null when no candidate resolves; the flow is still added as long
            // as the enable parameter exists.
            AnalogInput analogInput = new AnalogInput(enableParameter, 2, destinations);
            terminalFunction.NonIoLinkInputSignalFlowList.Add(analogInput);
        }
        /// <summary>
        /// All four parameters must exist. For terminal 3 they are 9780.4, 9781.4, 16410.21 and
        /// 16410.22.
        /// </summary>
        private static void AddDo(IIndexParameterManager parameterManager, IDevice device, TerminalFunction terminalFunction)
        {
            if (null == terminalFunction.NonIoLinkOutputSignalFlowList)
            {
                terminalFunction.NonIoLinkOutputSignalFlowList = new List<NonIoLinkOutputSignalFlow>();
            }

            IIndexParameter signalSelectionParameter = parameterManager.GetIndexParameter(device, 9780, terminalFunction.TerminalNumber + 1);
            IIndexParameter inversionParameter = parameterManager.GetIndexParameter(device, 9781, terminalFunction.TerminalNumber + 1);
            IIndexParameter switchOnDelayParameter = parameterManager.GetIndexParameter(device, 16410, (terminalFunction.TerminalNumber - 1) * 10 + 1);
            IIndexParameter switchOffDelayParameter = parameterManager.GetIndexParameter(device, 16410, (terminalFunction.TerminalNumber - 1) * 10 + 2);
            if (null == signalSelectionParameter || null == inversionParameter || null == switchOnDelayParameter || null == switchOffDelayParameter)
            {
                return;
            }

            DigitalOutput digitalOutput = new DigitalOutput(signalSelectionParameter, inversionParameter, switchOnDelayParameter, switchOffDelayParameter,
                4);
            terminalFunction.NonIoLinkOutputSignalFlowList.Add(digitalOutput);
        }
        /// <summary>
        /// Both parameters are read at fixed subindices of 9785, independent of the terminal; if
        /// either is missing nothing is added.
        /// </summary>
        private static void AddAo(IIndexParameterManager parameterManager, IDevice device, TerminalFunction terminalFunction)
        {
            if (null == terminalFunction.NonIoLinkOutputSignalFlowList)
            {
                terminalFunction.NonIoLinkOutputSignalFlowList = new List<NonIoLinkOutputSignalFlow>();
            }

            IIndexParameter outputRangeParameter = parameterManager.GetIndexParameter(device, 9785, 2);
            IIndexParameter signalSelectionParameter = parameterManager.GetIndexParameter(device, 9785, 1);
            if (null == signalSelectionParameter || null == outputRangeParameter)
            {
                return;
            }

            AnalogOutput analogOutput = new AnalogOutput(outputRangeParameter, signalSelectionParameter, 4);
            terminalFunction.NonIoLinkOutputSignalFlowList.Add(analogOutput);
        }
        /// <summary>
        /// Selection values 14 (terminal 2) and 16 (terminal 3) equal the pin-2 digital-input
        /// values from AddDi's formula, 10 + (T-1)*2 + 2. Other terminals get no pulse input,
        /// although an empty list may be left behind.
        /// </summary>
        private static void AddPulseIn(TerminalFunction terminalFunction)
        {
            if (null == terminalFunction.NonIoLinkInputSignalFlowList)
            {
                terminalFunction.NonIoLinkInputSignalFlowList = new List<NonIoLinkInputSignalFlow>();
            }

            PulseIn pulseIn = null;
            if (2 == terminalFunction.TerminalNumber)
            {
                pulseIn = new PulseIn(2, 14);
            }
            else if (3 == terminalFunction.TerminalNumber)
            {
                pulseIn = new PulseIn(2, 16);
            }

            if (null == pulseIn)
            {
                return;
            }
            terminalFunction.NonIoLinkInputSignalFlowList.Add(pulseIn);
        }
        /// <summary>
        /// Only terminal 1 gets a touch probe; 12 is terminal 1's pin-2 digital-input selection
        /// value from the same formula. The early return comes before list creation, so other
        /// terminals leave the list as it was.
        /// </summary>
        private static void AddTouchProbe(TerminalFunction terminalFunction)
        {
            if (1 != terminalFunction.TerminalNumber)
            {
                return;
            }

            if (null == terminalFunction.NonIoLinkInputSignalFlowList)
            {
                terminalFunction.NonIoLinkInputSignalFlowList = new List<NonIoLinkInputSignalFlow>();
            }

            terminalFunction.NonIoLinkInputSignalFlowList.Add(new TouchProbe(2, 12));
        }
        /// <summary>
        /// Reads 9796.3 for every terminal; a missing parameter adds nothing.
        /// </summary>
        private static void AddPulseOut(IIndexParameterManager parameterManager, IDevice device, TerminalFunction terminalFunction)
        {
            if (null == terminalFunction.NonIoLinkOutputSignalFlowList)
            {
                terminalFunction.NonIoLinkOutputSignalFlowList = new List<NonIoLinkOutputSignalFlow>();
            }

            IIndexParameter signalSelectionParameter = parameterManager.GetIndexParameter(device, 9796, 3);
            if (null == signalSelectionParameter)
            {
                return;
            }

            PulseOut pulseOut = new PulseOut(signalSelectionParameter, 4);
            terminalFunction.NonIoLinkOutputSignalFlowList.Add(pulseOut);
        }
        /// <summary>
        /// Pairs pins 2 and 4 with the terminal's two digital-input selection values: 14 and 13 on
        /// terminal 2, 16 and 15 on terminal 3. Other terminals get nothing.
        /// </summary>
        private static void AddPulseInAndPulseDirection(TerminalFunction terminalFunction)
        {
            if (null == terminalFunction.NonIoLinkInputSignalFlowList)
            {
                terminalFunction.NonIoLinkInputSignalFlowList = new List<NonIoLinkInputSignalFlow>();
            }

            SortedDictionary<int, int> pinsAndSelectionValues = null;
            if (2 == terminalFunction.TerminalNumber)
            {
                pinsAndSelectionValues = new SortedDictionary<int, int>()
                {
                    { 2, 14 },
                    { 4, 13 }
                };
            }
            else if (3 == terminalFunction.TerminalNumber)
            {
                pinsAndSelectionValues = new SortedDictionary<int, int>()
                {
                    { 2, 16 },
                    { 4, 15 }
                };
            }

            if (null == pinsAndSelectionValues)
            {
                return;
            }

            PulseInAndPulseDirection pulseInAndPulseDirection = new PulseInAndPulseDirection(pinsAndSelectionValues);
            terminalFunction.NonIoLinkInputSignalFlowList.Add(pulseInAndPulseDirection);
        }
        /// <summary>
        /// Needs the increments-per-revolution parameter (11330.1 on terminal 2, 11346.1 on
        /// terminal 3) and the same pin table as AddPulseInAndPulseDirection. Other terminals, or a
        /// missing parameter, add nothing.
        /// </summary>
        private static void AddEncoder(IIndexParameterManager parameterManager, IDevice device, TerminalFunction terminalFunction)
        {
            if (null == terminalFunction.NonIoLinkInputSignalFlowList)
            {
                terminalFunction.NonIoLinkInputSignalFlowList = new List<NonIoLinkInputSignalFlow>();
            }

            int? index = null;
            if (2 == terminalFunction.TerminalNumber)
            {
                index = 11330;
            }
            else if (3 == terminalFunction.TerminalNumber)
            {
                index = 11346;
            }
            if (null == index)
            {
                return;
            }
            IIndexParameter incrementsPerRevolutionParameter = parameterManager.GetIndexParameter(device, (int)index, 1);
            if (null == incrementsPerRevolutionParameter)
            {
                return;
            }

            SortedDictionary<int, int> pinsAndSelectionValues = null;
            if (2 == terminalFunction.TerminalNumber)
            {
                pinsAndSelectionValues = new SortedDictionary<int, int>()
                {
                    { 2, 14 },
                    { 4, 13 }
                };
            }
            else if (3 == terminalFunction.TerminalNumber)
            {
                pinsAndSelectionValues = new SortedDictionary<int, int>()
                {
                    { 2, 16 },
                    { 4, 15 }
                };
            }

            if (null == pinsAndSelectionValues)
            {
                return;
            }

            Encoder encoder = new Encoder(incrementsPerRevolutionParameter, pinsAndSelectionValues);
            terminalFunction.NonIoLinkInputSignalFlowList.Add(encoder);
        }
        /// <summary>
        /// Same lookups as AddEncoder. Only the flow type differs, and that type selects different
        /// branches in the update and completion switches.
        /// </summary>
        private static void AddLowResHtlEncoder(IIndexParameterManager parameterManager, IDevice device, TerminalFunction terminalFunction)
        {
            if (null == terminalFunction.NonIoLinkInputSignalFlowList)
            {
                terminalFunction.NonIoLinkInputSignalFlowList = new List<NonIoLinkInputSignalFlow>();
            }

            int? index = null;
            if (2 == terminalFunction.TerminalNumber)
            {
                index = 11330;
            }
            else if (3 == terminalFunction.TerminalNumber)
            {
                index = 11346;
            }
            if (null == index)
            {
                return;
            }
            IIndexParameter incrementsPerRevolutionParameter = parameterManager.GetIndexParameter(device, (int)index, 1);
            if (null == incrementsPerRevolutionParameter)
            {
                return;
            }

            SortedDictionary<int, int> pinsAndSelectionValues = null;
            if (2 == terminalFunction.TerminalNumber)
            {
                pinsAndSelectionValues = new SortedDictionary<int, int>()
                {
                    { 2, 14 },
                    { 4, 13 }
                };
            }
            else if (3 == terminalFunction.TerminalNumber)
            {
                pinsAndSelectionValues = new SortedDictionary<int, int>()
                {
                    { 2, 16 },
                    { 4, 15 }
                };
            }

            if (null == pinsAndSelectionValues)
            {
                return;
            }

            LowResHtlEncoder lowResHtlEncoder = new LowResHtlEncoder(incrementsPerRevolutionParameter, pinsAndSelectionValues);
            terminalFunction.NonIoLinkInputSignalFlowList.Add(lowResHtlEncoder);
        }
        /// <summary>
        /// All six subindices 2 to 7 of 9784 are required. The terminal number is not checked here;
        /// the switch only reaches this helper for value 65, which IsSupportedByPresentToolVersion
        /// accepts only on terminal 4.
        /// </summary>
        private static void AddTemperatureSensor(IIndexParameterManager parameterManager, IDevice device, TerminalFunction terminalFunction)
        {
            if (null == terminalFunction.NonIoLinkInputSignalFlowList)
            {
                terminalFunction.NonIoLinkInputSignalFlowList = new List<NonIoLinkInputSignalFlow>();
            }

            var sensorTypeParameter = parameterManager?.GetIndexParameter(device, 9784, 2);
            var lowerMonitoringThresholdParameter = parameterManager?.GetIndexParameter(device, 9784, 3);
            var upperMonitoringThresholdParameter = parameterManager?.GetIndexParameter(device, 9784, 4);
            var correctionFactorParameter = parameterManager?.GetIndexParameter(device, 9784, 5);
            var faultReactionLowerThresholdParameter = parameterManager?.GetIndexParameter(device, 9784, 6);
            var faultReactionUpperThresholdParameter = parameterManager?.GetIndexParameter(device, 9784, 7);
            if (null == sensorTypeParameter || null == lowerMonitoringThresholdParameter || null == upperMonitoringThresholdParameter
                || null == correctionFactorParameter || null == faultReactionLowerThresholdParameter || null == faultReactionUpperThresholdParameter)
            {
                return;
            }

            TemperatureSensor temperatureSensor = new TemperatureSensor(sensorTypeParameter, lowerMonitoringThresholdParameter, upperMonitoringThresholdParameter,
                correctionFactorParameter, faultReactionLowerThresholdParameter, faultReactionUpperThresholdParameter);
            terminalFunction.NonIoLinkInputSignalFlowList.Add(temperatureSensor);
        }
        /// <summary>
        /// For each pin, lists the consumers whose current valid value equals that pin's selection
        /// value. For example, pin 2 with value 14 and two consumers currently at 14 lists both.
        /// Any missing input returns without touching the flow. Add throws if a pin is already
        /// present, so a flow object can be filled only once.
        /// </summary>
        private static void UpdateDestinationUsageListOfNonIoLinkSignalFlow(IEnumerable<IParameter> signalConsumer, IParameterValuePool signalConsumerValues, NonIoLinkInputSignalFlow nonIoLinkInputSignalFlow)
        {
            if (null == signalConsumer || !signalConsumer.Any() || null == signalConsumerValues || null == nonIoLinkInputSignalFlow?.PinsAndSignalSelectionValues || !nonIoLinkInputSignalFlow.PinsAndSignalSelectionValues.Any())
            {
                return;
            }
            foreach (int pin in nonIoLinkInputSignalFlow.PinsAndSignalSelectionValues.Keys)
            {
                int selectionValue = nonIoLinkInputSignalFlow.PinsAndSignalSelectionValues[pin];
                List<IParameter> usageList = new List<IParameter>();
                foreach (IParameter parameter in signalConsumer)
                {
                    IParameterValue parameterValue = signalConsumerValues.GetParameterValue(parameter);
                    // Invalid or missing consumer values and values that fail to convert are
                    // ignored, so they never count as a usage.
                    if (null != parameterValue && null != parameterValue.DeviceValue && parameterValue.IsValid)
                    {
                        try
                        {
                            int actualValue = Convert.ToInt32(parameterValue.DeviceValue);
                            if (selectionValue == actualValue)
                            {
                                usageList.Add(parameter);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                nonIoLinkInputSignalFlow.PinsAndDestinationUsages.Add(pin, usageList);
            }
        }
        /// <summary>
        /// Each candidate carries its own selection value and its pool value is looked up by
        /// IndexId. Because the match does not depend on the pin, every pin receives an equal list.
        /// </summary>
        private static void UpdateDestinationUsageListOfAnalogInputSignalFlow(IDictionary<IParameter, int> analogSignalSinkCandidates, IParameterValuePool signalConsumerValues, AnalogInput analogInputSignalFlow)
        {
            if (null == analogSignalSinkCandidates || !analogSignalSinkCandidates.Any() || null == signalConsumerValues || null == analogInputSignalFlow?.PinsAndSignalSelectionValues || !analogInputSignalFlow.PinsAndSignalSelectionValues.Any())
            {
                return;
            }
            foreach (int pin in analogInputSignalFlow.PinsAndSignalSelectionValues.Keys)
            {
                List<IParameter> usageList = new List<IParameter>();
                foreach (IParameter parameter in analogSignalSinkCandidates.Keys)
                {
                    int selectionValue = analogSignalSinkCandidates[parameter];
                    IParameterValue parameterValue = signalConsumerValues.GetParameterValue(parameter.Id as IndexId);
                    if (null != parameterValue && null != parameterValue.DeviceValue && parameterValue.IsValid)
                    {
                        try
                        {
                            int actualValue = Convert.ToInt32(parameterValue.DeviceValue);
                            if (selectionValue == actualValue)
                            {
                                usageList.Add(parameter);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                analogInputSignalFlow.PinsAndDestinationUsages.Add(pin, usageList);
            }
        }
        /// <summary>
        /// Copies valid pool values into the flow: debounce time as Int64 and inversion as Int32. A
        /// missing or invalid pool value keeps the flow's current value, and a value that cannot
        /// convert throws to the caller.
        /// </summary>
        private static void UpdateDi(IParameterValuePool nonIoLinkSignalFlowSettings, DigitalInput digitalInput)
        {
            if (null == nonIoLinkSignalFlowSettings || null == digitalInput)
            {
                return;
            }
            if (null != digitalInput.DebounceTimeParameter && null != digitalInput.DebounceTime)
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(digitalInput.DebounceTimeParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    digitalInput.DebounceTime.DeviceValue = Convert.ToInt64(parameterValue.DeviceValue);
                }
            }
            if (null != digitalInput.InversionParameter && null != digitalInput.Inversion)
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(digitalInput.InversionParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    digitalInput.Inversion.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                }
            }
        }
        /// <summary>
        /// Copies a valid input range into the flow as Int32; otherwise the flow keeps its value.
        /// </summary>
        private static void UpdateAi(IParameterValuePool nonIoLinkSignalFlowSettings, AnalogInput analogInput)
        {
            if (null == nonIoLinkSignalFlowSettings || null == analogInput)
            {
                return;
            }
            if (null != analogInput.InputRangeParameter && null != analogInput.InputRange)
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(analogInput.InputRangeParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    analogInput.InputRange.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                }
            }
        }
        /// <summary>
        /// Copies a valid increments-per-revolution value as Int64; otherwise the flow keeps its
        /// value.
        /// </summary>
        private static void UpdateEncoder(IParameterValuePool nonIoLinkSignalFlowSettings, Encoder encoder)
        {
            if (null == nonIoLinkSignalFlowSettings || null == encoder)
            {
                return;
            }
            if (null != encoder.IncrementsPerRevolutionParameter && null != encoder.IncrementsPerRevolution)
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(encoder.IncrementsPerRevolutionParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    encoder.IncrementsPerRevolution.DeviceValue = Convert.ToInt64(parameterValue.DeviceValue);
                }
            }
        }
        /// <summary>
        /// Same update as UpdateEncoder, for the low-resolution encoder type.
        /// </summary>
        private static void UpdateLowResHtlEncoder(IParameterValuePool nonIoLinkSignalFlowSettings, LowResHtlEncoder lowResHtlEncoder)
        {
            if (null == nonIoLinkSignalFlowSettings || null == lowResHtlEncoder)
            {
                return;
            }
            if (null != lowResHtlEncoder.IncrementsPerRevolutionParameter && null != lowResHtlEncoder.IncrementsPerRevolution)
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(lowResHtlEncoder.IncrementsPerRevolutionParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    lowResHtlEncoder.IncrementsPerRevolution.DeviceValue = Convert.ToInt64(parameterValue.DeviceValue);
                }
            }
        }
        /// <summary>
        /// Each of the six settings is copied only when both its parameter and value object exist
        /// and the pool value is valid. Sensor type and both fault reactions are converted as
        /// Int32, while the thresholds and the correction factor are converted as Int64.
        /// </summary>
        private static void UpdateTemperatureSensor(IParameterValuePool nonIoLinkSignalFlowSettings, TemperatureSensor temperatureSensor)
        {
            if (null == nonIoLinkSignalFlowSettings || null == temperatureSensor)
            {
                return;
            }
            if ((null != temperatureSensor.SensorTypeParameter) && (null != temperatureSensor.SensorType))
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(temperatureSensor.SensorTypeParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    temperatureSensor.SensorType.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                }
            }
            if ((null != temperatureSensor.LowerMonitoringThresholdParameter) && (null != temperatureSensor.LowerMonitoringThreshold))
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(temperatureSensor.LowerMonitoringThresholdParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    temperatureSensor.LowerMonitoringThreshold.DeviceValue = Convert.ToInt64(parameterValue.DeviceValue);
                }
            }
            if ((null != temperatureSensor.UpperMonitoringThresholdParameter) && (null != temperatureSensor.UpperMonitoringThreshold))
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(temperatureSensor.UpperMonitoringThresholdParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    temperatureSensor.UpperMonitoringThreshold.DeviceValue = Convert.ToInt64(parameterValue.DeviceValue);
                }
            }
            if ((null != temperatureSensor.CorrectionFactorParameter) && (null != temperatureSensor.CorrectionFactor))
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(temperatureSensor.CorrectionFactorParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    temperatureSensor.CorrectionFactor.DeviceValue = Convert.ToInt64(parameterValue.DeviceValue);
                }
            }
            if ((null != temperatureSensor.FaultReactionLowerThresholdParameter) && (null != temperatureSensor.FaultReactionLowerThreshold))
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(temperatureSensor.FaultReactionLowerThresholdParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    temperatureSensor.FaultReactionLowerThreshold.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                }
            }
            if ((null != temperatureSensor.FaultReactionUpperThresholdParameter) && (null != temperatureSensor.FaultReactionUpperThreshold))
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(temperatureSensor.FaultReactionUpperThresholdParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    temperatureSensor.FaultReactionUpperThreshold.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                }
            }
        }
        /// <summary>
        /// Copies inversion as Int32 and both delays as Int64, each only from a valid pool value.
        /// </summary>
        private static void UpdateDo(IParameterValuePool nonIoLinkSignalFlowSettings, DigitalOutput digitalOutput)
        {
            if (null == nonIoLinkSignalFlowSettings || null == digitalOutput)
            {
                return;
            }
            if (null != digitalOutput.InversionParameter && null != digitalOutput.Inversion)
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(digitalOutput.InversionParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    digitalOutput.Inversion.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                }
            }
            if (null != digitalOutput.SwitchOffDelayParameter && null != digitalOutput.SwitchOffDelay)
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(digitalOutput.SwitchOffDelayParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    digitalOutput.SwitchOffDelay.DeviceValue = Convert.ToInt64(parameterValue.DeviceValue);
                }
            }
            if (null != digitalOutput.SwitchOnDelayParameter && null != digitalOutput.SwitchOnDelay)
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(digitalOutput.SwitchOnDelayParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    digitalOutput.SwitchOnDelay.DeviceValue = Convert.ToInt64(parameterValue.DeviceValue);
                }
            }
        }
        /// <summary>
        /// Copies a valid output range as Int32; otherwise the flow keeps its value.
        /// </summary>
        private static void UpdateAo(IParameterValuePool nonIoLinkSignalFlowSettings, AnalogOutput analogOutput)
        {
            if (null == nonIoLinkSignalFlowSettings || null == analogOutput)
            {
                return;
            }
            if (null != analogOutput.OutputRangeParameter && null != analogOutput.OutputRange)
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(analogOutput.OutputRangeParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    analogOutput.OutputRange.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                }
            }
        }
        /// <summary>
        /// Shared by every output flow type: copies a valid signal selection as Int32.
        /// </summary>
        private static void UpdateSignalSelectionsOfNonIoLinkSignalFlow(IParameterValuePool nonIoLinkSignalFlowSettings, NonIoLinkOutputSignalFlow nonIoLinkOutputSignalFlow)
        {
            if (null == nonIoLinkSignalFlowSettings || null == nonIoLinkOutputSignalFlow)
            {
                return;
            }
            if (null != nonIoLinkOutputSignalFlow.SignalSelectionParameter && null != nonIoLinkOutputSignalFlow.SignalSelection)
            {
                IParameterValue parameterValue = nonIoLinkSignalFlowSettings.GetParameterValue(nonIoLinkOutputSignalFlow.SignalSelectionParameter);
                if (null != parameterValue && parameterValue.IsValid)
                {
                    nonIoLinkOutputSignalFlow.SignalSelection.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                }
            }
        }
        /// <summary>
        /// Sets every consumer listed for a pin to that pin's selection value; for example, an
        /// encoder on terminal 2 with a usage on pin 4 writes 13 to it. Pins without a selection
        /// value, or with an empty usage list, are skipped.
        /// </summary>
        private static void CompleteDeviceConfigurationSetDestinationUsageList(DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue, NonIoLinkInputSignalFlow nonIoLinkInputSignalFlow)
        {
            if (null == nonIoLinkInputSignalFlow?.PinsAndDestinationUsages || !nonIoLinkInputSignalFlow.PinsAndDestinationUsages.Any())
            {
                return;
            }
            foreach (int pin in nonIoLinkInputSignalFlow.PinsAndDestinationUsages.Keys)
            {
                List<IParameter> parameterCollection = nonIoLinkInputSignalFlow.PinsAndDestinationUsages[pin];
                if (null != parameterCollection && 0 < parameterCollection.Count && nonIoLinkInputSignalFlow.PinsAndSignalSelectionValues.TryGetValue(pin, out int selectionValue))
                {
                    foreach (IParameter parameter in parameterCollection)
                    {
                        ConfigurationSetParameterValue configurationSetParameterValue = createParameterValue.Invoke(parameter, null, selectionValue, ParameterValuePurpose.Default);
                        deviceConfigurationSet.SetNewBinarySignalConsumerValue(configurationSetParameterValue, null, createParameterValue);
                    }
                }
            }
        }
        /// <summary>
        /// For each used analog consumer, the selection value is found by matching Index and
        /// SubIndex against the flow's destination candidates rather than by reference. Consumers
        /// that are not index parameters or have no match are skipped.
        /// </summary>
        private static void CompleteDeviceConfigurationSetDestinationUsageListAnalogInput(DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue, AnalogInput analogInput)
        {
            if (analogInput?.PinsAndDestinationUsages == null || !analogInput.PinsAndDestinationUsages.Any())
            {
                return;
            }
            foreach (int pin in analogInput.PinsAndDestinationUsages.Keys)
            {
                List<IParameter> parameterCollection = analogInput.PinsAndDestinationUsages[pin];
                if (null != parameterCollection && 0 < parameterCollection.Count)
                {
                    foreach (IParameter parameter in parameterCollection)
                    {
                        if (parameter is IIndexParameter parameter1)
                        {
                            int? selectionValue = null;
                            foreach (IParameter destinationParameter in analogInput.DestinationCandidatesAndSelectionValues.Keys)
                            {
                                if (destinationParameter is IIndexParameter indexParameter && parameter1.Index == indexParameter.Index && parameter1.SubIndex == indexParameter.SubIndex)
                                {
                                    int value = analogInput.DestinationCandidatesAndSelectionValues[indexParameter];
                                    selectionValue = value;
                                    break;
                                }
                            }
                            if (selectionValue.HasValue)
                            {
                                ConfigurationSetParameterValue configurationSetParameterValue = createParameterValue.Invoke(parameter, null, selectionValue.Value, ParameterValuePurpose.Default);
                                deviceConfigurationSet.SetNewAnalogSignalConsumerValue(configurationSetParameterValue, null, createParameterValue);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes debounce time and inversion back to the parameter bag. digitalInput is not
        /// null-checked; the caller's type pattern already guarantees it.
        /// </summary>
        private static void CompleteDeviceConfigurationSetDi(DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue, DigitalInput digitalInput)
        {
            if (null != digitalInput.DebounceTimeParameter && null != digitalInput.DebounceTime)
            {
                ConfigurationSetParameterValue configurationSetParameterValue = createParameterValue.Invoke(digitalInput.DebounceTimeParameter, null, digitalInput.DebounceTime.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
            if (null != digitalInput.InversionParameter && null != digitalInput.Inversion)
            {
                ConfigurationSetParameterValue configurationSetParameterValue = createParameterValue.Invoke(digitalInput.InversionParameter, null, digitalInput.Inversion.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
        }
        /// <summary>
        /// Writes the input range back to the parameter bag when both parameter and value exist.
        /// </summary>
        private static void CompleteDeviceConfigurationSetAi(DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue, AnalogInput analogInput)
        {
            if (null != analogInput.InputRangeParameter && null != analogInput.InputRange)
            {
                ConfigurationSetParameterValue configurationSetParameterValue = createParameterValue.Invoke(analogInput.InputRangeParameter, null, analogInput.InputRange.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
        }
        /// <summary>
        /// Writes increments per revolution back to the parameter bag.
        /// </summary>
        private static void CompleteDeviceConfigurationSetEncoder(DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue, Encoder encoder)
        {
            if (null != encoder.IncrementsPerRevolutionParameter && null != encoder.IncrementsPerRevolution)
            {
                ConfigurationSetParameterValue configurationSetParameterValue = createParameterValue.Invoke(encoder.IncrementsPerRevolutionParameter, null, encoder.IncrementsPerRevolution.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
        }
        /// <summary>
        /// Same write-back as CompleteDeviceConfigurationSetEncoder, for the low-resolution encoder
        /// type.
        /// </summary>
        private static void CompleteDeviceConfigurationSetLowResHtlEncoder(DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue, LowResHtlEncoder lowResHtlEncoder)
        {
            if (null != lowResHtlEncoder.IncrementsPerRevolutionParameter && null != lowResHtlEncoder.IncrementsPerRevolution)
            {
                ConfigurationSetParameterValue configurationSetParameterValue = createParameterValue.Invoke(lowResHtlEncoder.IncrementsPerRevolutionParameter, null, lowResHtlEncoder.IncrementsPerRevolution.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
        }
        /// <summary>
        /// Writes each of the six temperature settings back to the parameter bag. Each one is
        /// skipped independently when its parameter or value object is missing.
        /// </summary>
        private static void CompleteDeviceConfigurationSetTemperatureSensor(DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue, TemperatureSensor temperatureSensor)
        {
            if (null != temperatureSensor.SensorTypeParameter && null != temperatureSensor.SensorType)
            {
                var configurationSetParameterValue = createParameterValue.Invoke(temperatureSensor.SensorTypeParameter, null, temperatureSensor.SensorType.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
            if (null != temperatureSensor.LowerMonitoringThresholdParameter && null != temperatureSensor.LowerMonitoringThreshold)
            {
                var configurationSetParameterValue = createParameterValue.Invoke(temperatureSensor.LowerMonitoringThresholdParameter, null, temperatureSensor.LowerMonitoringThreshold.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
            if (null != temperatureSensor.UpperMonitoringThresholdParameter && null != temperatureSensor.UpperMonitoringThreshold)
            {
                var configurationSetParameterValue = createParameterValue.Invoke(temperatureSensor.UpperMonitoringThresholdParameter, null, temperatureSensor.UpperMonitoringThreshold.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
            if (null != temperatureSensor.CorrectionFactorParameter && null != temperatureSensor.CorrectionFactor)
            {
                var configurationSetParameterValue = createParameterValue.Invoke(temperatureSensor.CorrectionFactorParameter, null, temperatureSensor.CorrectionFactor.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
            if (null != temperatureSensor.FaultReactionLowerThresholdParameter && null != temperatureSensor.FaultReactionLowerThreshold)
            {
                var configurationSetParameterValue = createParameterValue.Invoke(temperatureSensor.FaultReactionLowerThresholdParameter, null, temperatureSensor.FaultReactionLowerThreshold.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
            if (null != temperatureSensor.FaultReactionUpperThresholdParameter && null != temperatureSensor.FaultReactionUpperThreshold)
            {
                var configurationSetParameterValue = createParameterValue.Invoke(temperatureSensor.FaultReactionUpperThresholdParameter, null, temperatureSensor.FaultReactionUpperThreshold.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
        }
        /// <summary>
        /// Shared by every output flow type: writes the signal selection back to the parameter bag.
        /// </summary>
        private static void CompleteDeviceConfigurationSetSignalSelection(DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue, NonIoLinkOutputSignalFlow nonIoLinkOutputSignalFlow)
        {
            if (null != nonIoLinkOutputSignalFlow.SignalSelectionParameter && null != nonIoLinkOutputSignalFlow.SignalSelection)
            {
                var configurationSetParameterValue = createParameterValue.Invoke(nonIoLinkOutputSignalFlow.SignalSelectionParameter, null, nonIoLinkOutputSignalFlow.SignalSelection.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
        }
        /// <summary>
        /// Writes inversion, switch-off delay and switch-on delay back, each only when both
        /// parameter and value exist.
        /// </summary>
        private static void CompleteDeviceConfigurationSetDo(DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue, DigitalOutput digitalOutput)
        {
            if (null != digitalOutput.InversionParameter && null != digitalOutput.Inversion)
            {
                var configurationSetParameterValue = createParameterValue.Invoke(digitalOutput.InversionParameter, null, digitalOutput.Inversion.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
            if (null != digitalOutput.SwitchOffDelayParameter && null != digitalOutput.SwitchOffDelay)
            {
                var configurationSetParameterValue = createParameterValue.Invoke(digitalOutput.SwitchOffDelayParameter, null, digitalOutput.SwitchOffDelay.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
            if (null != digitalOutput.SwitchOnDelayParameter && null != digitalOutput.SwitchOnDelay)
            {
                var configurationSetParameterValue = createParameterValue.Invoke(digitalOutput.SwitchOnDelayParameter, null, digitalOutput.SwitchOnDelay.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
        }
        /// <summary>
        /// Writes the output range back to the parameter bag when both parameter and value exist.
        /// </summary>
        private static void CompleteDeviceConfigurationSetAo(DeviceConfigurationSet deviceConfigurationSet, CreateParameterValueDelegate createParameterValue, AnalogOutput analogOutput)
        {
            if (null != analogOutput.OutputRangeParameter && null != analogOutput.OutputRange)
            {
                var configurationSetParameterValue = createParameterValue.Invoke(analogOutput.OutputRangeParameter, null, analogOutput.OutputRange.DeviceValue, ParameterValuePurpose.Default);
                deviceConfigurationSet.SetNewParameterBagValue(configurationSetParameterValue);
            }
        }
        #endregion        
    }
}
