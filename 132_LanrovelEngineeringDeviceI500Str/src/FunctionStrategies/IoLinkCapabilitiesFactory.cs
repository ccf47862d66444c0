/*
 * Builds and caches the capability descriptions of one device family's IO-Link variants:
 * terminals, signal blocks, signal-pool consumer addresses and parameter lists.
 * GetDeviceCapabilities reads the device description and matches its encoded type and firmware
 * version against the patterns and minimums in IoLinkFunctionStrategy. On the first match for a
 * variant it builds one IoLinkDeviceCapabilities, stores it in a static field and returns that
 * same object on every later call. The build runs in a fixed order: the shared IndexId lists, then
 * the per-terminal capabilities (cached per family and terminal number), then the selection-value
 * maps derived from those terminals. Later firmware variants are copies of an earlier object with
 * Float32 input support switched on.
 */
namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    using System;
    using System.Collections.Generic;

    using Engineering.IoLink.Contracts.Model;
    using Engineering.Parameter.Contracts.Model;

    using Lanrovel.Model.Device;

    using Lanrovel.Engineering.Device.Contracts.Services;

    /// <summary>
    /// Static factory with static caches only; callers use GetDeviceCapabilities and get either a
    /// cached capability object or null.
    /// </summary>
    internal class IoLinkCapabilitiesFactory
    {
        /// <summary>
        /// Subindex stride of one signal block in its parameter record. The ApplIo block builders
        /// use the same numbers (2, 4, 15, 15) as offset strides and as the trailing count
        /// argument, and the ApplIo and ExtIo variants pass them as maximum signal counts. The
        /// StdIo variant uses the binary-input value, 2, as its terminal count.
        /// </summary>
        private const int CountOfObjectsPerBinaryInputSignal_220207 = 2;
        private const int CountOfObjectsPerBinaryOutputSignal_220207 = 4;
        private const int CountOfObjectsPerAnalogInputSignal_220207 = 15;
        private const int CountOfObjectsPerAnalogOutputSignal_220207 = 15;

        /// <summary>
        /// Like the other fields ending in Subx, this address is built with subindex -1 instead of
        /// a concrete subindex.
        /// </summary>
        private static readonly IndexId BinaryConsumerAddress2630Subx = new IndexId(9777, -1);
        /// <summary>
        /// Holds 32 entries of index 9780: subindices 10 to 25 and 30 to 45.
        /// InitializeIndexIdLists_220207 appends all of them after BinaryConsumerAddress2630Subx,
        /// so the binary pool consumer list has 33 entries.
        /// </summary>
        private static readonly List<IndexId> BinaryConsumerAddresses2634Sub10To25 = new List<IndexId>
        {
            new IndexId(9780, 10),
            new IndexId(9780, 11),
            new IndexId(9780, 12),
            new IndexId(9780, 13),
            new IndexId(9780, 14),
            new IndexId(9780, 15),
            new IndexId(9780, 16),
            new IndexId(9780, 17),
            new IndexId(9780, 18),
            new IndexId(9780, 19),
            new IndexId(9780, 20),
            new IndexId(9780, 21),
            new IndexId(9780, 22),
            new IndexId(9780, 23),
            new IndexId(9780, 24),
            new IndexId(9780, 25),
            new IndexId(9780, 30),
            new IndexId(9780, 31),
            new IndexId(9780, 32),
            new IndexId(9780, 33),
            new IndexId(9780, 34),
            new IndexId(9780, 35),
            new IndexId(9780, 36),
            new IndexId(9780, 37),
            new IndexId(9780, 38),
            new IndexId(9780, 39),
            new IndexId(9780, 40),
            new IndexId(9780, 41),
            new IndexId(9780, 42),
            new IndexId(9780, 43),
            new IndexId(9780, 44),
            new IndexId(9780, 45),
        };

        /// <summary>
        /// Analog consumer addresses. Twelve of them form AnalogSignalPoolConsumerList_220207.
        /// GetAnalogInputTerminalSignalConsumerExtendedIo keys on eleven: it also uses 2639Sub2,
        /// which the pool list does not have, and leaves out 2644Sub3 and 2645Sub3.
        /// </summary>
        private static readonly IndexId AnalogConsumerAddress2860Subx = new IndexId(10336, -1);
        private static readonly IndexId AnalogConsumerAddress2644Sub3 = new IndexId(9796, 3);
        private static readonly IndexId AnalogConsumerAddress2645Sub3 = new IndexId(9797, 3);
        private static readonly IndexId AnalogConsumerAddress2946Sub3 = new IndexId(10566, 3);
        private static readonly IndexId AnalogConsumerAddress2946Sub4 = new IndexId(10566, 4);
        private static readonly IndexId AnalogConsumerAddress2949Sub1 = new IndexId(10569, 1);
        private static readonly IndexId AnalogConsumerAddress2949Sub2 = new IndexId(10569, 2);
        private static readonly IndexId AnalogConsumerAddress2B13Sub2 = new IndexId(11027, 2);
        private static readonly IndexId AnalogConsumerAddress4020Sub2 = new IndexId(16416, 2);
        private static readonly IndexId AnalogConsumerAddress4020Sub4 = new IndexId(16416, 4);
        private static readonly IndexId AnalogConsumerAddress2661Sub4 = new IndexId(9825, 4);
        private static readonly IndexId AnalogConsumerAddress2661Sub5 = new IndexId(9825, 5);
        private static readonly IndexId AnalogConsumerAddress2639Sub2 = new IndexId(9785, 2);

        /// <summary>
        /// Sole entry of AnalogSignalSelectionDisplayParameter_220207, which every variant
        /// receives.
        /// </summary>
        private static readonly IndexId AnalogSignalSelectionDisplay282BSub2 = new IndexId(10283, 2);

        /// <summary>
        /// These two Subx addresses open ParameterBag_220207, so every variant's parameter bag
        /// contains them.
        /// </summary>
        private static readonly IndexId BinaryInputsInversionAddress2632Subx = new IndexId(9778, -1);
        private static readonly IndexId BinaryInputsDebounceTimeAddress2633Subx = new IndexId(9779, -1);

        /// <summary>
        /// One cached result per supported variant. Each stays null until a matching device is
        /// first requested, then it is returned unchanged to every later caller. The _240214 fields
        /// are built only as copies of the matching _220207 field.
        /// </summary>
        private static IoLinkDeviceCapabilities deviceCapabilitiesIsm550StdIo_220207;
        private static IoLinkDeviceCapabilities deviceCapabilitiesIsm550ApplIo_220207;
        private static IoLinkDeviceCapabilities deviceCapabilitiesIsm550ApplIo_240214;
        private static IoLinkDeviceCapabilities deviceCapabilitiesIsm650ApplIo_220207;
        private static IoLinkDeviceCapabilities deviceCapabilitiesIsm650ApplIo_240214;
        private static IoLinkDeviceCapabilities deviceCapabilitiesIsm550ExtIo_250904;
        private static IoLinkDeviceCapabilities deviceCapabilitiesIsm650ExtIo_250904;

        /// <summary>
        /// Per-family caches of terminal capabilities keyed by terminal number. Ism550 and Ism650
        /// of the same IO kind read the same dictionary, so both device objects hold the same
        /// terminal instances.
        /// </summary>
        private static IDictionary<int, ITerminalCapabilities> TerminalCapabilities_StdIo_220207;

        private static IDictionary<int, ITerminalCapabilities> TerminalCapabilities_ApplIo_220207;

        private static IDictionary<int, ITerminalCapabilities> TerminalCapabilities_ExtIo_250904;
        
        /// <summary>
        /// Filled once by InitializeIndexIdLists_220207 and handed by reference to every variant's
        /// capabilities, so all variants share these list instances.
        /// </summary>
        private static List<IndexId> BinarySignalPoolConsumerList_220207;
        private static List<IndexId> AnalogSignalPoolConsumerList_220207;
        private static List<IndexId> AnalogSignalSelectionDisplayParameter_220207;

        /// <summary>
        /// Twenty addresses: the two Subx entries, subindices 2 to 5 of indexes 9780 and 9781, two
        /// single entries, and eight subindices of 0x401A. The StdIo and ApplIo variants share this
        /// list instance as their parameter bag.
        /// </summary>
        private static readonly List<IndexId> ParameterBag_220207 = new List<IndexId>
        {
            BinaryInputsInversionAddress2632Subx,
            BinaryInputsDebounceTimeAddress2633Subx,
            new IndexId(9780, 2),
            new IndexId(9780, 3),
            new IndexId(9780, 4),
            new IndexId(9780, 5),
            new IndexId(9781, 2),
            new IndexId(9781, 3),
            new IndexId(9781, 4),
            new IndexId(9781, 5),
            new IndexId(11330, 1),
            new IndexId(11346, 1),
            new IndexId(0x0000401A, 1),
            new IndexId(0x0000401A, 11),
            new IndexId(0x0000401A, 21),
            new IndexId(0x0000401A, 31),
            new IndexId(0x0000401A, 2),
            new IndexId(0x0000401A, 12),
            new IndexId(0x0000401A, 22),
            new IndexId(0x0000401A, 32),
        };

        /// <summary>
        /// Builds a new list on every read: a copy of the 20 base entries plus 10 ExtIo addresses,
        /// giving 30. Changing the returned list never alters ParameterBag_220207.
        /// </summary>
        private static List<IndexId> GetParameterBag_ExtIo
        {
            get
            {
                var parameterBag = new List<IndexId>(ParameterBag_220207);
                parameterBag.Add(new IndexId(9782, 1));
                parameterBag.Add(new IndexId(9783, 1));
                parameterBag.Add(new IndexId(9784, 2));
                parameterBag.Add(new IndexId(9784, 3));
                parameterBag.Add(new IndexId(9784, 4));
                parameterBag.Add(new IndexId(9784, 5));
                parameterBag.Add(new IndexId(9784, 6));
                parameterBag.Add(new IndexId(9784, 7));
                parameterBag.Add(new IndexId(9785, 1));
                parameterBag.Add(new IndexId(9785, 2));

                return parameterBag;
            }
        }

        /// <summary>
        /// Backing field for DescriptionManager; stays null until the property is first read.
        /// </summary>
        private static IDescriptionManager descriptionManager;

        /// <summary>
        /// Resolves the service on first use and keeps it. If GetService yields null, the ??
        /// operator tries again on the next read.
        /// </summary>
        private static IDescriptionManager DescriptionManager
        {
            get
            {
                return descriptionManager ?? (descriptionManager = SystemManager.GetService<IDescriptionManager>());
            }
        }

        /// <summary>
        /// Returns the cached capabilities for the device's variant, or null when the type or
        /// firmware matches no branch or when any step throws. The first branch whose type pattern
        /// and minimum version both match wins. A device older than its family's minimum firmware
        /// fails that branch and can only match a later one.
        /// </summary>
        internal static IDeviceCapabilities GetDeviceCapabilities(IDevice device)
        {
            IDeviceCapabilities capabilities = null;

            // Everything, including the lazy first-time builds, runs inside this try. A throwing
            // description lookup, a null description, or a duplicate key while building selection
            // maps all reach the empty catch and yield null. A build interrupted this way leaves
            // its cache field null, so the next call starts that build again.
            try
            {
                var description = DescriptionManager.GetDescription(device);
                var descriptionIdentity = description.Identity;
                if (IoLinkFunctionStrategy.Ism550StdIoEncodedTypeRegex.IsMatch(descriptionIdentity.EncodedType)
                    && descriptionIdentity.Version >= IoLinkFunctionStrategy.Ism550StdIoMinimumFirmwareVersion)
                {
                    // Built only once; every later request for this variant returns the stored
                    // object.
                    if (deviceCapabilitiesIsm550StdIo_220207 == null)
                    {
                        // Must run before the constructor call below, because the three shared
                        // lists are read from static fields and would still be null on a first
                        // call.
                        InitializeIndexIdLists_220207();

                        // The terminal count passed here is the binary-input constant, so this
                        // variant gets two terminals. Their input block lists are empty, so both
                        // selection maps below come out empty.
                        var allTerminalCapabilities = InitializeTerminalCapabilities_StdIo_220207(CountOfObjectsPerBinaryInputSignal_220207);

                        IDictionary<int, IndexId> selectionValuesForBinaryInputMapping = GetSelectionValuesForBinaryInputMapping(allTerminalCapabilities);
                        IDictionary<int, IndexId> selectionValuesForAnalogInputMapping = GetSelectionValuesForAnalogInputMapping(allTerminalCapabilities);

                        // StdIo declares zero signals of every kind, no sync-request address and
                        // no analog terminal consumer map.
                        deviceCapabilitiesIsm550StdIo_220207 = new IoLinkDeviceCapabilities(
                            allTerminalCapabilities: allTerminalCapabilities,
                            binarySignalPoolConsumerList: BinarySignalPoolConsumerList_220207,
                            selectionValuesForBinaryInputMapping: selectionValuesForBinaryInputMapping,
                            analogSignalPoolConsumerList: AnalogSignalPoolConsumerList_220207,
                            analogSignalSelectionDisplayParameterList: AnalogSignalSelectionDisplayParameter_220207,
                            selectionValuesForAnalogInputMapping: selectionValuesForAnalogInputMapping,
                            maximumCountOfDigitalInputs: 0,
                            maximumCountOfDigitalOutputs: 0,
                            maximumCountOfAnalogInputs: 0,
                            maximumCountOfAnalogOutputs: 0,
                            supportsFloat32: false,
                            parameterBag: ParameterBag_220207,
                            parameterAddressSyncRequestNow: null,
                            analogInputTerminalSignalConsumer: null);
                    }

                    capabilities = deviceCapabilitiesIsm550StdIo_220207;
                }
                else if (IoLinkFunctionStrategy.Ism550ApplIoEncodedTypeRegex.IsMatch(descriptionIdentity.EncodedType)
                    && descriptionIdentity.Version >= IoLinkFunctionStrategy.Ism550ApplIoMinimumFirmwareVersion)
                {
                    // Both Ism550 and Ism650 ApplIo fill their terminals from
                    // TerminalCapabilities_ApplIo_220207, so whichever is built second reuses the
                    // terminal objects of the first.
                    if (deviceCapabilitiesIsm550ApplIo_220207 == null)
                    {
                        InitializeIndexIdLists_220207();

                        // Four terminals, each with 8 binary and 2 analog input blocks, so the
                        // binary map below gets 32 keys (0xE0 to 0xFF) and the analog map 8 keys
                        // (0xD2 to 0xD9).
                        var allTerminalCapabilities = InitializeTerminalCapabilities_ApplIo_220207(4);

                        IDictionary<int, IndexId> selectionValuesForBinaryInputMapping = GetSelectionValuesForBinaryInputMapping(allTerminalCapabilities);
                        IDictionary<int, IndexId> selectionValuesForAnalogInputMapping = GetSelectionValuesForAnalogInputMapping(allTerminalCapabilities);

                        deviceCapabilitiesIsm550ApplIo_220207 = new IoLinkDeviceCapabilities(
                            allTerminalCapabilities: allTerminalCapabilities,
                            binarySignalPoolConsumerList: BinarySignalPoolConsumerList_220207,
                            selectionValuesForBinaryInputMapping: selectionValuesForBinaryInputMapping,
                            analogSignalPoolConsumerList: AnalogSignalPoolConsumerList_220207,
                            analogSignalSelectionDisplayParameterList: AnalogSignalSelectionDisplayParameter_220207,
                            selectionValuesForAnalogInputMapping: selectionValuesForAnalogInputMapping,
                            maximumCountOfDigitalInputs: CountOfObjectsPerBinaryInputSignal_220207,
                            maximumCountOfDigitalOutputs: CountOfObjectsPerBinaryOutputSignal_220207,
                            maximumCountOfAnalogInputs: CountOfObjectsPerAnalogInputSignal_220207,
                            maximumCountOfAnalogOutputs: CountOfObjectsPerAnalogOutputSignal_220207,
                            supportsFloat32: false,
                            parameterBag: ParameterBag_220207,
                            parameterAddressSyncRequestNow: new IndexId(9376, 10),
                            analogInputTerminalSignalConsumer: null);
                    }

                    // Newer firmware gets the Float32 variant. The block above guarantees the
                    // _220207 object exists before it is copied.
                    if (descriptionIdentity.Version >= IoLinkFunctionStrategy.Ism550ApplIoWithInputFloatSupportFirmwareVersion)
                    {
                        if (deviceCapabilitiesIsm550ApplIo_240214 == null)
                        {
                            // Copies the base object, then flags Float32 on the copy's terminal
                            // inputs; the base object is still returned for older firmware.
                            deviceCapabilitiesIsm550ApplIo_240214 = new IoLinkDeviceCapabilities(deviceCapabilitiesIsm550ApplIo_220207);
                            SetFloat32Support(deviceCapabilitiesIsm550ApplIo_240214);
                        }

                        capabilities = deviceCapabilitiesIsm550ApplIo_240214;
                    }
                    else
                    {
                        capabilities = deviceCapabilitiesIsm550ApplIo_220207;
                    }
                }
                else if (IoLinkFunctionStrategy.Ism650ApplIoEncodedTypeRegex.IsMatch(descriptionIdentity.EncodedType)
                    && descriptionIdentity.Version >= IoLinkFunctionStrategy.Ism650ApplIoMinimumFirmwareVersion)
                {
                    // Same build as the Ism550 ApplIo branch, with its own cache fields and the
                    // Ism650 version thresholds.
                    if (deviceCapabilitiesIsm650ApplIo_220207 == null)
                    {
                        InitializeIndexIdLists_220207();

                        var allTerminalCapabilities = InitializeTerminalCapabilities_ApplIo_220207(4);

                        IDictionary<int, IndexId> selectionValuesForBinaryInputMapping = GetSelectionValuesForBinaryInputMapping(allTerminalCapabilities);
                        IDictionary<int, IndexId> selectionValuesForAnalogInputMapping = GetSelectionValuesForAnalogInputMapping(allTerminalCapabilities);

                        deviceCapabilitiesIsm650ApplIo_220207 = new IoLinkDeviceCapabilities(
                            allTerminalCapabilities: allTerminalCapabilities,
                            binarySignalPoolConsumerList: BinarySignalPoolConsumerList_220207,
                            selectionValuesForBinaryInputMapping: selectionValuesForBinaryInputMapping,
                            analogSignalPoolConsumerList: AnalogSignalPoolConsumerList_220207,
                            analogSignalSelectionDisplayParameterList: AnalogSignalSelectionDisplayParameter_220207,
                            selectionValuesForAnalogInputMapping: selectionValuesForAnalogInputMapping,
                            maximumCountOfDigitalInputs: CountOfObjectsPerBinaryInputSignal_220207,
                            maximumCountOfDigitalOutputs: CountOfObjectsPerBinaryOutputSignal_220207,
                            maximumCountOfAnalogInputs: CountOfObjectsPerAnalogInputSignal_220207,
                            maximumCountOfAnalogOutputs: CountOfObjectsPerAnalogOutputSignal_220207,
                            supportsFloat32: false,
                            parameterBag: ParameterBag_220207,
                            parameterAddressSyncRequestNow: new IndexId(9376, 10),
                            analogInputTerminalSignalConsumer: null);
                    }

                    // Ism650 firmware at or above its Float32 threshold gets the copied variant;
                    // older firmware gets the base object.
                    if (descriptionIdentity.Version >= IoLinkFunctionStrategy.Ism650ApplIoWithInputFloatSupportFirmwareVersion)
                    {
                        if (deviceCapabilitiesIsm650ApplIo_240214 == null)
                        {
                            deviceCapabilitiesIsm650ApplIo_240214 = new IoLinkDeviceCapabilities(deviceCapabilitiesIsm650ApplIo_220207);
                            SetFloat32Support(deviceCapabilitiesIsm650ApplIo_240214);
                        }

                        capabilities = deviceCapabilitiesIsm650ApplIo_240214;
                    }
                    else
                    {
                        capabilities = deviceCapabilitiesIsm650ApplIo_220207;
                    }
                }
                else if (IoLinkFunctionStrategy.Ism550ExtIoEncodedTypeRegex.IsMatch(descriptionIdentity.EncodedType)
                    && descriptionIdentity.Version >= IoLinkFunctionStrategy.Ism550ExtIoMinimumFirmwareVersion)
                {
                    // ExtIo builds four terminals with empty block lists, so both selection maps
                    // are empty. It adds the 30-entry parameter bag and the per-terminal analog
                    // consumer map.
                    if (deviceCapabilitiesIsm550ExtIo_250904 == null)
                    {
                        InitializeIndexIdLists_220207();

                        var allTerminalCapabilities = InitializeTerminalCapabilities_ExtIo_250904(4);

                        IDictionary<int, IndexId> selectionValuesForBinaryInputMapping = GetSelectionValuesForBinaryInputMapping(allTerminalCapabilities);
                        IDictionary<int, IndexId> selectionValuesForAnalogInputMapping = GetSelectionValuesForAnalogInputMapping(allTerminalCapabilities);

                        deviceCapabilitiesIsm550ExtIo_250904 = new IoLinkDeviceCapabilities(
                            allTerminalCapabilities: allTerminalCapabilities,
                            binarySignalPoolConsumerList: BinarySignalPoolConsumerList_220207,
                            selectionValuesForBinaryInputMapping: selectionValuesForBinaryInputMapping,
                            analogSignalPoolConsumerList: AnalogSignalPoolConsumerList_220207,
                            analogSignalSelectionDisplayParameterList: AnalogSignalSelectionDisplayParameter_220207,
                            selectionValuesForAnalogInputMapping: selectionValuesForAnalogInputMapping,
                            maximumCountOfDigitalInputs: CountOfObjectsPerBinaryInputSignal_220207,
                            maximumCountOfDigitalOutputs: CountOfObjectsPerBinaryOutputSignal_220207,
                            maximumCountOfAnalogInputs: CountOfObjectsPerAnalogInputSignal_220207,
                            maximumCountOfAnalogOutputs: CountOfObjectsPerAnalogOutputSignal_220207,
                            supportsFloat32: false,
                            parameterBag: GetParameterBag_ExtIo,
                            parameterAddressSyncRequestNow: new IndexId(9376, 10),
                            analogInputTerminalSignalConsumer: GetAnalogInputTerminalSignalConsumerExtendedIo());
                        // The constructor received supportsFloat32 false, and this call then sets
                        // Float32Support on every terminal input found as InputCapabilities. ExtIo
                        // has no separate base variant without it.
                        SetFloat32Support(deviceCapabilitiesIsm550ExtIo_250904);
                    }

                    capabilities = deviceCapabilitiesIsm550ExtIo_250904;
                }
                else if (IoLinkFunctionStrategy.Ism650ExtIoEncodedTypeRegex.IsMatch(descriptionIdentity.EncodedType)
                    && descriptionIdentity.Version >= IoLinkFunctionStrategy.Ism650ExtIoMinimumFirmwareVersion)
                {
                    // Ism650 ExtIo mirrors the Ism550 ExtIo build and shares
                    // TerminalCapabilities_ExtIo_250904 with it.
                    if (deviceCapabilitiesIsm650ExtIo_250904 == null)
                    {
                        InitializeIndexIdLists_220207();

                        var allTerminalCapabilities = InitializeTerminalCapabilities_ExtIo_250904(4);

                        IDictionary<int, IndexId> selectionValuesForBinaryInputMapping = GetSelectionValuesForBinaryInputMapping(allTerminalCapabilities);
                        IDictionary<int, IndexId> selectionValuesForAnalogInputMapping = GetSelectionValuesForAnalogInputMapping(allTerminalCapabilities);

                        deviceCapabilitiesIsm650ExtIo_250904 = new IoLinkDeviceCapabilities(
                            allTerminalCapabilities: allTerminalCapabilities,
                            binarySignalPoolConsumerList: BinarySignalPoolConsumerList_220207,
                            selectionValuesForBinaryInputMapping: selectionValuesForBinaryInputMapping,
                            analogSignalPoolConsumerList: AnalogSignalPoolConsumerList_220207,
                            analogSignalSelectionDisplayParameterList: AnalogSignalSelectionDisplayParameter_220207,
                            selectionValuesForAnalogInputMapping: selectionValuesForAnalogInputMapping,
                            maximumCountOfDigitalInputs: CountOfObjectsPerBinaryInputSignal_220207,
                            maximumCountOfDigitalOutputs: CountOfObjectsPerBinaryOutputSignal_220207,
                            maximumCountOfAnalogInputs: CountOfObjectsPerAnalogInputSignal_220207,
                            maximumCountOfAnalogOutputs: CountOfObjectsPerAnalogOutputSignal_220207,
                            supportsFloat32: false,
                            parameterBag: GetParameterBag_ExtIo,
                            parameterAddressSyncRequestNow: new IndexId(9376, 10),
                            analogInputTerminalSignalConsumer: GetAnalogInputTerminalSignalConsumerExtendedIo());
                        SetFloat32Support(deviceCapabilitiesIsm650ExtIo_250904);
                    }

                    capabilities = deviceCapabilitiesIsm650ExtIo_250904;
                }
            }
            catch
            {
                // ignore
            }

            // Still null when no branch matched or when the try block threw.
            return capabilities;
        }

        /// <summary>
        /// Builds a new map on each call with entries for terminals 1 and 2 only. Each maps eleven
        /// analog consumer addresses to an integer, and every value for terminal 2 is one higher
        /// than for terminal 1. For example, 2639Sub2 maps to 3 on terminal 1 and to 4 on terminal
        /// 2.
        /// </summary>
        private static IDictionary<int, IDictionary<IndexId, int>> GetAnalogInputTerminalSignalConsumerExtendedIo()
        {
            var analogInputTerminalSignalConsumer = new Dictionary<int, IDictionary<IndexId, int>>();

            var terminal1 = new Dictionary<IndexId, int>
            {
                { AnalogConsumerAddress2639Sub2, 3 },
                { AnalogConsumerAddress2661Sub4, 3 },
                { AnalogConsumerAddress2661Sub5, 3 },
                { AnalogConsumerAddress2860Subx, 2 },
                { AnalogConsumerAddress2946Sub3, 2 },
                { AnalogConsumerAddress2946Sub4, 2 },
                { AnalogConsumerAddress2949Sub1, 2 },
                { AnalogConsumerAddress2949Sub2, 2 },
                { AnalogConsumerAddress2B13Sub2, 1 },
                { AnalogConsumerAddress4020Sub2, 1 },
                { AnalogConsumerAddress4020Sub4, 2 },
            };
            analogInputTerminalSignalConsumer.Add(1, terminal1);

            var terminal2 = new Dictionary<IndexId, int>
            {
                { AnalogConsumerAddress2639Sub2, 4 },
                { AnalogConsumerAddress2661Sub4, 4 },
                { AnalogConsumerAddress2661Sub5, 4 },
                { AnalogConsumerAddress2860Subx, 3 },
                { AnalogConsumerAddress2946Sub3, 3 },
                { AnalogConsumerAddress2946Sub4, 3 },
                { AnalogConsumerAddress2949Sub1, 3 },
                { AnalogConsumerAddress2949Sub2, 3 },
                { AnalogConsumerAddress2B13Sub2, 2 },
                { AnalogConsumerAddress4020Sub2, 2 },
                { AnalogConsumerAddress4020Sub4, 3 },
            };
            analogInputTerminalSignalConsumer.Add(2, terminal2);

            return analogInputTerminalSignalConsumer;
        }

        /// <summary>
        /// Walks terminal numbers 1 through CountOfTerminals and asks the capabilities object for
        /// each one. Terminals that are not IoLinkTerminalCapabilities, or whose Input is not
        /// InputCapabilities, are skipped silently. It sets the flag to true and never clears it.
        /// </summary>
        private static void SetFloat32Support(IDeviceCapabilities deviceCapabilities)
        {
            for (int terminalNumber = 1; terminalNumber <= deviceCapabilities.CountOfTerminals; terminalNumber++)
            {
                if (deviceCapabilities.GetTerminalCapabilities(terminalNumber) is IoLinkTerminalCapabilities current
                    && current.Input is InputCapabilities inputCapabilities)
                {
                    inputCapabilities.Float32Support = true;
                }
            }
        }

        /// <summary>
        /// Maps a selection value to the input address of each binary block. Values are numbered
        /// consecutively from 0xE0 across terminals in block order, and each terminal takes a range
        /// as wide as its own block count.
        /// </summary>
        private static IDictionary<int, IndexId> GetSelectionValuesForBinaryInputMapping(IDictionary<int, ITerminalCapabilities> allTerminalCapabilities)
        {
            var selectionValuesForBinaryInputMapping = new Dictionary<int, IndexId>();

            foreach (int terminalNumber in allTerminalCapabilities.Keys)
            {
                var terminalCapability = allTerminalCapabilities[terminalNumber];

                // A null terminal entry adds no keys. A null block is skipped but still uses up
                // its number, so later blocks keep their positions.
                if (terminalCapability != null)
                {
                    // Worked example with 8 blocks per terminal: terminal 3, block index 5 gives
                    // 0xE0 + 2*8 + 5 = 0xF5 (245). This equals the
                    // processDataInAddressWoTerminalOffset that the ApplIo input builder computes
                    // for the same block.
                    int terminalDispatcherBase = 0xE0 + ((terminalNumber - 1) * terminalCapability.Input.BinarySignalBlockList.Count);

                    for (int blockIndex = 0; blockIndex < terminalCapability.Input.BinarySignalBlockList.Count; blockIndex++)
                    {
                        var block = terminalCapability.Input.BinarySignalBlockList[blockIndex];

                        if (block != null)
                        {
                            // Dictionary.Add throws on a repeated key. That can happen if
                            // terminals have different block counts and their ranges overlap, and
                            // GetDeviceCapabilities then returns null.
                            selectionValuesForBinaryInputMapping.Add(terminalDispatcherBase + blockIndex, block.InputValueAddress);
                        }
                    }
                }
            }

            return selectionValuesForBinaryInputMapping;
        }

        /// <summary>
        /// Same scheme as the binary mapping, but for analog blocks starting at 0xD2.
        /// </summary>
        private static IDictionary<int, IndexId> GetSelectionValuesForAnalogInputMapping(IDictionary<int, ITerminalCapabilities> allTerminalCapabilities)
        {
            var selectionValuesForAnalogInputMapping = new Dictionary<int, IndexId>();

            foreach (int terminalNumber in allTerminalCapabilities.Keys)
            {
                var terminalCapability = allTerminalCapabilities[terminalNumber];

                if (terminalCapability != null)
                {
                    // Worked example with 2 blocks per terminal: terminal 4, block index 1 gives
                    // 0xD2 + 3*2 + 1 = 0xD9 (217). Terminals 1 to 4 therefore cover 0xD2 to 0xD9.
                    int terminalDispatcherBase = 0xD2 + ((terminalNumber - 1) * terminalCapability.Input.AnalogSignalBlockList.Count);

                    for (int blockIndex = 0; blockIndex < terminalCapability.Input.AnalogSignalBlockList.Count; blockIndex++)
                    {
                        var block = terminalCapability.Input.AnalogSignalBlockList[blockIndex];

                        if (block != null)
                        {
                            selectionValuesForAnalogInputMapping.Add(terminalDispatcherBase + blockIndex, block.InputValueAddress);
                        }
                    }
                }
            }

            return selectionValuesForAnalogInputMapping;
        }

        /// <summary>
        /// Idempotent: each list is created only while its field is null, so repeated calls from
        /// every branch keep the first instances.
        /// </summary>
        private static void InitializeIndexIdLists_220207()
        {
            if (BinarySignalPoolConsumerList_220207 == null)
            {
                // BinaryConsumerAddress2630Subx comes first, followed by the 32 entries of index
                // 9780 in their declared order.
                BinarySignalPoolConsumerList_220207 = new List<IndexId>{BinaryConsumerAddress2630Subx};
                BinarySignalPoolConsumerList_220207.AddRange(BinaryConsumerAddresses2634Sub10To25);
            }

            if (AnalogSignalPoolConsumerList_220207 == null)
            {
                AnalogSignalPoolConsumerList_220207 = new List<IndexId>
                {
                    AnalogConsumerAddress2644Sub3,
                    AnalogConsumerAddress2645Sub3,
                    AnalogConsumerAddress2661Sub4,
                    AnalogConsumerAddress2661Sub5,
                    AnalogConsumerAddress2860Subx,
                    AnalogConsumerAddress2946Sub3,
                    AnalogConsumerAddress2946Sub4,
                    AnalogConsumerAddress2949Sub1,
                    AnalogConsumerAddress2949Sub2,
                    AnalogConsumerAddress2B13Sub2,
                    AnalogConsumerAddress4020Sub2,
                    AnalogConsumerAddress4020Sub4
                };
            }

            if (AnalogSignalSelectionDisplayParameter_220207 == null)
            {
                AnalogSignalSelectionDisplayParameter_220207 = new List<IndexId>
                {
                    AnalogSignalSelectionDisplay282BSub2
                };
            }
        }

        #region ApplIo_220207

        /// <summary>
        /// Returns a new dictionary on each call, filled with cached terminal objects. Only
        /// terminal numbers not yet in the cache are built. Both ApplIo device objects therefore
        /// hold the same terminal instances while owning separate dictionaries.
        /// </summary>
        private static IDictionary<int, ITerminalCapabilities> InitializeTerminalCapabilities_ApplIo_220207(int countOfTerminals)
        {
            if (TerminalCapabilities_ApplIo_220207 == null)
            {
                TerminalCapabilities_ApplIo_220207 = new Dictionary<int, ITerminalCapabilities>();
            }

            var allTerminalCapabilities = new Dictionary<int, ITerminalCapabilities>();

            for (int terminalNumber = 1; terminalNumber <= countOfTerminals; terminalNumber++)
            {
                if (!TerminalCapabilities_ApplIo_220207.ContainsKey(terminalNumber))
                {
                    var terminalCapability = GetTerminalCapabilities_ApplIo_220207(terminalNumber);
                    TerminalCapabilities_ApplIo_220207.Add(terminalNumber, terminalCapability);
                }

                // Reads from the cache rather than using a freshly built object, so a terminal
                // built on an earlier call is reused as is.
                allTerminalCapabilities.Add(terminalNumber, TerminalCapabilities_ApplIo_220207[terminalNumber]);
            }

            return allTerminalCapabilities;
        }

        /// <summary>
        /// Every per-terminal diagnostic address lives in index 9376 + terminalNumber (9377 to 9380
        /// for terminals 1 to 4). The terminal mapping uses subindex 9 + terminalNumber of index
        /// 9776, so terminal 1 maps to 10 and terminal 4 to 13. The sync-request address passed by
        /// the device branches is index 9376 itself, subindex 10.
        /// </summary>
        private static IoLinkTerminalCapabilities GetTerminalCapabilities_ApplIo_220207(int terminalNumber)
        {
            var input = GetInputCapabilities_ApplIo_220207(terminalNumber);
            var output = GetOutputCapabilities_ApplIo_220207(terminalNumber);

            return new IoLinkTerminalCapabilities(
                number: terminalNumber,
                terminalMappingAddress: new IndexId(9776, 10 + terminalNumber - 1),
                pdInStatusAddress: 9376 + terminalNumber,
                input: input,
                output: output,
                pdCycleWrite: new IndexId(9376 + terminalNumber, 1),
                pdCycleRead: new IndexId(9376 + terminalNumber, 2),
                cycleCount: new IndexId(9376 + terminalNumber, 11),
                errorCountMismatch: new IndexId(9376 + terminalNumber, 12),
                errorCountSetChangeCoid: new IndexId(9376 + terminalNumber, 13),
                errorCountStackAborts: new IndexId(9376 + terminalNumber, 21),
                validDataCount: new IndexId(9376 + terminalNumber, 14),
                errorCount: new IndexId(9376 + terminalNumber, 15),
                errorLastCode: new IndexId(9376 + terminalNumber, 16),
                errorLastMspSubException: new IndexId(9376 + terminalNumber, 47),
                errorLastDetails: new IndexId(9376 + terminalNumber, 48),
                manufacturerId: new IndexId(9376 + terminalNumber, 6));
        }

        /// <summary>
        /// Input side of one ApplIo terminal: 16 asynchronous process-data-in subindices, 8 binary
        /// signal blocks in index 9808 and 2 analog blocks in index 9810.
        /// </summary>
        private static InputCapabilities GetInputCapabilities_ApplIo_220207(int terminalNumber)
        {
            var asynchronousPdIn = new List<IndexId>(16);

            for (int subindex = 1; subindex <= 16; subindex++)
            {
                // Input and output records interleave per terminal: terminal 1 uses 9424 for input
                // and 9425 for output, terminal 2 uses 9426 and 9427.
                asynchronousPdIn.Add(new IndexId(9424 + (terminalNumber - 1) * 2, subindex));
            }

            // signalPoolDispatcherAddresses are configured from 0xE0 (ConnectorPins)
            var digitalInputSignalBlocks = new List<InputSignalBlock>(8);
            for (int i = 1; i <= 8; i++)
            {
                // Blocks are laid out in terminal order, 8 per terminal, with a stride of 2
                // subindices. Terminal 2, block 3 gives ((1*8) + 2) * 2 = 20; terminal 1, block 1
                // gives 0.
                int offsetInParameterSubindex = ((terminalNumber - 1) * 8 + (i - 1)) * 2;
                // Same numbering as GetSelectionValuesForBinaryInputMapping uses, so the selection
                // key of a block equals this value. For terminal 2, block 3 that is 0xE0 + 8 + 2 =
                // 0xEA.
                int processDataInAddressWoTerminalOffset = 0xE0 + ((terminalNumber - 1) * 8 + (i - 1));
                // The block's base subindex goes in the fifteenth argument, offset + 1 goes in the
                // fourth and tenth, and offset + 2 goes in the third. The trailing 2 equals the
                // stride used for the offset.
                var inputSignalBlock = new InputSignalBlock(
                    i,
                    Iodd.ApplicationConfiguration.SignalPoolType.Binary,
                    new IndexId(9808, offsetInParameterSubindex + 2),
                    new IndexId(9808, offsetInParameterSubindex + 1),
                    null,
                    null,
                    null,
                    null,
                    null,
                    new IndexId(9808, offsetInParameterSubindex + 1),
                    null,
                    null,
                    null,
                    null,
                    new IndexId(9808, offsetInParameterSubindex),
                    null,
                    2,
                    processDataInAddressWoTerminalOffset);

                digitalInputSignalBlocks.Add(inputSignalBlock);
            }

            // signalPoolDispatcherAddresses are configured from 0xD2 (ContactPins)
            var analogInputSignalBlocks = new List<InputSignalBlock>(2);
            for (int i = 1; i <= 2; i++)
            {
                // Stride of 15 per analog block, 2 blocks per terminal. Terminal 3, block 1 gives
                // (2*2 + 0) * 15 = 60, and its arguments use subindices 60 to 75.
                int offsetInParameterSubindex = ((terminalNumber - 1) * 2 + (i - 1)) * 15;
                int processDataInAddressWoTerminalOffset = 0xD2 + ((terminalNumber - 1) * 2 + (i - 1));
                // Offset + 15 is passed both as the sixteenth argument and as ActivationAddress.
                // Writing 1 there activates the block and 0 deactivates it, according to the
                // values set below.
                var inputSignalBlock = new InputSignalBlock(
                    i,
                    Iodd.ApplicationConfiguration.SignalPoolType.Analog,
                    null,
                    new IndexId(9810, offsetInParameterSubindex + 2),
                    new IndexId(9810, offsetInParameterSubindex + 5),
                    new IndexId(9810, offsetInParameterSubindex + 6),
                    new IndexId(9810, offsetInParameterSubindex + 7),
                    new IndexId(9810, offsetInParameterSubindex + 8),
                    new IndexId(9810, offsetInParameterSubindex + 3),
                    new IndexId(9810, offsetInParameterSubindex + 4),
                    new IndexId(9810, offsetInParameterSubindex + 9),
                    new IndexId(9810, offsetInParameterSubindex + 10),
                    new IndexId(9810, offsetInParameterSubindex + 11),
                    new IndexId(9810, offsetInParameterSubindex + 12),
                    new IndexId(9810, offsetInParameterSubindex),
                    new IndexId(9810, offsetInParameterSubindex + 15),
                    15,
                    processDataInAddressWoTerminalOffset)
                {
                    ActivationAddress = new IndexId(9810, offsetInParameterSubindex + 15),
                    DeactivationValue = 0,
                    ActivationValue = 1
                };

                analogInputSignalBlocks.Add(inputSignalBlock);
            }

            // The base address uses subindex 0 of the same per-terminal input index as the 16
            // asynchronous entries.
            return new InputCapabilities(
                new IndexId(9424 + (terminalNumber - 1) * 2, 0),
                asynchronousPdIn,
                digitalInputSignalBlocks,
                analogInputSignalBlocks);
        }

        /// <summary>
        /// Output side of one ApplIo terminal: 16 asynchronous process-data-out subindices of index
        /// 9425 + 2*(terminal-1), 8 binary blocks in index 9809 and 2 analog blocks in index 9811.
        /// </summary>
        private static OutputCapabilities GetOutputCapabilities_ApplIo_220207(int terminalNumber)
        {
            var asynchronousPdOut = new List<IndexId>(16);

            for (int subindex = 1; subindex <= 16; subindex++)
            {
                asynchronousPdOut.Add(new IndexId(9425 + (terminalNumber - 1) * 2, subindex));
            }

            var digitalOutputSignalBlocks = new List<OutputSignalBlock>(8);
            for (int i = 1; i <= 8; i++)
            {
                // Binary output blocks use a stride of 4. Terminal 1, block 2 gives 4, and
                // terminal 4, block 8 gives (3*8 + 7) * 4 = 124. The trailing constructor argument
                // 4 matches this stride.
                int offsetInParameterSubindex = ((terminalNumber - 1) * 8 + (i - 1)) * 4;
                var outputSignalBlock = new OutputSignalBlock(
                    i,
                    Iodd.ApplicationConfiguration.SignalPoolType.Binary,
                    new IndexId(9809, offsetInParameterSubindex + 3),
                    null,
                    new IndexId(9809, offsetInParameterSubindex + 2),
                    new IndexId(9809, offsetInParameterSubindex + 1),
                    null,
                    null,
                    null,
                    null,
                    new IndexId(9809, offsetInParameterSubindex + 1),
                    null,
                    null,
                    null,
                    null,
                    new IndexId(9809, offsetInParameterSubindex),
                    null,
                    4);

                digitalOutputSignalBlocks.Add(outputSignalBlock);
            }

            var analogOutputSignalBlocks = new List<OutputSignalBlock>(2);
            for (int i = 1; i <= 2; i++)
            {
                int offsetInParameterSubindex = ((terminalNumber - 1) * 2 + (i - 1)) * 15;
                // Analog output blocks follow the analog input layout, stride 15 and 2 blocks per
                // terminal, in index 9811. Offset + 15 is the activation address here too. Unlike
                // the input blocks, these constructors take no process-data dispatcher value.
                var outputSignalBlock = new OutputSignalBlock(
                    i,
                    Iodd.ApplicationConfiguration.SignalPoolType.Analog,
                    null,
                    new IndexId(9811, offsetInParameterSubindex + 1),
                    null,
                    new IndexId(9811, offsetInParameterSubindex + 2),
                    new IndexId(9811, offsetInParameterSubindex + 5),
                    new IndexId(9811, offsetInParameterSubindex + 6),
                    new IndexId(9811, offsetInParameterSubindex + 7),
                    new IndexId(9811, offsetInParameterSubindex + 8),
                    new IndexId(9811, offsetInParameterSubindex + 4),
                    new IndexId(9811, offsetInParameterSubindex + 9),
                    new IndexId(9811, offsetInParameterSubindex + 10),
                    new IndexId(9811, offsetInParameterSubindex + 11),
                    new IndexId(9811, offsetInParameterSubindex + 12),
                    new IndexId(9811, offsetInParameterSubindex),
                    new IndexId(9811, offsetInParameterSubindex + 15),
                    15)
                {
                    ActivationAddress = new IndexId(9811, offsetInParameterSubindex + 15),
                    DeactivationValue = 0,
                    ActivationValue = 1
                };

                analogOutputSignalBlocks.Add(outputSignalBlock);
            }

            return new OutputCapabilities(
                new IndexId(9425 + (terminalNumber - 1) * 2, 0),
                asynchronousPdOut,
                digitalOutputSignalBlocks,
                analogOutputSignalBlocks);
        }
        #endregion ApplIo_220207

        #region StdIo_220207
        /// <summary>
        /// Same caching pattern as the ApplIo initializer, backed by
        /// TerminalCapabilities_StdIo_220207; only the Ism550 StdIo branch calls it.
        /// </summary>
        private static IDictionary<int, ITerminalCapabilities> InitializeTerminalCapabilities_StdIo_220207(int countOfTerminals)
        {
            if (TerminalCapabilities_StdIo_220207 == null)
            {
                TerminalCapabilities_StdIo_220207 = new Dictionary<int, ITerminalCapabilities>();
            }

            var allTerminalCapabilities = new Dictionary<int, ITerminalCapabilities>();

            for (int terminalNumber = 1; terminalNumber <= countOfTerminals; terminalNumber++)
            {
                if (!TerminalCapabilities_StdIo_220207.ContainsKey(terminalNumber))
                {
                    var terminalCapability = GetTerminalCapabilities_StdIo_220207(terminalNumber);
                    TerminalCapabilities_StdIo_220207.Add(terminalNumber, terminalCapability);
                }

                allTerminalCapabilities.Add(terminalNumber, TerminalCapabilities_StdIo_220207[terminalNumber]);
            }

            return allTerminalCapabilities;
        }

        /// <summary>
        /// StdIo terminals set only their number and mapping address (subindex 9 + terminalNumber
        /// of index 9776). Their input and output are empty, pdInStatusAddress is 0, and every
        /// diagnostic address is null.
        /// </summary>
        private static IoLinkTerminalCapabilities GetTerminalCapabilities_StdIo_220207(int terminalNumber)
        {
            // Empty lists rather than null keep the .Count reads in the selection-map builders
            // working; they simply add no keys.
            var input = new InputCapabilities(null, new List<IndexId>(), new List<InputSignalBlock>(), new List<InputSignalBlock>());
            var output = new OutputCapabilities(null, new List<IndexId>(), new List<OutputSignalBlock>(), new List<OutputSignalBlock>());

            return new IoLinkTerminalCapabilities(
                number: terminalNumber,
                terminalMappingAddress: new IndexId(9776, 10 + terminalNumber - 1),
                pdInStatusAddress: 0,
                input: input,
                output: output,
                pdCycleWrite: null,
                pdCycleRead: null,
                cycleCount: null,
                errorCountMismatch: null,
                errorCountSetChangeCoid: null,
                errorCountStackAborts: null,
                validDataCount: null,
                errorCount: null,
                errorLastCode: null,
                errorLastMspSubException: null,
                errorLastDetails: null,
                manufacturerId: null);
        }
        #endregion StdIo_220207

        #region ExtIo_250904
        /// <summary>
        /// Same caching pattern again, backed by TerminalCapabilities_ExtIo_250904 and shared by
        /// the Ism550 and Ism650 ExtIo branches.
        /// </summary>
        private static IDictionary<int, ITerminalCapabilities> InitializeTerminalCapabilities_ExtIo_250904(int countOfTerminals)
        {
            if (TerminalCapabilities_ExtIo_250904 == null)
            {
                TerminalCapabilities_ExtIo_250904 = new Dictionary<int, ITerminalCapabilities>();
            }

            var allTerminalCapabilities = new Dictionary<int, ITerminalCapabilities>();

            for (int terminalNumber = 1; terminalNumber <= countOfTerminals; terminalNumber++)
            {
                if (!TerminalCapabilities_ExtIo_250904.ContainsKey(terminalNumber))
                {
                    var terminalCapability = GetTerminalCapabilities_ExtIo_250904(terminalNumber);
                    TerminalCapabilities_ExtIo_250904.Add(terminalNumber, terminalCapability);
                }

                allTerminalCapabilities.Add(terminalNumber, TerminalCapabilities_ExtIo_250904[terminalNumber]);
            }

            return allTerminalCapabilities;
        }

        /// <summary>
        /// Built exactly like the StdIo terminals: only the mapping address is set, with empty
        /// input and output and null diagnostics. Its input is still an InputCapabilities, so
        /// SetFloat32Support can flag it.
        /// </summary>
        private static IoLinkTerminalCapabilities GetTerminalCapabilities_ExtIo_250904(int terminalNumber)
        {
            var input = new InputCapabilities(null, new List<IndexId>(), new List<InputSignalBlock>(), new List<InputSignalBlock>());
            var output = new OutputCapabilities(null, new List<IndexId>(), new List<OutputSignalBlock>(), new List<OutputSignalBlock>());

            return new IoLinkTerminalCapabilities(
                number: terminalNumber,
                terminalMappingAddress: new IndexId(9776, 10 + terminalNumber - 1),
                pdInStatusAddress: 0,
                input: input,
                output: output,
                pdCycleWrite: null,
                pdCycleRead: null,
                cycleCount: null,
                errorCountMismatch: null,
                errorCountSetChangeCoid: null,
                errorCountStackAborts: null,
                validDataCount: null,
                errorCount: null,
                errorLastCode: null,
                errorLastMspSubException: null,
                errorLastDetails: null,
                manufacturerId: null);
        }
        #endregion ExtIo_250904
    }
}
