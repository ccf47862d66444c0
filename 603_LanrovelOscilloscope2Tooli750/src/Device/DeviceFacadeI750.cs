/*
 * Drives one oscilloscope device through its adapter: it writes the recording setup into indexed
 * device parameters, starts and stops recording, decodes the status word, and reads the setup and
 * the recorded samples back into an online oscillogram. Signal source collections are fetched by
 * name and kept in a cache shared by the configuration and upload paths, and the internal
 * variables list is built from a compressed XML symbol file read from the device.
 * WriteOscillogramSettings and the two upload methods use the same parameter indices and subindex
 * layout, so a change on one side must be matched on the other. An upload reads the file and
 * settings first, then assigns the recorded value series to channels in order.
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
using Lanrovel.Oscilloscope2.Tool.i700.Device;
using LzwReader = Lanrovel.Oscilloscope2.Tool.D9400.Device.LzwReader;
using Action = System.Action;

namespace Lanrovel.Oscilloscope2.Tool.i750.Device
{
    /// <summary>
    /// Device limits are fixed in code. Parameter state lives on the device, and the only mutable
    /// state here is the signal source cache and the weak context reference.
    /// </summary>
    class DeviceFacadeI750 : IDeviceFacade
    {
        private readonly IToolBase _toolBase;
        private readonly INumberSet _uint16NumberSet;
        private readonly INumberSet _uint32NumberSet;
        private readonly INumberSet _byteNumberSet;
        private readonly INumberSet _sbyteNumberSet;
        private readonly INumberSet _int16NumberSet;
        private const string InternalVariablesCollectionName = "InternalVariables";
        private const string ParametersCollectionName = "DeviceParameters";
        private const string MathFormulasCollectionName = "Formulae";
        private const string OscillogramDeviceFilename = "OszData.bin";

        /// <summary>
        /// A weak reference, so the facade does not keep the device object alive. ContextObject
        /// reads null once the target has been collected.
        /// </summary>
        private WeakReference _contextObject = new WeakReference(null);
        /// <summary>
        /// Keyed by collection name. Formulae never goes in here, and an entry stays until
        /// RemoveSignalSourceFromCache drops it.
        /// </summary>
        private readonly Dictionary<string, ISignalSourceCollection> _signalSourceCache = new Dictionary<string, ISignalSourceCollection>();

        /// <summary>
        /// Used when manufacturer view mode is off. The internal variables collection is not
        /// offered then.
        /// </summary>
        private readonly string[] _signalSourceCollectionNames1 = new string[]
        {
            ParametersCollectionName,
            MathFormulasCollectionName
        };

        /// <summary>
        /// Used in manufacturer view mode. It adds the internal variables collection between
        /// parameters and formulae.
        /// </summary>
        private readonly string[] _signalSourceCollectionNames2 = new string[]
        {
            ParametersCollectionName,
            InternalVariablesCollectionName,
            MathFormulasCollectionName
        };
        /// <summary>
        /// Candidate values for CalculateAllowedTimeBaseValues. Each is rounded down there against
        /// the sample rate and kept only if it passes that method's bounds, so not every entry
        /// reaches the result.
        /// </summary>
        private readonly ulong[] _presetValues = new ulong[]
        {
            62500, 100000, 500000, 1000000, 2000000, 5000000, 10000000, 20000000, 50000000, 100000000, 200000000, 500000000, 1000000000, 2000000000, 5000000000, 10000000000, 20000000000, 50000000000
        };

        /// <summary>
        /// Looks up the number sets once by name, so later writes reuse them. The device adapter is
        /// created from the same device object that is stored weakly as the context.
        /// </summary>
        public DeviceFacadeI750(IToolBase toolBase, object deviceObject)
        {
            _toolBase = toolBase;
            _uint16NumberSet = _toolBase.GetNumberSet("UINT16");
            _uint32NumberSet = _toolBase.GetNumberSet("UINT32");
            _byteNumberSet = _toolBase.GetNumberSet("BYTE");
            _sbyteNumberSet = _toolBase.GetNumberSet("SBYTE");
            // The set named "INT" is used only for the trigger delay, which is written as a 16-bit
            // signed value.
            _int16NumberSet = _toolBase.GetNumberSet("INT");

            ContextObject = deviceObject;
            DeviceAdapter = toolBase.FrameAdapterFactory.CreateDeviceAdapter(_toolBase, deviceObject);
        }

        #region Properties

        public object ContextObject
        {
            // IsAlive is checked first, so a collected target reads as null rather than a stale
            // object.
            get => _contextObject.IsAlive ? _contextObject.Target : null;
            private set => _contextObject = new WeakReference(value);
        }

        public IDeviceAdapter DeviceAdapter { get; }

        #endregion Properties

        #region IDeviceFacade

        public void Cleanup()
        {
            DeviceAdapter.Cleanup();
        }

        public int ChannelCount
        {
            get { return 8; }
        }

        public ulong MaximumSampleRate
        {
            get { return 100000000; }
        }

        /// <summary>
        /// Also the step size: ValidateSampleRate accepts only whole multiples of this value.
        /// </summary>
        public ulong MinimumSampleRate
        {
            get { return 62500; }
        }

        public ReadOnlyCollection<ulong> DefaultSampleRates
        {
            get
            {
                // These are 1 to 15 times the minimum rate, for example 187500 = 3 × 62500, so
                // each one passes ValidateSampleRate.
                return (new List<ulong>
                {
                    62500, 125000, 187500, 250000, 312500, 375000, 437500,
                    500000, 562500, 625000, 687500, 750000, 812500, 875000, 937500
                }).AsReadOnly();
            }
        }

        public string SampleRateHintText
        {
            get { return Resources.SampleRateHintText; }
        }

        public IEnumerable<string> SignalSourceCollectionNames
        {
            get
            {
                // The manufacturer flag is read at every call, so the list of names follows any
                // change to the mode.
                if (_toolBase.IsManufacturerViewModeActive == false)
                {
                    return _signalSourceCollectionNames1;
                }

                return _signalSourceCollectionNames2;
            }
        }

        /// <summary>
        /// Collections come from three paths: formulae are built locally, internal variables in
        /// manufacturer mode come from the uploaded symbol file, and all others come from the
        /// adapter. The last two are cached after the first successful load. popUpAllowed is not
        /// used here.
        /// </summary>
        public ISignalSourceCollection GetSignalSourceCollection(string name, bool popUpAllowed)
        {
            // Checked before the cache, so the four math sources are new objects on every call and
            // are never stored.
            if (name == MathFormulasCollectionName)
            {
                var signalSources = new List<ISignalSource>();

                // The first source keeps the factory's default operator. The next three are set to
                // Add, Sub and Div in that order.
                var signalSource = _toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                signalSources.Add(signalSource);
                signalSource = _toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                signalSource.Operator = MathOperator.Add;
                signalSources.Add(signalSource);
                signalSource = _toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                signalSource.Operator = MathOperator.Sub;
                signalSources.Add(signalSource);
                signalSource = _toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                signalSource.Operator = MathOperator.Div;
                signalSources.Add(signalSource);

                return _toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(name, signalSources);
            }

            // Once a name is cached, the device is not asked again until
            // RemoveSignalSourceFromCache removes it.
            if (_signalSourceCache.Keys.Contains(name))
            {
                return _signalSourceCache[name];
            }

            //Check if now special processing for symbolname support is needed
            if (name == InternalVariablesCollectionName && _toolBase.IsManufacturerViewModeActive)
            {
                // Returning null without caching means a later call, once the device is connected,
                // tries the upload again.
                if (DeviceAdapter.ConnectionState != ConnectionState.Connected)
                {
                    return null; //Exit if not connected
                }

                try
                {
                    // The symbol file is stored compressed on the device and is unpacked with the
                    // LZW reader before it is parsed as XML.
                    var compressedContent = DeviceAdapter.UploadFile("OszSym.zip");
                    var content = LzwReader.Unzip(compressedContent);
                    // Cached only after LoadVariables returns. A parse failure that escapes it
                    // leaves no entry behind.
                    _signalSourceCache.Add(name, LoadVariables(name, content));

                    return _signalSourceCache[name];
                }
                catch (CommunicationException)
                {
                    // Only communication errors are swallowed. Other exceptions from the upload,
                    // unzip or parse reach the caller.
                    return null;
                }
            }

            //Default handling
            var collection = DeviceAdapter.GetSignalSourceCollection(name);
            // Whatever the adapter returns is cached under the name. That includes internal
            // variables when manufacturer mode is off, since that case falls through to this path.
            _signalSourceCache.Add(name, collection);

            return collection;
        }

        public ISignalSourceCollection GetSignalSourceCollection(string name)
        {
            return GetSignalSourceCollection(name, true);
        }

        public ReadOnlyCollection<ISignalSourceCollection> GetAllSignalSourceCollections()
        {
            return GetAllSignalSourceCollections(true);
        }

        /// <summary>
        /// Walks the names of the tool base's current facade. Collections with no entries are
        /// dropped, and with includeVirtualSignalSources false the formulae collection is dropped
        /// too.
        /// </summary>
        public ReadOnlyCollection<ISignalSourceCollection> GetAllSignalSourceCollections(bool includeVirtualSignalSources)
        {
            var signalsourceCollections = new List<ISignalSourceCollection>();
            // The loop goes through _toolBase.DeviceFacade rather than this instance, so it uses
            // whichever facade the tool base holds at the time.
            foreach (string name in _toolBase.DeviceFacade.SignalSourceCollectionNames)
            {
                try
                {
                    var list = _toolBase.DeviceFacade.GetSignalSourceCollection(name);
                    // The list is skipped by its Name property, not by the name used to request
                    // it.
                    if (includeVirtualSignalSources == false && list.Name == MathFormulasCollectionName)
                    {
                        continue;
                    }

                    if (list.Any() == false)
                    {
                        continue;
                    }

                    signalsourceCollections.Add(list);
                }
                catch (Exception ex)
                {
                    // An error in one collection is shown quietly and the loop moves on, so the
                    // remaining collections are still returned.
                    _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorWhileLoadingSignalSourceDefinitions, ex);
                }
            }

            return signalsourceCollections.AsReadOnly();
        }

        /// <summary>
        /// Dropping the entry makes the next GetSignalSourceCollection call for this name fetch
        /// again from the device. An unknown name is ignored.
        /// </summary>
        public void RemoveSignalSourceFromCache(string name)
        {
            if (_signalSourceCache.Keys.Contains(name))
            {
                _signalSourceCache.Remove(name);
            }
        }

        public bool IsExternalSignalSourceFileLoadSupported
        {
            get { return false; }
        }

        #endregion IDeviceFacade


        #region Variables

        /// <summary>
        /// Builds one scalable variable source per Var element that has a Text child, using the
        /// Offset attribute as the variable address and the Type attribute as the number set name.
        /// For example, Offset="256" Type="uint16" gives address 256 with the set "UINT16".
        /// </summary>
        private ISignalSourceCollection LoadVariables(string listName, byte[] symbolFileContent)
        {
            var signalSources = new List<ISignalSource>();
            // With no resolver, external entities and DTDs referenced by the symbol file are not
            // fetched while it loads.
            var doc = new XmlDocument { XmlResolver = null };
            using (var stream = new MemoryStream(symbolFileContent))
                doc.Load(stream);

            if (doc == null)
                throw new FileNotFoundException("Variables description content not found.");

            // The pattern matches Var elements directly under a SymbolVarList element at any depth
            // in the document.
            var nodes = doc.SelectNodes("//SymbolVarList/Var");
            if (nodes == null)
            {
                return _toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(listName, signalSources);
            }

            // Each node is handled inside its own try block, so one bad entry is reported and
            // skipped without ending the list.
            foreach (XmlElement node in nodes)
            {
                try
                {
                    // A Var without a Text child element is skipped silently, with no error shown.
                    if (node?["Text"] == null)
                    {
                        continue;
                    }

                    var variableName = node["Text"].InnerText;
                    uint offset;
                    // The offset must be a plain decimal integer under the invariant culture. A
                    // missing or non-numeric attribute throws, and the catch below reports it.
                    if (uint.TryParse(node.GetAttribute("Offset"), NumberStyles.Integer, CultureInfo.InvariantCulture, out offset) == false)
                    {
                        throw new InvalidDataException("Offset not defined.");
                    }

                    var variableAddress = (int)offset;
                    // Upper-cased because number sets are looked up by upper-case names, as the
                    // constructor's "UINT16" and "INT" lookups show.
                    var typeName = node.GetAttribute("Type").ToUpperInvariant();

                    var addr = _toolBase.ModelFactory.CreateAddress<IVariableAddress>(variableAddress);
                    var numbersetName = _toolBase.GetNumberSet(typeName);

                    if (numbersetName != null)
                    {
                        var signalSource =
                            _toolBase.ModelFactory.CreateSignalSource<IScalableVariableSignalSource>(variableName,
                                numbersetName, addr);
                        signalSources.Add(signalSource);
                        continue;
                    }

                    // An unknown type name is reported with the frame's regional culture, and that
                    // variable is left out.
                    _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(string.Format(_toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture, Resources.ErrorUnknownVariableNumberType, typeName));
                }
                catch (Exception ex)
                {
                    _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(ex.Message, ex);
                }
            }

            var res = _toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(listName, signalSources);
            // The flag is set only on collections built from the symbol file. Adapter-provided
            // collections are returned as they are.
            res.IsSymbolicResolvingPreferred = true;

            return res;
        }
        #endregion

        #region Device configuration

        /// <summary>
        /// Writes the recording settings that UploadConfiguration reads back: sample rate (9733),
        /// sample count (9734), per channel the source (9737), its kind (9747: 1 internal variable,
        /// 3 parameter), its bit (9748, 9749), and the trigger kind (9744: 0 forced, 1 rising, 2
        /// falling, 3 both), channel (9735), delay (9745) and set point (9746, low and high word).
        /// The writes are sent to the device as one block.
        /// </summary>
        public void WriteOscillogramSettings(IOnlineOscillogram oscillogram)
        {
            // A null oscillogram writes nothing and returns quietly, unlike the upload methods,
            // which throw on null.
            if (oscillogram == null)
            {
                return;
            }

            try
            {
                // Block mode gathers the writes until CommitWritingParameterValues. The finally
                // clause turns it off again even if a write throws, in which case the commit is
                // skipped.
                DeviceAdapter.IsParameterBlockWritingActive = true;

                DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9733, 0), _uint32NumberSet.CreateNumber(oscillogram.SampleRate));
                DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9734, 0), _uint32NumberSet.CreateNumber((long)oscillogram.ValueCount));

                foreach (var channel in oscillogram.Channels)
                {
                    // A virtual (math) source counts as no source, so the channel gets address 0
                    // and kind 3, the same as an empty channel.
                    var source = channel.SignalSource != null && !(channel.SignalSource is IVirtualSignalSource) ? channel.SignalSource : null;
                    var bitAddress = source?.Address as IIndexBitAddress;
                    // Channel numbers are zero-based, while subindexes start at 1. Channel 0
                    // writes subindex 1 and channel 7 writes subindex 8.
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9737, (int)channel.Number + 1), _uint32NumberSet.CreateNumber(source?.Address.Value ?? 0));
                    // Kind 1 is chosen only for a variable address. Every other address type, and
                    // a missing source, writes 3.
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9747, (int)channel.Number + 1), _uint32NumberSet.CreateNumber(source?.Address is IVariableAddress ? 1 : 3));
                    // 9748 holds two slots per channel, at subindexes Number×2+1 and (Number+1)×2.
                    // Channel 2 uses 5 and 6. The first slot holds the bit index, or -1 when the
                    // address has no bit.
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9748, ((int)channel.Number * 2) + 1), _toolBase.CreateNumber(bitAddress?.BitIndex ?? -1));
                    // The second slot is always written as -1. The upload treats the channel as a
                    // bit address if either slot is not -1.
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9748, ((int)channel.Number + 1) * 2), _toolBase.CreateNumber(-1));
                    // Writes 0 when there is no bit address. The upload passes this value as the
                    // bit index of an IIndexBitAddress.
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9749, (int)channel.Number + 1), _uint32NumberSet.CreateNumber(bitAddress?.BitIndex ?? 0));
                }

                if (oscillogram.Trigger is IChannelTrigger trigger)
                {
                    // Any edge other than Rising or Falling, including Both, is written as 3.
                    byte triggerType = trigger.TriggerEdge == TriggerEdge.Rising ? (byte)1 : trigger.TriggerEdge == TriggerEdge.Falling ? (byte)2 : (byte)3;
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9744, 0), _byteNumberSet.CreateNumber(triggerType));
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9735, 0), _uint32NumberSet.CreateNumber(trigger.TriggerChannel.Number));

                    // The set point's raw bits, as UploadConfiguration reads them per number set.
                    var numberSet = trigger.TriggerChannel.SignalSource.NumberSet;
                    // Integer sets store the rounded value as 64-bit two's complement, so -5
                    // becomes 0xFFFFFFFFFFFFFFFB. 8-byte floats store the double's bits. Other
                    // floats store the single's bits in the low word only, so 1.0 becomes
                    // 0x3F800000 with a high word of 0.
                    ulong value = !numberSet.IsFloat ? unchecked((ulong)Convert.ToInt64(trigger.TriggerValue.ToDouble()))
                        : numberSet.ByteLength == 8 ? unchecked((ulong)BitConverter.DoubleToInt64Bits(trigger.TriggerValue.ToDouble()))
                        : BitConverter.ToUInt32(BitConverter.GetBytes((float)trigger.TriggerValue.ToDouble()), 0);
                    // Subindex 1 takes the low 32 bits and subindex 2 the high 32 bits. For -5
                    // that is 0xFFFFFFFB and 0xFFFFFFFF, which the upload joins back into -5.
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9746, 1), _uint32NumberSet.CreateNumber((uint)(value & 0xFFFFFFFF)));
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9746, 2), _uint32NumberSet.CreateNumber((uint)(value >> 32)));
                }
                else
                {
                    // Every trigger that is not a channel trigger is written as kind 0, and the
                    // upload reads kind 0 back as a forced trigger.
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9744, 0), _byteNumberSet.CreateNumber(0));
                }

                // The delay is written for both trigger kinds, outside the if/else.
                DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9745, 0), _int16NumberSet.CreateNumber(oscillogram.Trigger.Delay));

                // Sends all the writes gathered since block mode was switched on.
                DeviceAdapter.CommitWritingParameterValues();
            }
            finally
            {
                DeviceAdapter.IsParameterBlockWritingActive = false;
            }
        }

        /// <summary>
        /// Start and stop write to the same parameter, 9732, and differ only in the value written.
        /// </summary>
        public void StartRecording()
        {
            // Start recording
            DeviceAdapter.WriteParameterValue(
                _toolBase.ModelFactory.CreateAddress<IIndexAddress>(9732, 0),
                _uint16NumberSet.CreateNumber(2));
        }

        public void StopRecording()
        {
            // Stop recording
            DeviceAdapter.WriteParameterValue(
                _toolBase.ModelFactory.CreateAddress<IIndexAddress>(9732, 0),
                _uint16NumberSet.CreateNumber(3));
        }

        /// <summary>
        /// Communication failures are shown quietly and return ErrorState instead of throwing.
        /// CheckIfDeviceIsRecording treats that state as not recording.
        /// </summary>
        public OscilloscopeStates ReadOscilloscopeStatus()
        {
            try
            {
                var value = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9750, 0));

                return TranslateDeviceValue(value);
            }
            catch (CommunicationException ex)
            {
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorReadingOscilloscopeState, ex);

                //ErrorState is returned  on exception
                return OscilloscopeStates.ErrorState;
            }
        }

        /// <summary>
        /// Builds a flag set from bits 0 to 4 and bit 6 of the status word, starting from
        /// IdleState. For example, 0x41 gives Recording | Prepared and 0x05 gives Recording |
        /// Stopped. Bit 5 and bits above 6 are ignored.
        /// </summary>
        public OscilloscopeStates TranslateDeviceValue(INumber number)
        {
            if (number == null)
            {
                throw new ArgumentNullException("number");
            }

            // The invariant culture keeps the conversion independent of the machine locale. A
            // value that does not fit a uint makes the conversion throw.
            var statusValue = Convert.ToUInt32(number.Value, CultureInfo.InvariantCulture);
            var state = OscilloscopeStates.IdleState;

            // Recording
            if (IsBitSet(statusValue, 0))
            {
                state |= OscilloscopeStates.RecordingState;
            }

            // Halted/Paused
            if (IsBitSet(statusValue, 1))
            {
                state |= OscilloscopeStates.PausedState;
            }

            // Finished
            if (IsBitSet(statusValue, 2))
            {
                state |= OscilloscopeStates.StoppedState;
            }

            // Aborting
            if (IsBitSet(statusValue, 3))
            {
                // Bits 3 and 4 both map to FinishedState, so either one makes
                // CheckIfDeviceIsRecording return false.
                state |= OscilloscopeStates.FinishedState;
            }

            // Invalid Trigger Configuration
            if (IsBitSet(statusValue, 4))
            {
                state |= OscilloscopeStates.FinishedState;
            }

            // Preparing
            if (IsBitSet(statusValue, 6))
            {
                state |= OscilloscopeStates.PreparedState;
            }

            return state;
        }

        public bool CheckIfDeviceIsRecording()
        {
            var state = ReadOscilloscopeStatus();
            return CheckIfDeviceIsRecording(state);
        }

        /// <summary>
        /// True only when the recording flag is set and neither Prepared nor Finished is set. For
        /// example, a status of 0x01 gives true, while 0x41 or 0x09 gives false.
        /// </summary>
        public bool CheckIfDeviceIsRecording(OscilloscopeStates state)
        {
            // A status word with none of the checked bits set stays at IdleState and lands here.
            if (state == OscilloscopeStates.IdleState || state == OscilloscopeStates.ErrorState)
            {
                return false;
            }

            return (!state.HasFlag(OscilloscopeStates.PreparedState) &&
                    !state.HasFlag(OscilloscopeStates.FinishedState) &&
                    state.HasFlag(OscilloscopeStates.RecordingState));
        }

        public bool CheckIfRecordingConfigurationIsAllowed()
        {
            return true;
        }

        /// <summary>
        /// The mask is built with an int shift, which is valid for the bit numbers 0 to 6 used
        /// here.
        /// </summary>
        private static bool IsBitSet(uint statusValue, short bitNumber)
        {
            return (statusValue & (1 << bitNumber)) != 0;
        }

        #endregion

        #region Data

        /// <summary>
        /// Reads the same settings as UploadOscillogramData, but uploads no data file and sets no
        /// trigger index. Any failure is shown with ShowError, and the cursor is reset in the
        /// finally clause.
        /// </summary>
        public void UploadConfiguration(IOnlineOscillogram oscillogram)
        {
            if (oscillogram == null)
            {
                throw new ArgumentNullException("oscillogram");
            }
            // Checked before anything is read from the device. Both checks throw to the caller
            // instead of being shown as errors.
            if (oscillogram.ValueCount == 0)
            {
                throw new ArgumentException("Sample value count is configured as 0.", "oscillogram");
            }

            try
            {
                // The wait cursor is restored to Default in the finally clause, whether the upload
                // succeeds or not.
                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Wait;

                //Sample rate
                oscillogram.SampleRate = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9733, 0)).Value;
                var samples = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9734, 0)).Value;
                // The time base is (samples − 1) × sample rate / 10. With 2048 samples at 62500
                // that is 2047 × 62500 / 10 = 12793750.
                oscillogram.TimeBase = Convert.ToUInt64((Convert.ToDouble(samples - 1) * oscillogram.SampleRate) / 10);
                oscillogram.ViewTimeBase = oscillogram.TimeBase;

                // Channels
                var deviceParameterList = GetSignalSourceCollection(ParametersCollectionName);
                // Loaded at most once per upload, and only when a channel of kind 1 needs a new
                // source.
                ISignalSourceCollection internalVariablesList = null;
                foreach (var channel in oscillogram.Channels)
                {
                    // The indices and subindexes mirror WriteOscillogramSettings exactly, so each
                    // channel reads back the slots that were written for it.
                    var srcValue = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9737, (int)channel.Number + 1)).ToInt32();
                    var srcType = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9747, (int)channel.Number + 1)).ToInt32();
                    var bitIndex = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9748, ((int)channel.Number * 2) + 1));
                    // The channel is treated as a bit address if either of its two 9748 slots is
                    // not -1. Channel 2 reads subindexes 5 and 6.
                    var isIndexBit = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9748, ((int)channel.Number + 1) * 2)).ToInt32() != -1 || bitIndex.ToInt32() != -1;
                    var dim = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9749, (int)channel.Number + 1));

                    // Kind 1 means an internal variable. The continue skips the parameter branch.
                    // Kinds other than 1 and 3 leave the channel unchanged.
                    if (srcType == 1)
                    {
                        // The source is replaced only when it is missing, when it is virtual while
                        // the device has a nonzero address, or when its address differs. A
                        // matching source keeps its local settings.
                        if (channel.SignalSource == null ||
                            (channel.SignalSource is IVirtualSignalSource && srcValue != 0) ||
                            channel.SignalSource.Address.Value != srcValue)
                        {
                            if (internalVariablesList == null)
                            {
                                // Manufacturer mode is forced on so that GetSignalSourceCollection
                                // takes the symbol file path, and the previous mode is put back
                                // right after.
                                var internalManufacturerMode = _toolBase.IsManufacturerViewModeActive;
                                _toolBase.IsManufacturerViewModeActive = true;
                                internalVariablesList = GetSignalSourceCollection(InternalVariablesCollectionName);
                                _toolBase.IsManufacturerViewModeActive = internalManufacturerMode;
                            }

                            var signalSource = internalVariablesList[_toolBase.ModelFactory.CreateAddress<IVariableAddress>((int)srcValue)];

                            // The looked-up source is cloned so the channel does not share the
                            // instance held in the cache. A failed lookup leaves the channel with
                            // a null source.
                            signalSource = signalSource?.Clone();

                            channel.SignalSource = signalSource;
                        }

                        continue;
                    }

                    if (srcType == 3)
                    {
                        if (channel.SignalSource == null ||
                            (channel.SignalSource is IVirtualSignalSource && srcValue != 0) ||
                            channel.SignalSource.Address.Value != srcValue)
                        {
                            //Try to find the signal source in the parameter list.
                            IIndexAddress address;
                            // Without bit slots, the address is the plain parameter index.
                            // Otherwise the 9749 value supplies the bit number.
                            if (isIndexBit == false)
                            {
                                address = _toolBase.ModelFactory.CreateAddress<IIndexAddress>((int)srcValue);
                            }
                            else
                            {
                                address = _toolBase.ModelFactory.CreateAddress<IIndexBitAddress>((int)srcValue, dim.ToInt32());
                            }

                            var signalSource = deviceParameterList[address];
                            signalSource = signalSource?.Clone();

                            channel.SignalSource = signalSource;
                        }
                    }
                }

                // Trigger
                var triggerType = (byte)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9744, 0)).ToInt32();
                ITrigger trigger;
                // Kinds 1 to 3 give a channel trigger with the matching edge. Kind 0, or any other
                // value, gives a forced trigger.
                if (triggerType is >= 1 and <= 3)
                {
                    //Channel trigger
                    var t = _toolBase.ModelFactory.CreateTrigger<IChannelTrigger>();

                    var triggerChannel = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9735, 0)).ToInt32();
                    // The channel is looked up by position using the number that was written from
                    // TriggerChannel.Number. This requires each channel's Number to equal its
                    // position in Channels. An index out of range is caught by the outer handler.
                    t.TriggerChannel = oscillogram.Channels[triggerChannel];

                    t.TriggerEdge = triggerType == 1 ? TriggerEdge.Rising : (triggerType == 2 ? TriggerEdge.Falling : TriggerEdge.Both);

                    //Note: Creating the trigger setpoint value based on the ISignalSourceNumberSet seems not to be correct because
                    //double or negative values cannot be used than in i650.

                    var lowValue = Convert.ToUInt32(DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9746, 1)).Value, CultureInfo.InvariantCulture); // low 32 bits
                    var highValue = Convert.ToUInt32(DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9746, 2)).Value, CultureInfo.InvariantCulture); // high 32 bits
                    // The high word is shifted up and the low word OR'ed in, which reverses the
                    // split done in WriteOscillogramSettings.
                    var value = unchecked((ulong)highValue);
                    value <<= 32;
                    value |= lowValue;
                    if (t.TriggerChannel.SignalSource.NumberSet.IsFloat)
                    {
                        if (t.TriggerChannel.SignalSource.NumberSet.ByteLength == 8)
                        {
                            var d8 = BitConverter.Int64BitsToDouble(unchecked((long)value));
                            t.TriggerValue = _toolBase.CreateNumber(d8);
                        }
                        else if (t.TriggerChannel.SignalSource.NumberSet.ByteLength == 4)
                        {
                            // A 4-byte float uses only the low word. A float number set of any
                            // other byte length leaves TriggerValue as the factory created it.
                            var d4 = BitConverter.ToSingle(BitConverter.GetBytes(lowValue), 0);
                            t.TriggerValue = _toolBase.CreateNumber(d4);
                        }
                    }
                    else
                    {
                        t.TriggerValue = _toolBase.CreateNumber(unchecked((long)value));
                    }

                    t.Delay = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9745, 0)).ToInt32();
                    Tools.InitializeTriggerSetPointValue(_toolBase, t, 3);

                    trigger = t;
                }
                else
                {
                    //Force-trigger
                    trigger = _toolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
                    trigger.Delay = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9745, 0)).ToInt32();
                }

                Tools.InitializeTriggerSetPointValue(_toolBase, trigger as ITriggerWithValue, 3);
                oscillogram.Trigger = trigger;
            }
            catch (Exception ex)
            {
                // All failures, including a bad trigger channel index, are shown to the user here
                // instead of being rethrown.
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram, ex);
            }
            finally
            {
                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
            }
        }

        /// <summary>
        /// Delegates to UploadOscillogramData, so it also uploads and assigns the recorded data
        /// file, not just the settings.
        /// </summary>
        public void UploadOscillogramSettings(IOnlineOscillogram oscillogram)
        {
            UploadOscillogramData(oscillogram);
        }

        /// <summary>
        /// Uploads the data file, checks it, reads the settings in the same way as
        /// UploadConfiguration, then computes the trigger position and assigns each recorded value
        /// series to a channel. The upload flag, backup, time, identification and cursors are
        /// updated only if every step up to that point succeeds.
        /// </summary>
        public void UploadOscillogramData(IOnlineOscillogram oscillogram)
        {
            if (oscillogram == null)
            {
                throw new ArgumentNullException("oscillogram");
            }
            if (oscillogram.ValueCount == 0)
            {
                throw new ArgumentException("Sample value count is configured as 0.", "oscillogram");
            }

            try
            {
                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Wait;

                // The data file is read before any settings, so a file that is invalid or empty
                // stops the upload before the oscillogram is changed.
                var outputData = GetOscillogramFromDevice();
                // The wait cursor is set again after the file transfer, in case the cursor changed
                // while the transfer ran.
                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Wait;

                //Validate data
                if (outputData.HasError || outputData.IsOscillogramValid == false)
                {
                    throw new FileLoadException(Resources.ErrorInvalidData);
                }
                if (outputData.NumberOfMeasuredValues == 0)
                {
                    throw new FileLoadException(Resources.ErrorNoValues);
                }

                // update settings
                oscillogram.UploadTime = DateTime.Now;
                // The upload time is set here and set again at the end, after the data has been
                // assigned.
                oscillogram.CheckSum = outputData.CheckSum;

                //Sample rate
                oscillogram.SampleRate = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9733, 0)).Value;
                var samples = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9734, 0)).Value;
                // The same formula as UploadConfiguration: (samples − 1) × rate / 10.
                oscillogram.TimeBase = Convert.ToUInt64((Convert.ToDouble(samples - 1) * oscillogram.SampleRate) / 10);
                oscillogram.ViewTimeBase = oscillogram.TimeBase;

                // Channels
                var deviceParameterList = GetSignalSourceCollection(ParametersCollectionName);
                ISignalSourceCollection internalVariablesList = null;
                // The channel matching follows the same rules as UploadConfiguration: kind 1 looks
                // in the internal variables, kind 3 in the parameters, and a source is replaced
                // only when its address differs.
                foreach (var channel in oscillogram.Channels)
                {
                    var srcValue = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9737, (int)channel.Number + 1)).ToInt32();
                    var srcType = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9747, (int)channel.Number + 1)).ToInt32();
                    var bitIndex = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9748, ((int)channel.Number * 2) + 1));
                    var isIndexBit = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9748, ((int)channel.Number + 1) * 2)).ToInt32() != -1 || bitIndex.ToInt32() != -1;
                    var dim = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9749, (int)channel.Number + 1));

                    if (srcType == 1)
                    {
                        if (channel.SignalSource == null ||
                            (channel.SignalSource is IVirtualSignalSource && srcValue != 0) ||
                            channel.SignalSource.Address.Value != srcValue)
                        {
                            // look for channel in the internal variables
                            if (internalVariablesList == null)
                            {
                                var internalManufacturerMode = _toolBase.IsManufacturerViewModeActive;
                                _toolBase.IsManufacturerViewModeActive = true;
                                internalVariablesList = GetSignalSourceCollection(InternalVariablesCollectionName);
                                _toolBase.IsManufacturerViewModeActive = internalManufacturerMode;
                            }

                            var signalSource = internalVariablesList[_toolBase.ModelFactory.CreateAddress<IVariableAddress>((int)srcValue)];
                            signalSource = signalSource?.Clone();

                            channel.SignalSource = signalSource;
                        }

                        continue;
                    }

                    if (srcType == 3)
                    {
                        if (channel.SignalSource == null ||
                            (channel.SignalSource is IVirtualSignalSource && srcValue != 0) ||
                            channel.SignalSource.Address.Value != srcValue)
                        {
                            //Try to find the signal source in the parameter list.
                            IIndexAddress address;
                            if (isIndexBit == false)
                            {
                                address = _toolBase.ModelFactory.CreateAddress<IIndexAddress>((int)srcValue);
                            }
                            else
                            {
                                address = _toolBase.ModelFactory.CreateAddress<IIndexBitAddress>((int)srcValue, dim.ToInt32());
                            }

                            var signalSource = deviceParameterList[address];
                            signalSource = signalSource?.Clone();

                            channel.SignalSource = signalSource;
                        }
                    }
                }

                // Trigger
                var triggerType = (byte)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9744, 0)).ToInt32();
                ITrigger trigger;
                if (triggerType is >= 1 and <= 3)
                {
                    //Channel trigger
                    var t = _toolBase.ModelFactory.CreateTrigger<IChannelTrigger>();

                    var triggerChannel = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9735, 0)).ToInt32();
                    t.TriggerChannel = oscillogram.Channels[triggerChannel];

                    // The edge mapping is the reverse of WriteOscillogramSettings: 1 Rising, 2
                    // Falling, 3 Both.
                    t.TriggerEdge = triggerType == 1 ? TriggerEdge.Rising : (triggerType == 2 ? TriggerEdge.Falling : TriggerEdge.Both);

                    //Note: Creating the trigger setpoint value based on the ISignalSourceNumberSet seems not to be correct because
                    //double or negative values cannot be used than in i650.

                    var lowValue = Convert.ToUInt32(DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9746, 1)).Value, CultureInfo.InvariantCulture); // low 32 bits
                    var highValue = Convert.ToUInt32(DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9746, 2)).Value, CultureInfo.InvariantCulture); // high 32 bits
                    var value = unchecked((ulong)highValue);
                    value <<= 32;
                    value |= lowValue;
                    if (t.TriggerChannel.SignalSource.NumberSet.IsFloat)
                    {
                        if (t.TriggerChannel.SignalSource.NumberSet.ByteLength == 8)
                        {
                            var d8 = BitConverter.Int64BitsToDouble(unchecked((long)value));
                            t.TriggerValue = _toolBase.CreateNumber(d8);
                        }
                        else if (t.TriggerChannel.SignalSource.NumberSet.ByteLength == 4)
                        {
                            var d4 = BitConverter.ToSingle(BitConverter.GetBytes(lowValue), 0);
                            t.TriggerValue = _toolBase.CreateNumber(d4);
                        }
                    }
                    else
                    {
                        t.TriggerValue = _toolBase.CreateNumber(unchecked((long)value));
                    }

                    t.Delay = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9745, 0)).ToInt32();
                    Tools.InitializeTriggerSetPointValue(_toolBase, t, 3);

                    trigger = t;
                }
                else
                {
                    //Force-trigger
                    trigger = _toolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
                    trigger.Delay = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(9745, 0)).ToInt32();
                }

                // Data
                var triggerIndex = outputData.TriggerIndex + (uint)((outputData.StartIndex > outputData.TriggerIndex ? outputData.NumberOfMeasuredValues : 0));
                // The index is taken relative to the start of the record, wrapping round when the
                // trigger lies before the start. With 2048 values, a start of 1500 and a trigger
                // of 200, this gives 200 + 2048 − 1500 = 748. With a start of 100 and a trigger of
                // 300, it gives 200.
                triggerIndex -= outputData.StartIndex;
                trigger.TriggerIndex = (int)triggerIndex;
                Tools.InitializeTriggerSetPointValue(_toolBase, trigger as ITriggerWithValue, 3);
                oscillogram.Trigger = trigger;

                // Recorded series are assigned to channels in order. For channels [no source,
                // parameter A, math, parameter B] and series [s1, s2], s1 goes to A and s2 goes to
                // B.
                using (var chns = oscillogram.Channels?.GetEnumerator()) //For each recorded channel
                {
                    // Positions the enumerator on the first channel before the loop, because the
                    // skip test below reads Current straight away.
                    chns.MoveNext(); //Step to the first element in the configured channels
                    foreach (var values in outputData.RecordedValues)
                    {
                        try
                        {
                            // Channels without a source, or with a virtual source, have no series
                            // in the data file and are stepped over. The loop stops when Current
                            // is null.
                            while (chns.Current != null && (chns.Current.SignalSource == null || (chns.Current.SignalSource is IVirtualSignalSource)))
                            {
                                //Skip orphaned channels without signal source or those with math. signal source
                                chns.MoveNext();
                            }

                            //Subsequently, channels configured and recorded data should match
                            //However, there might be trouble in case some device parameter have been changed in the meantime
                            if (chns.Current == null)
                            {
                                // The loop treats a null Current as running out of channels. This
                                // error is caught below, so extra series are reported quietly and
                                // skipped.
                                throw new InvalidDataException("Configured channels do not match the channels in oscillogram data file.");
                            }

                            // Number sets are compared by their string form. When they differ,
                            // each value is converted into the channel's set, so the channel's
                            // number set decides how values are shown.
                            if (chns.Current.SignalSource.NumberSet.ToString() != values[0].Value.NumberSet.ToString())
                            {
                                foreach (var item in values)
                                {
                                    item.Value = chns.Current.SignalSource.NumberSet.CreateNumber(item.Value);
                                }
                            }

                            // After a failure, the channel keeps its old values, but the
                            // enumerator still moves on below, so the following series lines up
                            // with the next channel.
                            chns.Current.RecordedValues = values;
                        }
                        catch (Exception ex)
                        {
                            _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(ex.Message, ex);
                        }

                        // Moves the enumerator whether the assignment worked or not, so each
                        // series uses up exactly one channel slot.
                        chns.MoveNext();
                    }
                }

                // detect as uploaded
                oscillogram.IsUploaded = true;
                // Done only after the data has been assigned, so a failed upload leaves IsUploaded
                // and the backup as they were.
                oscillogram.BackupSetup();
                oscillogram.UploadTime = DateTime.Now;
                // The identification is read through the tool base's facade, not through this
                // instance's DeviceAdapter.
                oscillogram.DeviceIdentificationData = _toolBase.DeviceFacade.DeviceAdapter.DeviceIdentificationData;
                oscillogram.IsChangedByUser = false;

                //Places cursors at appropriate positions if no cursors yet been set manually (default behaviour in other tools) or updates cursors positions according changes in recorded data length
                oscillogram.InitializeCursorPositions();
            }
            catch (CommunicationException ex)
            {
                // Communication and file-load errors show the resource text with the exception
                // message on a new line. Other errors are passed to ShowError as the exception.
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram + '\n' + ex.Message);
            }
            catch (FileLoadException ex)
            {
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram + '\n' + ex.Message);

            }
            catch (Exception ex)
            {
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram, ex);
            }
            finally
            {
                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
            }
        }

        /// <summary>
        /// Transfer failures are shown quietly and return null. An empty file also returns null
        /// instead of a document.
        /// </summary>
        private OscillogramDocument GetOscillogramFromDevice()
        {
            try
            {
                var content = DeviceAdapter.UploadFile(OscillogramDeviceFilename);
                return content.Length > 0 ? new OscillogramDocument(_toolBase, content) : null;
            }
            catch (FileTransferException ex)
            {
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorUploadingOscillogram, ex);
                return null;
            }
        }

        /// <summary>
        /// The existing note explains the 64-byte threshold. This method only checks the file size
        /// and does not read or check the file contents.
        /// </summary>
        public bool CheckIfOscillogramIsAvailable()
        {
            return DeviceAdapter.GetFileSize(OscillogramDeviceFilename) > 64; //Empty ones have always at least one block / 64 bytes, just to be save not == 64
        }
        #endregion

        #region Check and create

        /// <summary>
        /// Accepts only multiples of 62500 from 62500 to 100000000. For example, 125000 passes,
        /// 100000 fails the remainder test (remainder 37500), and 0 passes the remainder test but
        /// fails the range test.
        /// </summary>
        public bool ValidateSampleRate(ulong sampleRate)
        {
            if ((sampleRate % MinimumSampleRate) != 0)
            {
                return false;
            }

            if ((sampleRate >= MinimumSampleRate) && (sampleRate <= MaximumSampleRate))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Always returns two triggers, forced first and channel second. The active trigger takes
        /// its own slot, so its settings are kept, while the other slot gets a new factory trigger.
        /// </summary>
        public ReadOnlyCollection<ITrigger> CreateTriggerSet(ITrigger activeTrigger)
        {
            var triggers = new List<ITrigger>();

            if (activeTrigger is IForcedTrigger)
            {
                triggers.Add(activeTrigger);
            }
            else
            {
                triggers.Add(_toolBase.ModelFactory.CreateTrigger<IForcedTrigger>());
            }

            if (activeTrigger is IChannelTrigger)
            {
                triggers.Add(activeTrigger);
            }
            else
            {
                triggers.Add(_toolBase.ModelFactory.CreateTrigger<IChannelTrigger>());
            }

            return triggers.AsReadOnly();
        }

        /// <summary>
        /// These three edges match trigger kinds 1 to 3 as written in WriteOscillogramSettings.
        /// </summary>
        public IEnumerable<TriggerEdge> AllowedTriggerEdges
        {
            get { return (new List<TriggerEdge> { TriggerEdge.Rising, TriggerEdge.Falling, TriggerEdge.Both }).AsReadOnly(); }
        }

        public string TriggerConditionLabel
        {
            get { return string.Empty; }
        }

        public ReadOnlyCollection<string> SystemEventNames
        {
            get { return Array.AsReadOnly(new string[] { }); }
        }

        #endregion

        #region Configurable values

        public string OscilloscopeLastSettingsFileName
        {
            get { return "LastConfiguration"; }
        }

        public string OscillogramGroupName
        {
            get { return "GDO_Files"; }
        }

        /// <summary>
        /// Both conditions must hold: the frame must support safety validation, and the device must
        /// have the parameter at index 0xF980, subindex 2. With no adapter, the result is false.
        /// </summary>
        public bool IsSafetyValidationSupportedByDevice
        {
            get
            {
                if (_toolBase.FrameSafetyValidationFactory.CreateSafetyValidation().IsSafetyValidationSupported == false)
                {
                    return false;
                }

                var dat = DeviceAdapter?.HasParameter(_toolBase.ModelFactory.CreateAddress<IIndexAddress>(0xF980, 2)); //63872-2;
                return dat ?? false;
            }
        }

        /// <summary>
        /// A merged oscillogram gives the distinct time bases of its channels' parent oscillograms.
        /// Any other oscillogram gets the preset values that fit the sample rate, plus the largest
        /// time base the device allows.
        /// </summary>
        public IEnumerable<ulong> CalculateAllowedTimeBaseValues(IOscillogram oscillogram)
        {
            var result = new List<ulong>();
            if (oscillogram == null)
            {
                return result;
            }

            // Channels without a source are skipped. An online parent contributes its recorded
            // setup's time base, not its current one.
            if (oscillogram is IMergedOscillogram mergedOscillogram)
            {
                foreach (var channel in mergedOscillogram.Channels)
                {
                    if (channel.SignalSource == null)
                    {
                        continue;
                    }

                    var tb = channel.ParentOscillogram.TimeBase;
                    if (channel.ParentOscillogram is IOnlineOscillogram online)
                    {
                        tb = online.RecordSetup.TimeBase;
                    }

                    if (result.Contains(tb) == false)
                    {
                        result.Add(tb);
                    }
                }

                // Sorted ascending, with duplicates already removed during the loop.
                return result.OrderBy(x => x).ToArray();
            }

            //Calculate from the device status property
            //This calculation result should conform with the time base list calculated in the i650 tool!
            var maxRecordingValues = (uint?)(_toolBase?.DeviceFacade?.DeviceAdapter?.GetDescriptionPropertyValue("i950.MaximumOfRecordingValuesCount")?.Value) ?? 2048;
            // Guarded so that a count of 0 stays at 0 instead of being decremented. A missing
            // property falls back to 2048.
            if (maxRecordingValues > 0)
            {
                maxRecordingValues -= 1;
            }
            // Uses the same (count − 1) × rate / 10 formula as the uploads. With 2048 values at
            // 62500 this is 12793750.
            ulong maxTimeBase = (maxRecordingValues * oscillogram.SampleRate) / 10;

            foreach (var i in _presetValues)
            {
                // Rounds the preset down so that time × 10 is a multiple of the sample rate. At
                // 187500, the preset 2000000 becomes 1987500, which is then dropped by the 2000000
                // lower bound.
                var rem = (i * 10) % oscillogram.SampleRate;
                var time = ((i * 10) - rem) / 10;
                // A value is kept when it covers at least 10 units of rate, is at least 2000000
                // and is below the maximum. At 62500 the kept presets are 2000000, 5000000 and
                // 10000000.
                if (((time * 10) / oscillogram.SampleRate) >= 10 && time >= 2000000 && time < maxTimeBase)
                {
                    result.Add(time);
                }
            }

            // We need to add the maximum too.
            result.Add(maxTimeBase);
            // The presets are ascending and all below the maximum, which is added last, so the
            // list stays ascending. At 62500 it is 2000000, 5000000, 10000000, 12793750.
            return result.ToArray();
        }
        #endregion
    }
}
