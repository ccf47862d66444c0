/*
 * Wraps a device adapter for an eight-channel oscilloscope. It turns oscillogram settings into
 * indexed device parameters and back, builds the signal source lists users choose from, and
 * spreads an uploaded data file across the configured channels. Signal sources come from three
 * places: math sources built locally on each request, device parameters supplied by the adapter,
 * and internal variables parsed from a symbol file uploaded from the device and cached once
 * loaded. WriteOscillogramSettings sends all settings in one committed parameter block;
 * UploadConfiguration reads them back, and UploadOscillogramData also reads the recorded data
 * file. Status polling decodes a bit field into OscilloscopeStates, while the sample rate and time
 * base helpers limit user choices based on the sample rate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Common;
using Lanrovel.Oscilloscope2.Tool.D9400.Device;
using Contracts = Lanrovel.Engineering.Oscilloscope.Contracts;
using Properties = Lanrovel.Oscilloscope2.Tool.i700;

namespace Lanrovel.Oscilloscope2.Tool.i700.Device
{
    /// <summary>
    /// Encapsulates access to the device adapter for a device for a i700 tool
    /// and unifies access to the device adapters for online and offline mode.
    /// </summary>
    class DeviceFacadeI700 : IDeviceFacade
    {
        /// <summary>
        /// Tool runtime that supplies the model factory, number sets, the frame adapter factory and
        /// the manufacturer view flag used throughout.
        /// </summary>
        private readonly IToolBase _toolBase;
        /// <summary>
        /// Number sets are looked up once by name in the constructor and reused for every parameter
        /// write, so each written value carries the width the device parameter expects.
        /// </summary>
        private readonly INumberSet _uint16NumberSet;
        /// <summary>
        /// Looked up under the name "INT"; used only to write the trigger delay.
        /// </summary>
        private readonly INumberSet _int16NumberSet;
        private readonly INumberSet _uint32NumberSet;
        private readonly INumberSet _byteNumberSet;
        private readonly INumberSet _sbyteNumberSet;

        /// <summary>
        /// Collection names are matched exactly in GetSignalSourceCollection, so these strings
        /// decide which of the three loading paths a request takes.
        /// </summary>
        private const string InternalVariablesCollectionName = "InternalVariables";
        private const string ParametersCollectionName = "DeviceParameters";
        private const string MathFormulasCollectionName = "Formulae";
        /// <summary>
        /// Data file read by UploadOscillogramData and checked by CheckIfOscillogramIsAvailable.
        /// </summary>
        private const string OscillogramDeviceFilename = "OszData.bin";

        /// <summary>
        /// Held weakly so the facade does not keep the device object alive; ContextObject returns
        /// null once the target has been collected.
        /// </summary>
        private WeakReference _contextObject = new WeakReference(null);
        /// <summary>
        /// Keyed by collection name. Only the internal variables collection is ever added, because
        /// every other name returns earlier in GetSignalSourceCollection.
        /// </summary>
        private readonly Dictionary<string, ISignalSourceCollection> _signalSourceCache =
            new Dictionary<string, ISignalSourceCollection>();

        /// <summary>
        /// Collection names offered in normal view, without internal variables.
        /// </summary>
        private readonly string[] _signalSourceCollectionNames1 = { ParametersCollectionName, MathFormulasCollectionName };
        /// <summary>
        /// Collection names offered in manufacturer view, with internal variables between
        /// parameters and formulas.
        /// </summary>
        private readonly string[] _signalSourceCollectionNames2 = { ParametersCollectionName, InternalVariablesCollectionName, MathFormulasCollectionName };

        /// <summary>
        /// Creates the device facade from the device object.
        /// </summary>
        /// <remarks>This constructor is used for tools which provide their own device objects.</remarks>
        /// <param name="toolBase">The tool runtime instance.</param>
        /// <param name="deviceObject">The device object used to access the device adapter.</param>
        public DeviceFacadeI700(IToolBase toolBase, object deviceObject)
        {
            // Number sets are resolved before the adapter is created, so they are ready for any
            // write the adapter triggers later.
            _toolBase = toolBase;
            _uint16NumberSet = _toolBase.GetNumberSet("UINT16");
            _int16NumberSet = _toolBase.GetNumberSet("INT");
            _uint32NumberSet = _toolBase.GetNumberSet("UINT32");
            _byteNumberSet = _toolBase.GetNumberSet("BYTE");
            _sbyteNumberSet = _toolBase.GetNumberSet("SBYTE");
            // Goes through the private setter, which wraps the object in a new weak reference.
            ContextObject = deviceObject;
            // The adapter is created once here and exposed read-only, so every later parameter
            // read, write and file transfer goes through this instance.
            DeviceAdapter = toolBase.FrameAdapterFactory.CreateDeviceAdapter(_toolBase, deviceObject);
        }

        #region IDeviceFacade property implementations

        /// <summary>
        /// Gets or sets the context object which holds the device isolation object.
        /// </summary>
        /// <value>The context object which can be transformed to a device isolation object.</value>
        public object ContextObject
        {
            get
            {
                // Checks IsAlive first so that a collected target reads as null.
                return _contextObject.IsAlive ? _contextObject.Target : null;
            }
            private set
            {
                _contextObject = new WeakReference(value);
            }
        }

        /// <summary>
        /// Gets the device adapter which gives access to the device isolation object.
        /// </summary>
        /// <value>The device adapter.</value>
        public IDeviceAdapter DeviceAdapter { get; }

        /// <summary>
        /// Cleanups device dependent resources.
        /// </summary>
        public void Cleanup()
        {
            // Only the adapter holds device resources. The cached signal source collections are
            // not cleared here.
            DeviceAdapter.Cleanup();
        }

        /// <summary>
        /// Gets the number of available channels.
        /// </summary>
        public int ChannelCount => 8;

        /// <summary>
        /// Gets the limit of the sample rate in Hz.
        /// </summary>
        public ulong MaximumSampleRate => 100000000;

        /// <summary>
        /// Gets the limit of the sample rate in Hz.
        /// </summary>
        public ulong MinimumSampleRate => 62500;

        /// <summary>
        /// Gets a <see cref="ReadOnlyCollection{UInt64}"/> of default sample rates.
        /// </summary>
        /// <value>The default sample rates.</value>
        public ReadOnlyCollection<ulong> DefaultSampleRates
        {
            get
            {
                // A new array is built on each get, so callers cannot change a shared list. The
                // entries run from 1 to 15 times 62500 Hz, so each one passes ValidateSampleRate.
                var defaultSampleRates = new ulong[]
                {
                    62500,
                    125000,
                    187500,
                    250000,
                    312500,
                    375000,
                    437500,
                    500000,
                    562500,
                    625000,
                    687500,
                    750000,
                    812500,
                    875000,
                    937500
                };

                return new ReadOnlyCollection<ulong>(defaultSampleRates);
            }
        }

        /// <summary>
        /// Gets the hint text which is shown under the sample rate textbox for correct values.
        /// </summary>
        public string SampleRateHintText => Properties.Resources.SampleRateHintText;

        /// <summary>
        /// Gets the signal source collection names.
        /// </summary>
        public IEnumerable<string> SignalSourceCollectionNames
        {
            get
            {
                // The manufacturer view flag is read on every access, so toggling it changes the
                // list immediately, including whether internal variables are offered.
                if (!_toolBase.IsManufacturerViewModeActive)
                    return _signalSourceCollectionNames1;

                return _signalSourceCollectionNames2;
            }
        }

        #endregion

        #region IDeviceFacade method implementations

        /// <summary>
        /// Gets the signal source collection by the passed collection name.
        /// </summary>
        /// <param name="name">Name of the signal source collection.</param>
        /// <param name="popUpAllowed">Is pop up of additional actions allowed. For example file selection dialogs.</param>
        /// <returns>A <see cref="ISignalSourceCollection"/> instance which represents an array of available device parameters.</returns>

        public ISignalSourceCollection GetSignalSourceCollection(string name, bool popUpAllowed)
        {
            // Math formula sources are created new on every call and are never cached. The first
            // source keeps whatever operator the factory assigns, and the next three are set to
            // addition, subtraction and multiplication.
            if (name == MathFormulasCollectionName)
            {
                var signalSources = new List<ISignalSource>();

                IMathSignalSource mathSignalSource = _toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                signalSources.Add(mathSignalSource);

                mathSignalSource = _toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                mathSignalSource.Operator = MathOperator.Addition;
                signalSources.Add(mathSignalSource);

                mathSignalSource = _toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                mathSignalSource.Operator = MathOperator.Subtraction;
                signalSources.Add(mathSignalSource);

                mathSignalSource = _toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                mathSignalSource.Operator = MathOperator.Multiplication;
                signalSources.Add(mathSignalSource);

                return _toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(name, signalSources);
            }

            // Parameters, and internal variables outside manufacturer view, are served directly by
            // the adapter. Only internal variables in manufacturer view fall through to the cached
            // symbol file path below.
            if (name != InternalVariablesCollectionName || !_toolBase.IsManufacturerViewModeActive)
                return DeviceAdapter.GetSignalSourceCollection((name));

            // A cache hit skips the file transfer entirely; RemoveSignalSourceFromCache forces the
            // next call to reload.
            if (_signalSourceCache.Keys.Contains(name))
                return _signalSourceCache[name];

            // Without an open connection no upload is attempted and null is returned. Nothing is
            // cached, so a later call retries.
            if (DeviceAdapter.ConnectionState != Contracts.Adapter.ConnectionState.Open)
                return null;

            try
            {
                // The symbol file is uploaded compressed, unpacked by LzwReader, and parsed by
                // LoadVariables before being stored under the requested name.
                byte[] symbolFileContent = LzwReader.Unzip(DeviceAdapter.UploadFile("OszSym.zip"));
                _signalSourceCache.Add(name, LoadVariables(name, symbolFileContent));

                return _signalSourceCache[name];
            }
            catch (CommunicationException)
            {
                // Communication failures return null without caching. Any other exception
                // propagates to the caller.
                return null;
            }
        }

        /// <summary>
        /// Gets the signal source collection by the passed collection name.
        /// </summary>
        /// <param name="name">Name of the signal source collection.</param>
        /// <returns>A <c>ISignalSourceCollection</c> instance which represents an array of available device parameters.</returns>
        public ISignalSourceCollection GetSignalSourceCollection(string name)
        {
            // Overload that allows pop-ups; this facade's own lookup never opens any.
            return GetSignalSourceCollection(name, true);
        }

        /// <summary>Gets all signal source collections.</summary>
        /// <returns>A collection of signal source collections.</returns>
        public ReadOnlyCollection<ISignalSourceCollection> GetAllSignalSourceCollections()
        {
            // Includes the virtual math sources by default.
            return GetAllSignalSourceCollections(true);
        }

        /// <summary>Gets all signal source collections.</summary>
        /// <param name="includeVirtualSignalSources">if set to <see langword="true"/> virtual signal sources will be included in the collection getting from the device.</param>
        /// <returns>A collection of signal source collections.</returns>
        public ReadOnlyCollection<ISignalSourceCollection> GetAllSignalSourceCollections(bool includeVirtualSignalSources)
        {
            // Names and collections are taken through the tool's current DeviceFacade rather than
            // directly from this instance, so the list follows the tool's active view mode.
            var signalSourcesCollections = new List<ISignalSourceCollection>();
            foreach (string collectionName in _toolBase.DeviceFacade.SignalSourceCollectionNames)
            {
                try
                {
                    ISignalSourceCollection signalSourcesCollection = _toolBase.DeviceFacade.GetSignalSourceCollection(collectionName);
                    // Skips the formula collection by name when virtual sources are not wanted.
                    if (!includeVirtualSignalSources && signalSourcesCollection.Name == MathFormulasCollectionName)
                        continue;

                    // Empty collections are left out of the result.
                    if (signalSourcesCollection.Any())
                        signalSourcesCollections.Add(signalSourcesCollection);
                }
                catch (Exception exception)
                {
                    // A failure while loading one collection is reported quietly and the loop
                    // moves on to the next name, so one bad collection does not hide the others.
                    _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                        .ShowQuietError(Properties.Resources.ErrorWhileLoadingSignalSourceDefinitions, exception);
                }
            }
            return signalSourcesCollections.AsReadOnly();
        }

        /// <summary>Removes a signal source collection from the internal cache for selected signal sources.</summary>
        /// <param name="name">The name of the collection.</param>
        public void RemoveSignalSourceFromCache(string name)
        {
            // Removing an absent name does nothing, so calling this repeatedly is harmless.
            if (_signalSourceCache.Keys.Contains(name))
                _signalSourceCache.Remove(name);
        }

        /// <summary>Gets a value indicating whether tool supports loading of external signal source files.</summary>
        /// <value><see langword="true"/> if tool supports loading of external signal source files; otherwise, <see langword="false"/>.</value>
        public bool IsExternalSignalSourceFileLoadSupported => false;

        #endregion

        /// <summary>Loads the variables from an xml stream.</summary>
        /// <param name="listName">Name of the variable collection.</param>
        /// <param name="symbolFileContent">The symbol file content.</param>
        /// <returns>A signal source collection list with variables.</returns>
        private ISignalSourceCollection LoadVariables(string listName, byte[] symbolFileContent)
        {
            // Parses the symbol XML into scalable variable sources. Each Var element is handled on
            // its own, so a malformed element is reported and skipped while the rest still load.
            var variables = new List<ISignalSource>();
            var variableDocument = new XmlDocument();
            // With no resolver, external entities and DTDs referenced by the uploaded file are not
            // fetched.
            variableDocument.XmlResolver = null;
            using (var stream = new MemoryStream(symbolFileContent))
            {
                variableDocument.Load(stream);
            }
            if (variableDocument == null)
                throw new FileNotFoundException("Variables description content not found.");

            // Matches Var elements that are children of any SymbolVarList element, wherever it
            // sits in the document.
            XmlNodeList variableNodes = variableDocument.SelectNodes("//SymbolVarList/Var");
            if (variableNodes == null)
                return
                    _toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(listName,
                                                                                                 variables);

            // Example element: Var with Offset "4096", Type "uint16" and a Text child "Speed"
            // yields a source named Speed at variable address 4096 using the UINT16 number set.
            foreach (XmlElement variableNode in variableNodes)
            {
                try
                {
                    // Elements without a Text child are skipped silently, with no error shown.
                    if (variableNode?["Text"] == null)
                        continue;

                    string variableName = variableNode["Text"].InnerText;

                    uint offset;
                    // Only plain decimal unsigned integers under invariant culture are accepted.
                    // For example, "0x10" or "-1" fails and is reported through the catch below.
                    if (!UInt32.TryParse(variableNode.GetAttribute("Offset"), NumberStyles.Integer,
                                         CultureInfo.InvariantCulture, out offset))
                        throw new InvalidDataException("Offset not defined.");

                    int address = (int)offset;

                    // Upper-cased so that type names match number set names regardless of case, as
                    // in "uint16" becoming "UINT16".
                    string numberSet =
                        variableNode.GetAttribute("Type").ToUpperInvariant();

                    IVariableAddress variableAddress =
                        _toolBase.ModelFactory.CreateAddress<IVariableAddress>(address);

                    // An unknown type name yields no number set; the variable is then skipped and
                    // a quiet error names the type.
                    INumberSet variableNumberSet = _toolBase.GetNumberSet(numberSet);
                    if (variableNumberSet != null)
                    {
                        var variable =
                            _toolBase.ModelFactory.CreateSignalSource<IScalableVariableSignalSource>(
                                variableName, variableNumberSet, variableAddress);
                        variables.Add(variable);
                    }
                    else
                        _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                            .ShowQuietError(String.Format(_toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture, Properties.Resources.ErrorUnknownVariableNumberType, numberSet));
                }
                catch (Exception exception)
                {
                    // Any per-element failure, including the missing offset above, is shown
                    // quietly, and the loop continues with the next element.
                    _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(exception.Message, exception);
                }
            }

            var variableCollection =
                    _toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(listName,
                                                                                                 variables);
            // Marks the collection so that its variables are preferably resolved symbolically
            // rather than by address.
            variableCollection.IsSymbolicResolvingPreferred = true;
            return variableCollection;
        }

        /// <summary>Uploads the oscillogram settings from device into local instance.</summary>
        /// <param name="oscillogram">The local oscillogram instance.</param>
        public void UploadConfiguration(IOnlineOscillogram oscillogram)
        {
            // Reads only the settings back from the device, not the recorded data;
            // UploadOscillogramData repeats these steps and also loads the data file.
            if (oscillogram == null)
                throw new ArgumentNullException("oscillogram");

            // A zero value count is rejected before any device access.
            if (oscillogram.ValueCount == 0)
                throw new ArgumentException("Sample value count is configured as 0.", "oscillogram");

            try
            {
                // The wait cursor is set inside the try, and the finally resets it on both success
                // and failure.
                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Wait;

                // Index 0x2605 holds the sample rate, the same index WriteOscillogramSettings
                // writes it to.
                oscillogram.SampleRate = (UInt32)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2605, 0)).Value;
                const int datasPerMainSampleIndex = 0x2606;
                // Index 0x2606 is the one WriteOscillogramSettings fills from ValueCount.
                UInt32 datasPerMainSample = (UInt32)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(datasPerMainSampleIndex, 0)).Value;

                // Example: a count of 1000 at sample rate 62500 gives (1000 − 1) × 62500 / 10 =
                // 6243750. The view time base is then reset to match.
                oscillogram.TimeBase = Convert.ToUInt64(Convert.ToDouble(datasPerMainSample - 1) * oscillogram.SampleRate / 10.0);
                oscillogram.ViewTimeBase = oscillogram.TimeBase;

                // The parameter collection is fetched once for all channels. Internal variables
                // are fetched lazily, only if some channel needs one.
                ISignalSourceCollection parameterCollection = GetSignalSourceCollection(ParametersCollectionName);
                ISignalSourceCollection internalVariableCollection = null;

                // For each channel, sub-index Number + 1 selects that channel's entry in 0x2609
                // and 0x2613, so channel 0 uses sub-index 1.
                foreach (IChannel currentChannel in oscillogram.Channels)
                {
                    // E6H49H Physical address of data to be transferred via analog channel (index [h])
                    uint address = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2609, (int)currentChannel.Number + 1)).ToInt32();
                    // E6H57H Source of analog channel (index [h])
                    uint dataSource = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2613, (int)currentChannel.Number + 1)).ToInt32();

                    // Load internal variables via dataSource
                    if (dataSource == 1)
                    {
                        // Re-resolves the source only when the channel has none, when it holds a
                        // virtual source but the device reports a nonzero address, or when its
                        // address differs. Because && binds tighter than ||, the middle test is a
                        // single pair. Unchanged channels keep their existing source objects.
                        if (currentChannel.SignalSource == null ||
                            currentChannel.SignalSource is IVirtualSignalSource && address != 0 ||
                            currentChannel.SignalSource.Address.Value != address)
                        {
                            if (internalVariableCollection == null)
                            {
                                // GetSignalSourceCollection serves internal variables from the
                                // symbol file only in manufacturer view, so the flag is forced on
                                // for this one lookup and then restored to its earlier value.
                                bool manufacturerIsActive = _toolBase.IsManufacturerViewModeActive;
                                _toolBase.IsManufacturerViewModeActive = true;

                                internalVariableCollection = GetSignalSourceCollection(InternalVariablesCollectionName);

                                _toolBase.IsManufacturerViewModeActive = manufacturerIsActive;
                            }

                            // An address with no matching variable leaves the channel with no
                            // source. Matches are cloned so the channel does not share an instance
                            // with the collection.
                            ISignalSource signalSource = internalVariableCollection[_toolBase.ModelFactory.CreateAddress<IVariableAddress>((int)address)];
                            currentChannel.SignalSource = (signalSource != null ? (ISignalSource)signalSource.Clone() : null);
                        }
                    }

                    // Load parameters only if they are changed.
                    if (dataSource == 3 && (currentChannel.SignalSource == null ||
                            currentChannel.SignalSource is IVirtualSignalSource && address != 0 ||
                            currentChannel.SignalSource.Address.Value != address))
                    {
                        // Source code 3 refers to a device parameter looked up by index address,
                        // the counterpart of code 1 for internal variables above.
                        ISignalSource signalSource = parameterCollection[_toolBase.ModelFactory.CreateAddress<IIndexAddress>((int)address)];
                        currentChannel.SignalSource = (signalSource != null ? (ISignalSource)signalSource.Clone() : null);
                    }
                }

                // Conditions 1 and 2 become a channel trigger on a rising or falling edge. Any
                // other value becomes a forced trigger, which includes the 0 that
                // WriteOscillogramSettings writes for non-channel triggers.
                byte triggerCondition = (byte)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2610, 0)).ToInt32();
                ITrigger trigger;

                if (triggerCondition == 1 || triggerCondition == 2)
                {
                    var channelTrigger = _toolBase.ModelFactory.CreateTrigger<IChannelTrigger>();
                    uint triggerChannel = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2607, 0)).ToInt32();
                    // The device's trigger channel number indexes the oscillogram's channel list
                    // directly.
                    channelTrigger.TriggerChannel = (oscillogram.Channels[triggerChannel]);
                    channelTrigger.TriggerEdge = triggerCondition == 1 ? TriggerEdge.RiseEdge : TriggerEdge.FallEdge;
                    // The 64-bit trigger value is stored as two 32-bit halves, low at sub-index 1
                    // and high at sub-index 2. For example, low 0x10 and high 0x1 give
                    // 0x100000010, which is 4294967312.
                    uint triggerLoValue = Convert.ToUInt32(DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2612, 1)).Value, CultureInfo.InvariantCulture);
                    ulong triggerHiValue = Convert.ToUInt32(DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2612, 2)).Value, CultureInfo.InvariantCulture);
                    triggerHiValue = triggerHiValue << 32;
                    triggerHiValue = triggerHiValue | triggerLoValue;
                    channelTrigger.TriggerValue = _toolBase.CreateNumber((long)triggerHiValue);

                    var scalableSource = channelTrigger.TriggerChannel.SignalSource as IScalableSignalSource;
                    // The set point is the scaled trigger value when the channel's source supports
                    // scaling; otherwise it is the raw value.
                    channelTrigger.TriggerSetPointValue = scalableSource != null ? scalableSource.Scale(channelTrigger.TriggerValue) : channelTrigger.TriggerValue;
                    channelTrigger.Delay = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2611, 0)).ToInt32();
                    trigger = channelTrigger;
                }
                else
                {
                    // The delay is read from 0x2611 in both branches.
                    trigger = _toolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
                    trigger.Delay =
                        DeviceAdapter.ReadParameterValue(
                            _toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2611, 0)).ToInt32();
                }

                // Initialization is applied after the trigger type is decided; for a forced
                // trigger the cast yields null.
                _toolBase.InitializeTriggerSetPointValue(trigger as ITriggerWithValue, 3);
                oscillogram.Trigger = trigger;

            }
            catch (Exception exception)
            {
                // Errors are shown to the user rather than rethrown, so callers see the
                // oscillogram only partly updated.
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Properties.Resources.ErrorUploadingOscillogram, exception);
            }
            finally
            {
                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
            }
        }

        /// <summary>Writes the settings of the oscillogram to the device.</summary>
        /// <param name="oscillogram">The oscillogram settings to write.</param>
        public void WriteOscillogramSettings(IOnlineOscillogram oscillogram)
        {
            // Unlike the upload methods, a null oscillogram is ignored here instead of raising an
            // exception.
            if (oscillogram == null)
                return;

            try
            {
                // While block writing is active, the writes below are collected and sent by
                // CommitWritingParameterValues. The finally turns the mode off even when a write
                // throws, and such exceptions propagate to the caller.
                DeviceAdapter.IsParameterBlockWritingActive = true;

                DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2605, 0), _uint32NumberSet.CreateNumber(oscillogram.SampleRate));
                const int datasPerMainSampleIndex = 0x2606;
                // The value count is written to the same index that the upload methods read back
                // as the count used for the time base.
                DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(datasPerMainSampleIndex, 0), _uint32NumberSet.CreateNumber((long)oscillogram.ValueCount));
                var trigger = oscillogram.Trigger as IChannelTrigger;
                if (trigger != null)
                {
                    // Edges other than rise and fall keep 0xFF, which the upload side does not map
                    // to a channel trigger.
                    byte triggerCondition = 0xFF;
                    switch (trigger.TriggerEdge)
                    {
                        case TriggerEdge.RiseEdge:
                            triggerCondition = 1;
                            break;
                        case TriggerEdge.FallEdge:
                            triggerCondition = 2;
                            break;
                    }

                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2607, 0), _uint16NumberSet.CreateNumber(trigger.TriggerChannel.Number));
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2610, 0), _byteNumberSet.CreateNumber(triggerCondition));
                    // The trigger value goes through a double and is rounded to the nearest whole
                    // number, then split into halves. For example, −1 writes 0xFFFFFFFF to both
                    // halves, which the upload side recombines into −1.
                    long triggerValue = Convert.ToInt64(trigger.TriggerValue.ToDouble());
                    uint triggerHiValue = (uint)(triggerValue >> 32);
                    uint triggerLoValue = (uint)(triggerValue & 0xFFFFFFFF);
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2612, 1), _uint32NumberSet.CreateNumber(triggerLoValue));
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2612, 2), _uint32NumberSet.CreateNumber(triggerHiValue));
                }
                else
                {
                    // Any trigger that is not a channel trigger is written as condition 0.
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2610, 0), _byteNumberSet.CreateNumber(0));
                }

                // The delay is written for every trigger type.
                DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2611, 0), _int16NumberSet.CreateNumber(oscillogram.Trigger.Delay));

                foreach (IChannel channel in oscillogram.Channels)
                {
                    // Real sources are written as code 1 if their address is a variable address
                    // and as code 3 otherwise, the two codes the upload side resolves. Channels
                    // without a real source are written as code 3 with address 0.
                    if (channel.SignalSource != null && !(channel.SignalSource is IVirtualSignalSource))
                    {
                        DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2613, (int)channel.Number + 1), _uint32NumberSet.CreateNumber(channel.SignalSource.Address is IVariableAddress ? 1 : 3));
                        DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2609, (int)channel.Number + 1), _uint32NumberSet.CreateNumber(channel.SignalSource.Address.Value));
                    }
                    else
                    {
                        DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2613, (int)channel.Number + 1), _uint32NumberSet.CreateNumber(3));
                        DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2609, (int)channel.Number + 1), _uint32NumberSet.CreateNumber(0));
                    }

                    // Each channel also sets two 0x2614 entries, at sub-indices Number + 2 and
                    // Number + 10, to UInt32.MaxValue, and its 0x2615 entry to 0. For channel 0
                    // that is sub-indices 2 and 10, and for channel 7 it is 9 and 17.
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2614, (int)channel.Number + 2), _uint32NumberSet.CreateNumber(UInt32.MaxValue));
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2614, (int)channel.Number + 10), _uint32NumberSet.CreateNumber(UInt32.MaxValue));
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2615, (int)channel.Number + 1), _uint32NumberSet.CreateNumber(0));
                }

                // Nothing is sent until this commit, so a failure earlier in the method sends none
                // of the block.
                DeviceAdapter.CommitWritingParameterValues();
            }
            finally
            {
                DeviceAdapter.IsParameterBlockWritingActive = false;
            }
        }

        /// <summary>Starts the recording.</summary>
        public void StartRecording()
        {
            // Writes command 2 to 0x2604; StopRecording writes 3 to the same index.
            DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2604, 0), _uint16NumberSet.CreateNumber(2));
        }

        /// <summary>Stops the recording.</summary>
        public void StopRecording()
        {
            DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2604, 0), _uint16NumberSet.CreateNumber(3));
        }

        /// <summary>Reads the status of the oscilloscope from the device.</summary>
        /// <returns>Status of the oscilloscope (enabled/disabled/recording...).</returns>
        public OscilloscopeStates ReadOscilloscopeStatus()
        {
            try
            {
                // The status is a bit field at 0x2616, decoded by TranslateDeviceValue.
                var parameterValue = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2616, 0));
                return TranslateDeviceValue(parameterValue);
            }
            catch (CommunicationException ex)
            {
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Properties.Resources.ErrorReadingOscilloscopeState, ex);
                // On a communication failure the user sees a quiet error and gets
                // DeviceNotAvailable, which CheckIfDeviceIsRecording treats as not recording.
                return OscilloscopeStates.DeviceNotAvailable;
            }
        }

        /// <summary>Translates the device value.</summary>
        /// <param name="number">The number.</param>
        /// <returns>
        ///     The <see cref="OscilloscopeStates" />.
        /// </returns>
        public OscilloscopeStates TranslateDeviceValue(INumber number)
        {
            if (number == null)
                throw new ArgumentNullException("number");

            // The value is converted to uint under invariant culture before its bits are tested.
            uint statusValue = Convert.ToUInt32(number.Value, CultureInfo.InvariantCulture);
            var status = OscilloscopeStates.StatusUndefined;

            // Bits 0 to 4 and bit 6 are mapped, and both bit 3 and bit 4 set ErrorIndicator; bit 5
            // and bits above 6 are ignored. For example, 0x45 yields Enabled, DataAvailable and
            // CommandRequestsNotAllowed.
            if (IsBitSet(statusValue, 0))
                status |= OscilloscopeStates.Enabled;

            if (IsBitSet(statusValue, 1))
                status |= OscilloscopeStates.RecordRunning;

            if (IsBitSet(statusValue, 2))
                status |= OscilloscopeStates.DataAvailable;

            if (IsBitSet(statusValue, 3))
                status |= OscilloscopeStates.ErrorIndicator;

            if (IsBitSet(statusValue, 4))
                status |= OscilloscopeStates.ErrorIndicator;

            if (IsBitSet(statusValue, 6))
                status |= OscilloscopeStates.CommandRequestsNotAllowed;

            return status;
        }

        /// <summary>
        /// Check if the device is currently recording.
        /// </summary>
        /// <returns><c>true</c> if the device is recording; else <c>false</c>.</returns>
        public bool CheckIfDeviceIsRecording()
        {
            // Reads the device status once, then applies the flag rules of the overload below.
            var status = ReadOscilloscopeStatus();
            return CheckIfDeviceIsRecording(status);
        }

        /// <summary>
        /// Check if the device is currently recording.
        /// </summary>
        /// <param name="state">The status value of the device.</param>
        /// <returns><c>true</c> if the device is recording; else <c>false</c>.</returns>
        public bool CheckIfDeviceIsRecording(OscilloscopeStates state)
        {
            // The two special states are tested for equality first and never count as recording.
            if (state == OscilloscopeStates.NoStatus)
                return false;
            if (state == OscilloscopeStates.DeviceNotAvailable)
                return false;

            // CommandRequestsNotAllowed and ErrorIndicator must be absent and Enabled must be
            // set. RecordRunning and DataAvailable do not affect the result.
            var isRecording = !state.HasFlag(OscilloscopeStates.CommandRequestsNotAllowed);
            isRecording = isRecording && !state.HasFlag(OscilloscopeStates.ErrorIndicator);
            isRecording = isRecording && state.HasFlag(OscilloscopeStates.Enabled);

            return isRecording;
        }

        /// <summary>Checks if configuration if recording is currently allowed.</summary>
        public bool CheckIfRecordingConfigurationIsAllowed()
        {
            // Configuration is allowed in every device state.
            return true;
        }

        static bool IsBitSet(uint statusValue, short bitNumber)
        {
            // For example, 0x12 with bit 1 gives 0x12 & 0x02 = 2, which is set, and with bit 0
            // gives 0, which is not.
            return (statusValue & (1 << bitNumber)) != 0;
        }

        #region IDeviceFacade Members


        /// <summary>
        /// Settings upload performs the full data upload, which also reads the settings.
        /// </summary>
        public void UploadOscillogramSettings(IOnlineOscillogram oscillogram)
        {
            UploadOscillogramData(oscillogram);
        }

        /// <summary>
        /// Reads the data file and the current settings, then assigns each recorded value block to
        /// the next channel that has a real source. Every failure after the argument checks is
        /// shown to the user, not thrown.
        /// </summary>
        public void UploadOscillogramData(IOnlineOscillogram oscillogram)
        {
            if (oscillogram == null)
                throw new ArgumentNullException("oscillogram");

            if (oscillogram.ValueCount == 0)
                throw new ArgumentException("Sample value count is configured as 0.", "oscillogram");

            try
            {
                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Wait;

                // Returns null if the file is empty or the transfer failed; both cases are
                // rejected just below.
                var document = GetOscillogramFromDevice();

                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Wait;

                // An invalid or empty document throws here, and the outer catch turns it into a
                // user-visible error before any oscillogram property is changed.
                if (document == null || document.HasError || !document.IsOscillogramValid)
                    throw new FileLoadException("Invalid oscillogram loaded from device.");

                if (document.NumberOfMeasuredValues == 0)
                    throw new FileLoadException("No values found in the oscillogram data file.");

                // The upload time is set here and again at the end, so the final value marks when
                // the upload finished.
                oscillogram.UploadTime = DateTime.Now;
                oscillogram.CheckSum = document.CheckSum;
                oscillogram.SampleRate = (UInt32)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2605, 0)).Value;
                const int datasPerMainSampleIndex = 0x2606;
                UInt32 datasPerMainSample = (UInt32)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(datasPerMainSampleIndex, 0)).Value;

                oscillogram.TimeBase = Convert.ToUInt64(Convert.ToDouble(datasPerMainSample - 1) * oscillogram.SampleRate / 10.0);
                oscillogram.ViewTimeBase = oscillogram.TimeBase;

                ISignalSourceCollection parameterCollection = GetSignalSourceCollection(ParametersCollectionName);
                ISignalSourceCollection internalVariableCollection = null;

                // Resolves channel sources with the same rules as UploadConfiguration, so the
                // channels below reflect the device's current mapping before data blocks are
                // assigned to them.
                foreach (IChannel currentChannel in oscillogram.Channels)
                {
                    // E6H49H Physical address of data to be transferred via analog channel (index [h])
                    uint address = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2609, (int)currentChannel.Number + 1)).ToInt32();
                    // E6H57H Source of analog channel (index [h])
                    uint dataSource = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2613, (int)currentChannel.Number + 1)).ToInt32();

                    // Load internal variables via dataSource
                    if (dataSource == 1)
                    {
                        if (currentChannel.SignalSource == null ||
                            currentChannel.SignalSource is IVirtualSignalSource && address != 0 ||
                            currentChannel.SignalSource.Address.Value != address)
                        {
                            if (internalVariableCollection == null)
                            {
                                bool manufacturerIsActive = _toolBase.IsManufacturerViewModeActive;
                                _toolBase.IsManufacturerViewModeActive = true;

                                internalVariableCollection = GetSignalSourceCollection(InternalVariablesCollectionName);

                                _toolBase.IsManufacturerViewModeActive = manufacturerIsActive;
                            }

                            ISignalSource signalSource = internalVariableCollection[_toolBase.ModelFactory.CreateAddress<IVariableAddress>((int)address)];
                            currentChannel.SignalSource = (signalSource != null ? (ISignalSource)signalSource.Clone() : null);
                        }
                    }

                    // Load parameters only if they are changed.
                    if (dataSource == 3 && (currentChannel.SignalSource == null ||
                            currentChannel.SignalSource is IVirtualSignalSource && address != 0 ||
                            currentChannel.SignalSource.Address.Value != address))
                    {
                        ISignalSource signalSource = parameterCollection[_toolBase.ModelFactory.CreateAddress<IIndexAddress>((int)address)];
                        currentChannel.SignalSource = (signalSource != null ? (ISignalSource)signalSource.Clone() : null);
                    }
                }

                byte triggerCondition = (byte)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2610, 0)).ToInt32();
                ITrigger trigger;
                
                if (triggerCondition == 1 || triggerCondition == 2)
                {
                    var channelTrigger = _toolBase.ModelFactory.CreateTrigger<IChannelTrigger>();
                    uint triggerChannel = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2607, 0)).ToInt32();
                    channelTrigger.TriggerChannel = (oscillogram.Channels[triggerChannel]);
                    channelTrigger.TriggerEdge = triggerCondition == 1 ? TriggerEdge.RiseEdge : TriggerEdge.FallEdge;
                    uint triggerLoValue = Convert.ToUInt32(DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2612, 1)).Value, CultureInfo.InvariantCulture);
                    ulong triggerHiValue = Convert.ToUInt32(DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2612, 2)).Value, CultureInfo.InvariantCulture);
                    triggerHiValue = triggerHiValue << 32;
                    triggerHiValue = triggerHiValue | triggerLoValue;
                    channelTrigger.TriggerValue = _toolBase.CreateNumber((long)triggerHiValue);

                    var scalableSource = channelTrigger.TriggerChannel.SignalSource as IScalableSignalSource;
                    channelTrigger.TriggerSetPointValue = scalableSource != null ? scalableSource.Scale(channelTrigger.TriggerValue) : channelTrigger.TriggerValue;
                    channelTrigger.Delay = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2611, 0)).ToInt32();
                    trigger = channelTrigger;
                }
                else
                {
                    trigger = _toolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
                    trigger.Delay =
                        DeviceAdapter.ReadParameterValue(
                            _toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2611, 0)).ToInt32();
                }

                // Gives the trigger's position counted from the start index, adding one full
                // length when the start lies after the trigger, as in a buffer that wraps around.
                // Example: 1000 values, start 800, trigger 100 gives 100 + 1000 − 800 = 300; start
                // 100, trigger 300 gives 200.
                uint startIndex = document.TriggerIndex
                                  + (document.StartIndex > document.TriggerIndex
                                    ? document.NumberOfMeasuredValues
                                    : 0);
                startIndex -= document.StartIndex;

                trigger.TriggerIndex = (int)startIndex;
                _toolBase.InitializeTriggerSetPointValue(trigger as ITriggerWithValue, 3);
                oscillogram.Trigger = trigger;

                // One channel enumerator is walked alongside the data blocks, so the file's block
                // order must match the channel order after skipping channels without a real
                // source.
                using (var currentChannel = oscillogram.Channels?.GetEnumerator())
                {
                    currentChannel.MoveNext();

                    foreach (ReadOnlyCollection<IRecordedValue> recordedValues in document.RecordedValues)
                    {
                        try
                        {
                            // Channels without a source, or with a virtual one, receive no data
                            // and are skipped. A null Current is treated as running out of
                            // channels.
                            while (currentChannel.Current != null && (currentChannel.Current.SignalSource == null || currentChannel.Current.SignalSource is IVirtualSignalSource))
                                currentChannel.MoveNext();

                            if (currentChannel.Current == null)
                                throw new InvalidDataException("Configured channels do not match the channels in oscillogram data file.");

                            // Number sets are compared by their text. On a mismatch, every value
                            // is converted into the channel's number set before assignment.
                            if (currentChannel.Current.SignalSource.NumberSet.ToString() != recordedValues[0].Value.NumberSet.ToString())
                                foreach (IRecordedValue recordedValue in recordedValues)
                                    recordedValue.Value = currentChannel.Current.SignalSource.NumberSet.CreateNumber(recordedValue.Value);

                            currentChannel.Current.RecordedValues = recordedValues;
                        }
                        catch (Exception exception)
                        {
                            // A failing block is reported quietly. The enumerator still advances
                            // below, so the next block goes to the next channel.
                            _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(exception.Message, exception);
                        }
                        currentChannel.MoveNext();
                    }
                }

                // Runs after all channel and trigger assignments, so the backup is taken of the
                // fully loaded setup.
                oscillogram.IsUploaded = true;
                oscillogram.BackupSetup();

                oscillogram.UploadTime = DateTime.Now;
                oscillogram.DeviceIdentificationData = _toolBase.DeviceFacade.DeviceAdapter.DeviceIdentificationData;
                // Cleared after all the assignments above, so the uploaded state ends up marked as
                // unchanged.
                oscillogram.IsChangedByUser = false;
                oscillogram.InitializeCursorPositions();
            }
            catch (Exception exception)
            {
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Properties.Resources.ErrorUploadingOscillogram, exception);
            }
            finally
            {
                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
            }
        }

        /// <summary>
        /// Reads the oscillogram file from the device.
        /// </summary>
        /// <returns>The oscillogram document if one is readable; else <c>null</c>.</returns>
        private OscillogramDocument GetOscillogramFromDevice()
        {
            try
            {
                // An empty file yields null instead of a document. Only transfer failures are
                // caught here; other exceptions reach the caller's catch.
                var content = DeviceAdapter.UploadFile(OscillogramDeviceFilename);
                return content.Length != 0 ? new OscillogramDocument(_toolBase, content) : null;
            }
            catch (FileTransferException ex)
            {
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Properties.Resources.ErrorUploadingOscillogram, ex);
                return null;
            }
        }

        /// <summary>
        /// Check if the device has an oscillogram as file available.
        /// </summary>
        /// <returns><c>true</c> if the device has an oscillogram as file available; else <c>false</c>.</returns>
        public bool CheckIfOscillogramIsAvailable()
        {
            // Checks only that the data file exists, not that its contents are valid.
            return DeviceAdapter.FileExists(OscillogramDeviceFilename);
        }

        /// <summary>Validates the sample rate for correct settings.</summary>
        /// <param name="sampleRate">The sample rate.</param>
        public bool ValidateSampleRate(ulong sampleRate)
        {
            // The rate must be a multiple of 62500 and within range. For example, 125000 passes;
            // 100000 fails, leaving 37500; 0 passes the modulo test but is below the minimum.
            if (sampleRate % MinimumSampleRate != 0)
                return false;

            if (sampleRate >= MinimumSampleRate && sampleRate <= MaximumSampleRate)
                return true;

            return false;
        }

        public ReadOnlyCollection<ITrigger> CreateTriggerSet(ITrigger activeTrigger)
        {
            // Always returns two triggers, forced first and channel second. The active trigger
            // fills the slot of its own type and the other slot gets a new trigger; an active
            // trigger of any other type appears in neither slot.
            var triggerSet = new List<ITrigger>();

            if (activeTrigger is IForcedTrigger)
                triggerSet.Add(activeTrigger);
            else
                triggerSet.Add(_toolBase.ModelFactory.CreateTrigger<IForcedTrigger>());

            if (activeTrigger is IChannelTrigger)
                triggerSet.Add(activeTrigger);
            else
                triggerSet.Add(_toolBase.ModelFactory.CreateTrigger<IChannelTrigger>());

            return triggerSet.AsReadOnly();
        }

        /// <summary>List of allowed trigger edges which are offered to the user.</summary>
        public IEnumerable<TriggerEdge> AllowedTriggerEdges
        {
            get
            {
                // Only rise and fall are offered, the two edges WriteOscillogramSettings maps to
                // conditions 1 and 2.
                return new List<TriggerEdge> { TriggerEdge.RiseEdge, TriggerEdge.FallEdge }.AsReadOnly();
            }
        }

        public string TriggerConditionLabel => string.Empty;

        /// <summary>
        /// Gets the list of available system event names for creation of device dependent <see cref="Contracts.Model.Oscillogram.ISystemEventTrigger" />s.
        /// </summary>
        /// <value>A list of available system event names.</value>
        /// <seealso cref="Contracts.Model.Oscillogram.ISystemEventTrigger.EventName" />
        public ReadOnlyCollection<string> SystemEventNames => new ReadOnlyCollection<string>(new string[] { });

        /// <summary>
        /// Gets the name of the oscilloscope last settings file.
        /// </summary>
        /// <value>The name of the oscilloscope last settings file.</value>
        public string OscilloscopeLastSettingsFileName => "LastConfiguration";
        
        /// <summary>
        /// Gets the name of the oscillogram group (in combination with path and oscillogram main file extension).
        /// </summary>
        /// <value>The name of the oscillogram group .</value>
        public string OscillogramGroupName => "GDO_Files";

        /// <summary>
        /// Gets the information if the device supports the safety validation feature.
        /// </summary>
        /// <value>If the device supports the safety validation feature: <see langword="true"/>, else <see langword="false"/>.</value>
        public bool IsSafetyValidationSupportedByDevice => false;

        /// <summary>
        /// Calculates the allowed time base values for oscillograms.
        /// </summary>
        /// <remarks>Will be called many times. Potential performance use case!</remarks>
        /// <param name="oscillogram">The oscillogram.</param>
        /// <returns>List of allowed time base values (ns).</returns>
        public IEnumerable<ulong> CalculateAllowedTimeBaseValues(IOscillogram oscillogram)
        {
            // Returns an empty list for a null oscillogram.
            var result = new List<ulong>();
            if (oscillogram == null)
                return result;
            // For merged oscillograms, collects the distinct time bases of channels that have a
            // source. An online parent contributes its record setup time base instead of its
            // current one, and the values are sorted ascending.
            IMergedOscillogram merged = oscillogram as IMergedOscillogram;
            if (merged != null)
            {
                foreach (IChannel channel in merged.Channels)
                {
                    if (channel.SignalSource != null)
                    {
                        ulong realTimeBase = channel.ParentOscillogram.TimeBase;
                        IOnlineOscillogram parent = channel.ParentOscillogram as IOnlineOscillogram;
                        if (parent != null)
                        {
                            realTimeBase = parent.RecordSetup.TimeBase;
                        }
                        if (!result.Contains(realTimeBase))
                        {
                            result.Add(realTimeBase);
                        }
                    }
                }
                return result.OrderBy((ulong x) => x).ToArray();
            }
            // The upper bound is 0x7FF sample steps. Example: at sample rate 62500 it is 2047 ×
            // 62500 / 10 = 12793750, which is always added as the last value.
            ulong maximumTimeBase = 0x7FFUL * oscillogram.SampleRate / 10L;
            ulong[] presetValues = _presetValues;
            foreach (ulong presetValue in presetValues)
            {
                // Each preset is rounded down to a multiple of SampleRate / 10. Example at 187500:
                // preset 5000000 leaves 50000000 % 187500 = 125000, giving (50000000 − 125000) /
                // 10 = 4987500.
                ulong remainder = presetValue * 10L % oscillogram.SampleRate;
                ulong timeBase = (presetValue * 10L - remainder) / 10L;
                // Keeps values of at least one sample step, at least 2000000 and below the
                // maximum. Example at 62500: 2000000, 5000000 and 10000000 pass, while 62500 is
                // too small and 20000000 is too large.
                if (timeBase * 10L / oscillogram.SampleRate >= 10L && timeBase >= 2000000 && timeBase < maximumTimeBase)
                {
                    result.Add(timeBase);
                }
            }
            result.Add(maximumTimeBase);
            return result.ToArray();
        }

        /// <summary>
        /// Presets are in ascending order, so the kept values stay sorted before the maximum is
        /// appended.
        /// </summary>
        private readonly ulong[] _presetValues = {
            62500ul,
            100000ul,
            500000ul,
            1000000ul,
            2000000ul,
            5000000ul,
            10000000ul,
            20000000ul,
            50000000ul,
            100000000ul,
            200000000ul,
            500000000ul,
            1000000000ul,
            2000000000ul,
            5000000000ul,
            10000000000ul,
            20000000000ul,
            50000000000ul
        };
        #endregion
    }
}
